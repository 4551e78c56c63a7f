/*
 * Distinguishes a group of drawings, a single shape, and a picture.
 */
namespace PrivovanSoft.Document.Drawing
{
    internal enum ShapeType
    {
        Group,
        Shape,
        Picture
    }
}
