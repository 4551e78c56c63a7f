/*
 * Shape property whose value is a picture; the picture is stored through SetPicture and written
 * after a newline by RenderValue.
 */
using System.Text;
namespace PrivovanSoft.Document.Html
{
    internal class RtfPictureProperty : RtfProperty
    {
        private RtfPicture picture;

        /// <summary>
        /// Gets a picture;
        /// </summary>
        protected override RtfPicture GetPicture()
        {
            return picture;
        }

        /// <summary>
        /// Sets a picture;
        /// </summary>
        protected override void SetPicture(RtfPicture picture)
        {
            this.picture = picture;
        }
        protected internal override void RenderValue(StringBuilder sb)
        {
            sb.Append('\n');
            // Renders with a null state, and the constructor leaves the picture null, so a picture
            // must be set before this is called.
            picture.Render(null, sb);
        }

        public RtfPictureProperty(string name)
            : base(name)
        {
            this.picture = null;
            type = RtfPropertyType.Picture;
        }
    }
}
