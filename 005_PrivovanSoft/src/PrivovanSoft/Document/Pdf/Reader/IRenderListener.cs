/*
 * Callbacks for rendered text, graphics, images and shading, plus begin and end events for a text
 * object, each with the graphics state.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{
    internal interface IRenderListener
    {
        void RenderText(TextRenderInfo renderInfo);

        void RenderGraphics(GraphicsRenderInfo renderInfo);

        void RenderImage(ImageRenderInfo renderInfo);

        void RenderShading(ShadingRenderInfo renderInfo);

        void BeginTextObjectEvent(GraphicsState state);

        void EndTextObjectEvent(GraphicsState state);
    }
}
