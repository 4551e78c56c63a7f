/*
 * Event object that adds a related target to the state its base class sets up. The parameterized
 * constructor and initFocusEvent share a single initialization path.
 */
using System.Runtime.CompilerServices;

namespace PrivovanSoft.Excel
{
    [P("FocusEvent")]
    internal sealed class FocusEvent : nS
    {
        private IEventTarget relatedTarget;
        public FocusEvent()
        {
        }
        [E]
        [q(1, true)]
        public FocusEvent(string type, bool bubbles = false, bool cancelable = false, IWindow view = null, int detail = 0, IEventTarget relatedTarget = null)
        {
            initFocusEvent(type, bubbles, cancelable, view, detail, relatedTarget);
        }
        [P("relatedTarget")]
        public IEventTarget RelatedTarget
        {
            get
            {
                return relatedTarget;
            }
            private set
            {
                relatedTarget = value;
            }
        }
        [P("initFocusEvent")]
        public void initFocusEvent(string type, bool bubbles, bool cancelable, IWindow view, int detail, IEventTarget target)
        {
            // The base fields are set through Z first and the target after them. The parameterless
            // constructor leaves the target null.
            Z(type, bubbles, cancelable, view, detail);
            RelatedTarget = target;
        }
    }
}
