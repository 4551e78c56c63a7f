/*
 * Mutable bundle of rendering objects and two flags. Clone is shallow, so the copy's
 * reference-type fields point to the same objects as the original's.
 */
namespace PrivovanSoft.Excel
{
    internal sealed class RenderState
    {
        public SQ Context;
        public DocumentContext Settings;
        public JQ Layout;
        public iQ Format;
        public PrintPage Style;
        public CQ Border;
        public bool IsOpen;
        public bool IsHidden;
        public RenderState()
        {
        }
        public RenderState Clone()
        {
            return (RenderState)MemberwiseClone();
        }
    }
}
