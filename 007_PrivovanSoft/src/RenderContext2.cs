/// <summary>
/// Groups three public, mutable references into one object with no logic of its own.
/// </summary>
internal sealed class RenderContext2
{
    public RootGroup Canvas;
    public BlockLayout Palette;
    public ContainerElement2 Brush;
}
