#nullable disable
/// <summary>
/// Render options that also report a box's top, bottom, left, right and center as integers.
/// </summary>
internal interface IBoxMetrics : IRenderOptions {
 int GetTop();

 int GetBottom();

 int GetLeft();

 int GetRight();

 int GetCenter();
}
