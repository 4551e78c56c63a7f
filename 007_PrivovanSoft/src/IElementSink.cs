/*
 * Builds a path as an ordered list of segment objects (move, line, close, ellipse, curve and
 * bezier) within a size context, together with a join style and an enabled flag. Segments are
 * enumerated and indexed in the order they were added, and the whole list can be cloned segment by
 * segment.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class IElementSink : IEnumerable<ModelBase>, IEnumerable
{
	private List<ModelBase> segments;

	private SizeD context;

	private ControlPointMode joinStyle;

	private bool isEnabled;

	internal IElementSink(SizeD context)
	{
		this.context = context;
		this.segments = new List<ModelBase>();
		// New paths start empty, with join style 1 and enabled set to true.
		this.JoinStyle((ControlPointMode)1);
		this.IsEnabled(true);
	}

	internal IElementSink(SizeD context, Point2D[] points, bool close) : this(context)
	{
		// Polyline form: it needs at least two points, moves to the first point and draws a line
		// to each later one. For example, three points with close set give move, line, line and
		// close, which is four segments.
		if (points.Length < 2)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351942488));
		}
		this.AddMoveTo(points[0]);
		for (int i = 1; i < points.Length; i++)
		{
			this.AddLineTo(points[i]);
		}
		if (close)
		{
			this.AddClose();
		}
	}

	public SizeD Context()
	{
		return this.context;
	}

	public ControlPointMode JoinStyle()
	{
		return this.joinStyle;
	}

	public void JoinStyle(ControlPointMode value)
	{
		this.joinStyle = value;
	}

	public bool IsEnabled()
	{
		return this.isEnabled;
	}

	public void IsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	public int Count()
	{
		return this.segments.Count;
	}

	public ModelBase this[int index]
	{
		get
		{
			return this.segments[index];
		}
	}

	public void Clear()
	{
		this.segments.Clear();
	}

	/// <summary>
	/// A close is recorded as an EmptyKind segment.
	/// </summary>
	public void AddClose()
	{
		this.segments.Add(new EmptyKind());
	}

	public void AddMoveTo(Point2D point)
	{
		this.segments.Add(new MoveSegment(point));
	}

	public void AddLineTo(Point2D point)
	{
		this.segments.Add(new ScopeWrapper(point));
	}

	public void AddEllipse(double x, double y, double width, double height)
	{
		this.segments.Add(new Margins2(x, y, width, height));
	}

	public void AddCurve(Point2D control, Point2D end)
	{
		this.segments.Add(new BinaryPair(control, end));
	}

	public void AddBezier(Point2D control1, Point2D control2, Point2D end)
	{
		this.segments.Add(new TripleGroup(control1, control2, end));
	}

	internal IElementSink Clone()
	{
		// Only the context is passed, so the copy gets the constructor's default join style and
		// enabled flag rather than this path's values.
		IElementSink copy = new IElementSink(this.Context());
		foreach (ModelBase current in this)
		{
			copy.segments.Add(current.Clone());
		}
		return copy;
	}

	public IEnumerator<ModelBase> GetEnumerator()
	{
		return this.segments.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.segments.GetEnumerator();
	}
}
