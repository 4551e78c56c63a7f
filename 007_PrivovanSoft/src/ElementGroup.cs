/*
 * Holds an ordered list of path sinks with optional bounds and renders them. Evaluate takes the
 * paths in insertion order, one of three routes each: in clip mode the path goes to the renderer
 * as it is; when the paint owner and the fill both accept, a unit square is drawn instead;
 * otherwise the fill is adapted to the path's fill mode, and stroked paths whose paint asks for
 * arrow heads are flattened, capped and trimmed before drawing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ElementGroup : ExpressionBase2, IEnumerable<IElementSink>
{
	private List<IElementSink> items;
	private Bounds? bounds;

	internal ElementGroup(DrawableShape shape) : base(shape)
	{
		items = new List<IElementSink>();
	}

	internal ElementGroup(DrawableShape shape, Dictionary<string, double> variables) : base(shape, variables)
	{
		items = new List<IElementSink>();
	}

	public Bounds? GetContext()
	{
		return bounds;
	}

	public void SetBounds(Bounds? value)
	{
		bounds = value;
	}

	public int Count()
	{
		return items.Count;
	}

	public IElementSink this[int index]
	{
		get
		{
			return items[index];
		}
	}

	internal void Add(IElementSink item)
	{
		items.Add(item);
	}

	public IElementSink AddItem(SizeD size)
	{
		IElementSink item = new IElementSink(size);
		items.Add(item);
		return item;
	}

	public IElementSink AddItem(SizeD size, Point2D[] points)
	{
		// This overload always creates an open path.
		IElementSink item = new IElementSink(size, points, false);
		items.Add(item);
		return item;
	}

	public IElementSink AddItem(SizeD size, Point2D[] points, bool closed)
	{
		IElementSink item = new IElementSink(size, points, closed);
		items.Add(item);
		return item;
	}

	public IEnumerator<IElementSink> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	internal override void Evaluate(RenderContext renderer, AffineMatrix matrix, bool clip)
	{
		foreach (IElementSink path in items)
		{
			if (clip)
			{
				renderer.Process(path, matrix);
			}
			else if (context.Paint().Owner().Accepts() && context.Fill().Accepts())
			{
				// The path's own points are not used here; the matrix places this unit square.
				Point2D[] square = new Point2D[] { new Point2D(0d, 0d), new Point2D(0d, 1d), new Point2D(1d, 1d), new Point2D(1d, 0d) };
				renderer.Process(square, context.Paint(), context.Fill(), matrix);
			}
			else
			{
				ChainBuilder fill = context.Fill();
				if (path.FillMode() == ControlPointMode.None)
				{
					// A fill mode of None draws the path with no fill.
					fill = null;
				}
				else if (fill is ImageFill)
				{
					// An image fill is drawn as its own sequence: the path, then the image over
					// unit bounds, then the parameterless Process call. The fill is then cleared
					// so the final draw adds no second fill.
					renderer.Process(path, matrix);
					renderer.Process((fill as ImageFill).Fork(), new Bounds(0d, 0d, 1d, 1d), matrix);
					renderer.Process();
					fill = null;
				}
				else if (fill is NestedStyleState && path.FillMode() != ControlPointMode.Normal)
				{
					// Shaded modes scale the base colour's lightness: Darken by 0.5, DarkenLess by
					// 0.75, Lighten by 1.5 and LightenLess by 1.25.
					Color baseColor = ((NestedStyleState)fill).Fork();
					NestedStyleState shaded = new NestedStyleState(context);
					fill = shaded;
					switch (path.FillMode())
					{
						case ControlPointMode.Darken:
							shaded.ForkWith(ColorAdjust.ScaleLightness(baseColor, 0.5));
							break;
						case ControlPointMode.DarkenLess:
							shaded.ForkWith(ColorAdjust.ScaleLightness(baseColor, 0.75));
							break;
						case ControlPointMode.Lighten:
							shaded.ForkWith(ColorAdjust.ScaleLightness(baseColor, 1.5));
							break;
						case ControlPointMode.LightenLess:
							shaded.ForkWith(ColorAdjust.ScaleLightness(baseColor, 1.25));
							break;
					}
				}

				if (path.IsStroked())
				{
					if ((int)context.Paint().Alignment() != 0 || (int)context.Paint().TopMargin() != 0)
					{
						// A zero or negative size is treated as 1, so the scale below never
						// divides by zero.
						double width = path.Size().Width() <= 0d ? 1d : path.Size().Width();
						double height = path.Size().Height() <= 0d ? 1d : path.Size().Height();
						// The matrix is scaled down by the path size only while the points are
						// flattened and transformed, and is then scaled back up.
						matrix.Scale(1d / width, 1d / height);
						Point2D[] points = matrix.TransformAll(ArcApproximator.Flatten(path));
						matrix.Scale(width, height);
						if (points.Length == 0)
						{
							return;
						}
						double startOffset = 0d;
						double endOffset = 0d;
						if ((int)context.Paint().Alignment() != 0)
						{
							double length;
							// A null head means nothing is drawn at this end; otherwise the
							// reported length becomes the amount trimmed from the start of the
							// points.
							IElementSink head = ArcApproximator.CreateArrowHead(true, context.Paint(), out length);
							if (head != null)
							{
								startOffset = length;
								AffineMatrix headMatrix = ArcApproximator.StartArrowTransform(points, startOffset);
								headMatrix.Scale(head.Size().Width(), head.Size().Height());
								renderer.Process(head, (DocumentSettings)null, context.Paint().Owner(), headMatrix);
							}
						}
						if ((int)context.Paint().TopMargin() != 0)
						{
							double length;
							IElementSink tail = ArcApproximator.CreateArrowHead(false, context.Paint(), out length);
							if (tail != null)
							{
								endOffset = length;
								AffineMatrix tailMatrix = ArcApproximator.EndArrowTransform(points, endOffset);
								tailMatrix.Scale(tail.Size().Width(), tail.Size().Height());
								renderer.Process(tail, (DocumentSettings)null, context.Paint().Owner(), tailMatrix);
							}
						}
						// Trimming runs after both heads are placed, so each head is positioned on
						// the untrimmed points.
						if (startOffset != 0d)
						{
							points = ArcApproximator.TrimStart(points, startOffset);
						}
						if (endOffset != 0d)
						{
							points = ArcApproximator.TrimEnd(points, endOffset);
						}
						if (points.Length == 0)
						{
							return;
						}
						// The outline counts as closed when the path's last element is an
						// EmptyKind.
						bool closed = Enumerable.LastOrDefault((IEnumerable<ModelBase>)path) is EmptyKind;
						IElementSink outline = new IElementSink(new SizeD(1d, 1d), points, closed);
						outline.SetStroked(true);
						outline.SetFillMode(path.FillMode());
						// The points are already transformed, so the outline uses unit size and a
						// fresh matrix rather than the one passed in.
						renderer.Process(outline, context.Paint(), fill, new AffineMatrix());
						// Skips the general Process call below, which would otherwise draw this
						// path a second time.
						continue;
					}
				}
				// An unstroked path gets no paint, so only its fill, which may be null, is drawn.
				renderer.Process(path, path.IsStroked() ? context.Paint() : null, fill, matrix);
			}
		}
	}
}
