/*
 * Output target for laid-out content: characters, polygons, paths and images are each drawn with
 * their own transform, and polygons and paths take an optional pen and brush. BeginElement
 * receives the element itself, while EndElement receives only its bounds and transform. The two
 * PushClip overloads accept a clip given as points or as a path, and PopClip takes no argument.
 */
namespace PrivovanSoft.Document.Pagination
{
    internal interface IRenderer
    {
        void DrawChar(int charCode, CharacterFormatData format, CharMetrics metrics, Drawing.Rectangle bounds, Drawing.Matrix transform);

        void DrawPolygon(Drawing.Point[] points, Drawing.Pen pen, Drawing.Brush brush, Drawing.Matrix transform);

        void DrawPath(Drawing.CustomPath path, Drawing.Pen pen, Drawing.Brush brush, Drawing.Matrix transform);

        void DrawImage(Drawing.ImageData image, Drawing.Rectangle bounds, Drawing.Matrix transform);

        void BeginElement(Element element);

        void EndElement(Drawing.Rectangle bounds, Drawing.Matrix transform);

        void PushClip(Drawing.Point[] points, Drawing.Matrix transform);

        void PushClip(Drawing.CustomPath path, Drawing.Matrix transform);

        void PopClip();
    }
}
