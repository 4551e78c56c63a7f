/*
 * Base for objects that append themselves as RTF text to a StringBuilder using the shared parse
 * state; subclasses set objectType.
 */
using System.Text;
namespace PrivovanSoft.Document.Html
{
    internal abstract class RtfRenderable
    {
        protected RtfObjectType objectType;

        public RtfObjectType ObjectType
        {
            get
            {
                return this.objectType;
            }
        }

        protected RtfRenderable()
        {
        }

        internal abstract void Render(RtfState state, StringBuilder sb);
    }
}
