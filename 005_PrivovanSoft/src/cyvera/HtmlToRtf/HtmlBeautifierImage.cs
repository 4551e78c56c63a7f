/*
 * Describes an image: source, size, alt text, loaded picture, path and status, all empty, zero or
 * undefined at construction.
 */
namespace cyvera.HtmlToRtf
{
    public class HtmlBeautifierImage
    {
        public string src;
        public int w;
        public int h;
        public string alt;
        public System.Drawing.Image img;
        public string path;
        public eCondition status;

        public HtmlBeautifierImage()
        {
            src = "";
            w = 0;
            h = 0;
            alt = "";
            img = null;
            path = "";
            status = eCondition.Undefined;
        }
        /// <summary>
        /// Takes only the picture and shares the same Image object; source, size, alt text, path
        /// and status keep their values.
        /// </summary>
        public void Copy(HtmlBeautifierImage image)
        {
            img = image.img;
        }
    }
    //end of HtmlBeautifierImage
}
