/// <summary>
/// Contracts for drawing and pixel work: rendering contexts, a path canvas, image metrics, mapping
/// and filtering steps, and component parameters. Callers draw through IPathCanvas overloads, and
/// every overload takes a DrawState except the element form and the no-argument form. IMetrics,
/// IMatrixOps and IPixelFilter describe sizes and per-position transforms over pixel data.
/// </summary>
[DomName("RenderingContext")]
internal interface IRenderingContext
{
    byte[] GetData(string type);
}

[DomName("CanvasRenderingContext2D")]
internal interface ICanvasContext2D : IRenderingContext
{
    [DomName("canvas")]
    ICanvasElement Canvas { get; }

    [DomName("width")]
    int Width { get; set; }

    [DomName("height")]
    int Height { get; set; }

    [DomName("save")]
    void Save();

    [DomName("restore")]
    void Restore();
}

internal interface IPathCanvas
{
    void Draw(int[] glyphIndices, GlyphEntry[] glyphs, FontFace font, Marker marker, DrawState state, double size, bool mode);

    /// <summary>
    /// Points and paths each come in two forms, one with pen and fill and one without.
    /// </summary>
    void Draw(PathPoint[] points, PenInfo pen, FillInfo fill, DrawState state);

    void Draw(PathData path, PenInfo pen, FillInfo fill, DrawState state);

    void Draw(ImageSource image, BoundingBox2 bounds, DrawState state);

    void Draw(ElementClone element);

    void Draw(BoundingBox2 bounds, DrawState state);

    void Draw(PathPoint[] points, DrawState state);

    void Draw(PathData path, DrawState state);

    void Draw();
}

internal interface IMetrics : IViewScale
{
    int Width();

    int Height();

    int Depth();

    int Stride();

    int Length();
}

internal interface ISizeProvider : IValueHolder
{
    int Width();

    int Height();
}

internal interface IValueHolder
{
    RenderRequest GetValue();

    void SetValue(RenderRequest value);
}

internal interface IResultMapper : NamedBase, IKey
{
    Matrix4 Map(IViewScale scale);
}

internal interface IMatrixOps : Lookup, Shape
{
    int MapForward(int value);

    /// <summary>
    /// MapForward and MapBackward come in matching int and tensor overloads; the tensor forms take
    /// x, y, a component index and a Position.
    /// </summary>
    int MapBackward(int value);

    Tensor MapForward(int x, int y, int component, Position position, Tensor tensor);

    Tensor MapBackward(int x, int y, int component, Position position, Tensor tensor);
}

internal interface IPixelFilter : Lookup, Shape
{
    PixelBuffer Filter(int x, int y, int component, Position position, int width, int height, PixelBuffer output);
}

internal interface IComposite : IComponent, IComponentParameters
{
    void Process(int index);
}

internal interface IComponentParameters
{
    int GetParam1();

    int GetParam2();

    int GetParam3();

    int GetParam4();

    int GetParam5();

    int GetParam6();

    int GetParam7();

    int GetParam8();

    int GetParam9();

    int GetParam10();

    int GetParam11();

    int MapValue1(int value);

    int MapValue2(int value);

    int MapValue2(int value, int other);

    int MapValue3(int value);

    int MapValue4(int value);

    int MapValue5(int value);

    /// <summary>
    /// Transform and TransformBack form a pair over ComponentValue, alongside eight int mapping
    /// methods.
    /// </summary>
    ComponentValue Transform(ComponentValue value);

    int MapValue6(int value);

    int MapValue7(int value);

    ComponentValue TransformBack(ComponentValue value);

    int GetParam12();
}

/// <summary>
/// A mutable value type: assigning or passing an IntPair copies X and Y, so changes made to the
/// copy leave the original unchanged.
/// </summary>
internal struct IntPair
{
    public int X;
    public int Y;
}
