/*
 * Records path commands in insertion order as cloneable items: move, line, rectangle, curves with
 * two or three points, and close. It also holds the page settings, a drawing mode that starts as
 * Fill and an IsClosed flag that starts true. Items can be counted, indexed, cleared and
 * enumerated. Copy keeps the settings and clones every item, while the copy's Mode and IsClosed
 * start at their defaults.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

internal sealed class PathBuilder3: IEnumerable<CloneableBase>
{
  List<CloneableBase> _items;
  DoublePoint _page;
  PathMode _mode;
  bool _is_closed;
 
  internal PathBuilder3(DoublePoint page)
  {
    _page = page;
    _items = new List<CloneableBase>();
    _mode = PathMode.Fill;
    // IsClosed is separate from CLOSE items; the array constructor adds a CLOSE item without
    // touching this flag.
    _is_closed = true;
  }

  internal PathBuilder3(DoublePoint page, PointD[] pts, bool is_closed): this(page)
  {
    // Fewer than two points throws. For example, three points with is_closed give one MOVETO, two
    // LINETO and one CLOSE, four items in all.
    if(pts.Length < 2) {
      throw new ArgumentException("");
    }
    else {
      MOVETO(pts[0]);
      for (int i = 1; i < pts.Length; i++) {
        LINETO(pts[i]);
      }
      if(is_closed) {
        CLOSE();
      }
    }
  }
  public DoublePoint Settings
  {
    get
    {
      return _page;
    }
  }
  public PathMode Mode
  {
    get
    {
      return this._mode;
    }
    set
    {
      _mode = value;
    }
  }
  public bool IsClosed
  {
    get
    {
      return _is_closed;
    }
    set
    {
      _is_closed = value;
    }
  }
  public int Count
  {
    get
    {
      return _items.Count;
    }
  }
  public CloneableBase this[int index]
  {
    get
    {
      return _items[index];
    }
  }
  public void Clear()
  {
    _items.Clear();
  }
  public void CLOSE()
  {
    _items.Add(new DeviceFallback());
  }
  public void MOVETO(PointD p)
  {
    _items.Add(new WrappedSource(p));
  }
  public void LINETO(PointD p)
  {
    _items.Add(new ElementWrapper(p));
  }
  public void Rect(double x, double y, double width, double height)
  {
    _items.Add(new LineSegmentInfo(x, y, width, height));
  }
  public void CURVETO(PointD p1, PointD p2)
  {
    _items.Add(new PairNode(p1, p2));
  }
  public void CURVETO(PointD p1, PointD p2, PointD p3)
  {
    _items.Add(new TripleOperand(p1, p2, p3));
  }
  internal PathBuilder3 Copy()
  {
    PathBuilder3 copy = new PathBuilder3(this.Settings);
    foreach (var i in this) {
      copy._items.Add(i.Clone());
    }
    return copy;
  }
  public IEnumerator<CloneableBase> GetEnumerator()
  {
    return _items.GetEnumerator();
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
    return _items.GetEnumerator();
  }
}
