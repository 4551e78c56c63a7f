/*
 * Models an event that carries a caller-supplied payload along with the base event's type,
 * bubbling and cancelable settings. Both the parameterized constructor and InitCustomEvent run the
 * base initialization first and then store the payload.
 */
namespace PrivovanSoft.HtmlToRtf
{
    [DomName("CustomEvent")]
    internal sealed class CustomEvent : Event
    {
        private object detail;

        /// <summary>
        /// Leaves the payload null until InitCustomEvent is called.
        /// </summary>
        public CustomEvent()
        {
        }

        [Marker]
        [ArgumentInfo(1, true)]
        public CustomEvent(
            string type,
            bool bubbles = false,
            bool cancelable = false,
            object detail = null)
        {
            this.InitCustomEvent(type, bubbles, cancelable, detail);
        }

        [DomName("detail")]
        public object Detail
        {
            get
            {
                return detail;
            }
            private set
            {
                detail = value;
            }
        }

        [DomName("initCustomEvent")]
        public void InitCustomEvent(
            string type,
            bool bubbles,
            bool cancelable,
            object detail)
        {
            this.InitEvent(type, bubbles, cancelable);

            // This runs after the base initialization, and a null argument replaces any earlier
            // payload.
            Detail = detail;
        }
    }
}
