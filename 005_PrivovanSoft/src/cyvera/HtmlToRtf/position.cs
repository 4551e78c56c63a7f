/*
 * Holds an open flag, a box as x, y, w and h, and open and close strings.
 */
namespace cyvera.HtmlToRtf
{
    public class position
    {
        public bool open;
        public int x, y, w, h;
        public string pos_open_str, pos_close_str;

    }
}
