using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class is right-angled tree. Each node is shape whose
/// bounding box is smaller than bounding box of parent.
/// </summary>
internal class LayoutNode5 : LayoutItem
{
	/// <summary>
	/// orientation of the node.
	/// </summary>
	private Orientation2 orientation;

	/// <summary>
	/// element kind of the node.
	/// </summary>
	private ConfigKind kind;

    /// <summary>
    /// pointer to the parent node. This value is null if this node is root.
    /// </summary>
    private LayoutNode5 parent;

    /// <summary>
    /// List of all child nodes.
    /// </summary>
    private System.Collections.Generic.List<LayoutItem> children;

    /// <summary>
	/// Returns orientation from element kind.
	/// </summary>
	/// <param name="kind"> element kind</param>
	/// <returns> orientation of the node</returns>
	private static Orientation2 OrientationFor(ConfigKind kind)
	{
		// Objects, images and layers hold lines, lines and paragraphs hold characters, and every
		// other kind is treated as a cell.
		switch(kind)
		{
			case ConfigKind.OBJECT:
			case ConfigKind.IMAGE:
			case ConfigKind.LAYER:
				return Orientation2.LINES;
			case ConfigKind.LINE:
			case ConfigKind.PARAGRAPH:
				return Orientation2.CHARS;
			default:
				return Orientation2.CELL;
		}
	}

	/// <summary>
	/// Create node by kind
	/// </summary>
	/// <param name="parent"> parent node</param>
	/// <param name="kind"> node/element kind</param>
	public LayoutNode5(LayoutNode5 parent, ConfigKind kind)
	{
		SetParent(parent);
		SetKind(kind);
		SetOrientation(OrientationFor(kind));
		SetChildren(new List<LayoutItem>());
	}

	/// <summary>
	/// With no arguments the node is a root cell.
	/// </summary>
	public LayoutNode5() : this(null, ConfigKind.CELL)
    {
	
	}


	/// <summary>
	/// this method returns orientation of shape
	/// </summary>
	public Orientation2 GetOrientation()
	{
		return orientation;
	}

	/// <summary>
	/// This method set node orientation
	/// </summary>
	public void SetOrientation(Orientation2 value)
	{
		orientation = value;
	}

	/// <summary>
	/// this method returns element kind of shape
	/// </summary>
	public ConfigKind GetKind()
	{
		return kind;
	}

	/// <summary>
	/// This method set element kind
	/// </summary>
	public void SetKind(ConfigKind value)
	{
		kind = value;
	}

	/// <summary>
	/// this method returns pointer to the parent node. This value is null if this node is root.
	/// </summary>
	public LayoutNode5 GetParent()
	{
		return parent;
	}

	/// <summary>
	/// this method set the pointer to the parent node.
	/// </summary>
	public void SetParent(LayoutNode5 value)
	{
		parent = value;
	}

	/// <summary>
	/// this method return list of all child nodes.
	/// </summary>
	public System.Collections.Generic.List<LayoutItem> GetChildren()
	{
		return children;
	}

	/// <summary>
	/// this method set list of all child nodes.
	/// </summary>
	public void SetChildren(System.Collections.Generic.List<LayoutItem> value)
	{
		children = value;
	}

	public bool IsEmpty()
	{
		return GetChildren().Count == 0;
	}

	/// <summary>
	/// this method returns first child node or null if node is leaf.
	/// </summary>
	public LayoutItem GetFirstChild()
	{
		if (GetChildren().Count > 0)
		{
			return GetChildren()[0];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// this method returns last child node or null if node is leaf.
	/// </summary>
	public LayoutItem GetLastChild()
	{
		if (GetChildren().Count > 0)
		{
			return GetChildren()[(GetChildren().Count - 1)];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// this method returns number of child nodes.
	/// </summary>
	public int GetChildCount()
	{
		return GetChildren().Count;
	}

	/// <summary>
	/// this method returns child node on given position.
	/// </summary>
	/// <param name="index"> position of child node</param>
	public LayoutItem this[int index]
	{
		get 
		{
			return GetChildren()[index];
		}
	}

	private static int CompareByEnd(LayoutItem first, LayoutItem second)
	{
		return first.u().CompareTo(second.u());
	}

	private static int CompareByEndDesc(LayoutItem first, LayoutItem second)
	{
		return -first.u().CompareTo(second.u());
	}

	private static int CompareByStart(LayoutItem first, LayoutItem second)
	{
		return first.Z().CompareTo(second.Z());
	}

	private static int CompareByStartDesc(LayoutItem first, LayoutItem second)
	{
		return -first.Z().CompareTo(second.Z());
	}

	private static int CompareByTop(LayoutItem first, LayoutItem second)
	{
		return first.C().CompareTo(second.C());
	}

	private static int CompareByTopDesc(LayoutItem first, LayoutItem second)
	{
		return -first.C().CompareTo(second.C());
	}

	private static int CompareByBottom(LayoutItem first, LayoutItem second)
	{
		return first.U().CompareTo(second.U());
	}

	private static int CompareByWidth(LayoutItem first, LayoutItem second)
	{
		return first.M().CompareTo(second.M());
	}

	private static int CompareByHeight(LayoutItem first, LayoutItem second)
	{
		return first.t().CompareTo(second.t());
	}

	/// <summary>
	/// This <c>comparator</c> sorts elements by sequence number.
	/// </summary>
	private static int CompareByOrder(LayoutItem first, LayoutItem second)
	{
		return first.jjg().CompareTo(second.jjg());
	}

	/// <summary>
	/// this method recalculate bbox. Recalculation procces bottom-up from
	/// leafs to root.
	/// </summary>
	public override void RecomputeBounds()
	{
		if (GetChildCount() == 0)
		{
			U(0d);
			y(0d);
			u(0d);
			C(0d);
			Z(0d);
			u(0u);
			Z(0u);
		}
		else
		{
			Z(double.MaxValue);
			y(double.MaxValue);
			C(double.MinValue);
			u(double.MinValue);
			Z(0u);
			u(uint.MaxValue);
			foreach (LayoutItem child in GetChildren())
			{
				Z(System.Math.Min(Z(), child.Z()));
				y(System.Math.Min(y(), child.y()));
				C(System.Math.Max(C(), child.C()));
				u(System.Math.Max(u(), child.u()));
				// The order range runs from the smallest child sequence number to the largest; for
				// children numbered 4, 9 and 2 it is 2 to 9.
				Z(System.Math.Max(this.jjg(), child.jjg()));
				u(System.Math.Min(this.jji(), child.jjg()));
			}
			// Runs once, after all children have been merged in.
			CFFgu();
		}
	}

	/// <summary>
	/// this method recalculates the bounds of this node and, for non-cell nodes, of all child nodes.
	/// </summary>
	/// <param name="recursively"> if false a cell node recalculates its own bounds</param>
	public void RefreshRecursive(bool recursively)
	{
		// Children are refreshed before the node itself, so the parent's bounds are built from
		// children that are already current.
		if (GetOrientation() != Orientation2.CELL)
		{
			foreach (LayoutItem child in GetChildren())
			{
				if (child as LayoutNode5 != null)
				{
					((LayoutNode5)child).RefreshRecursive(recursively);
				}
			}
            RecomputeBounds();
        }
        else
        {
            // A cell node recomputes only when recursively is false and never visits its children.
            if (!recursively)
            {
                RecomputeBounds();
            }
        }
    }

    /// <summary>
    /// this method adjust minimum and maximum value of order and sequenceNumber
    /// in one node of tree.
    /// </summary>
    public void UpdateExtents()
    {
		// Resets to an empty range first, so the loop yields the children's smallest and largest
		// sequence numbers.
		Z(0u);
		u(uint.MaxValue);

		foreach (LayoutItem child in GetChildren())
		{
            Z(System.Math.Max(jjg(), child.jjg()));
            u(System.Math.Min(jji(), child.jjg()));
        }
	}


	/// <summary>
	/// this method add shape to child node list.
	/// </summary>
	/// <param name="sh"> shape</param>
	public void AddChild(LayoutItem sh)
	{
		GetChildren().Add(sh);
	}

	/// <summary>
	/// this method add elements to child node list.
	/// </summary>
	/// <param name="layer"> layer</param>
	public void AddChildren(LayoutNode5 layer)
	{
		foreach (LayoutItem obj in layer.GetChildren())
		{
			GetChildren().Add(obj);
		}
	}

	/// <summary>
	/// this method add part of layer to this node.
	/// </summary>
	/// <param name="layer"> layer</param>
	/// <param name="index"> begin position of added layer</param>
	/// <param name="count"> number of added shapes</param>
	public void AddChildRange(LayoutNode5 layer, int index, int count)
	{
		// GetRange throws unless index and count fall inside the source list.
		GetChildren().AddRange(layer.GetChildren().GetRange(index, count));
	}

	/// <summary>
	/// this method adds shape of given position.
	/// </summary>
	/// <param name="shape"> added shape</param>
	/// <param name="pos"> position where new shape is placed</param>
	public void InsertChild(LayoutItem shape, int pos)
	{
		GetChildren().Insert(pos, shape);
	}

	/// <summary>
	/// this method replaces shape of given position.
	/// </summary>
	/// <param name="shape"> added shape</param>
	/// <param name="pos"> position where new shape is placed</param>
	public void ReplaceChild(LayoutItem shape, int pos)
	{
		GetChildren()[pos] = shape;
	}

	/// <summary>
	/// this method removes child node shape.
	/// </summary>
	/// <param name="pos"> position of shape</param>
	public void RemoveChildAt(int pos)
	{
		GetChildren().RemoveAt(pos);
	}

	//---------------------Position methods-------------
	//--------------------------------------------------

	/// <summary>
	/// this method seek shape in area given by name on the rectangle take from select region.
	/// </summary>
	/// <param name="orderFrom"> strat order</param>
	/// <param name="orderTo"> end order</param>
	/// <param name="region"> region</param>
	/// <param name="intercept"> logical sum if true then are added all shap otherwise are added only shape inside region</param>
	/// <returns> first shape in interval or null if area is emplty</returns>
	public LayoutItem FindIntersecting(uint orderFrom, uint orderTo, Rectangle region, bool intercept)
	{

		// With intercept the first shape that overlaps the region in order range [orderFrom,
		// orderTo) is returned; without it the shape has to lie inside the region. The bounds are
		// strict, so touching edges do not count.
		if (intercept)
		{
			foreach (LayoutItem sh in GetChildren())
			{
				if ((sh.jjg() >= orderFrom) && (sh.jjg() < orderTo) && (sh.CFFgb() > region.kuk()) && (sh.CFFgD() < region.kum()) && (sh.Z() < region.kul()) && (sh.C() > region.kuj()))
				{
					return sh;
				}
			}
		}
		else
		{
			foreach (LayoutItem sh in GetChildren())
			{
				if ((sh.jjg() >= orderFrom) && (sh.jjg() < orderTo) && (sh.CFFgb() < region.kum()) && (sh.CFFgD() > region.kuk()) && (sh.Z() > region.kuj()) && (sh.C() < region.kul()))
				{
					return sh;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// this method seek all shape in area given by name on the rectangle take from select region.
	/// </summary>
	/// <param name="selectedShapes"> container for selected Shapes</param>
	/// <param name="orderFrom"> strat order</param>
	/// <param name="orderTo"> end order</param>
	/// <param name="region"> region</param>
	/// <param name="intercept"> logical sum if true then are added all shap otherwise are added only shape inside region</param>
	public int CollectIntersecting(System.Collections.Generic.List<LayoutItem> selectedShapes, uint orderFrom, uint orderTo, Rectangle region, bool interceptHeight, bool interceptWidth)
	{
		// A null list gets a new one that the caller never sees, so only the count comes back.
		if (selectedShapes == null)
		{
			selectedShapes = new System.Collections.Generic.List<LayoutItem>();
		}
		else
		{
			selectedShapes.Clear();
		}
		foreach (LayoutItem shape in GetChildren())
		{
			if (shape.jjg() >= orderFrom && shape.jjg() < orderTo)
			{
				// The flag allows partial overlap; full containment is accepted whether or not it
				// is set.
				if (interceptHeight && shape.CFFgb() > region.kuk() && shape.CFFgD() < region.kum() || shape.CFFgb() <= region.kum() && shape.CFFgD() >= region.kuk())
				{
					if (interceptWidth && shape.Z() < region.kul() && shape.C() > region.kuj() || shape.Z() >= region.kuj() && shape.C() <= region.kul())
					{
						selectedShapes.Add(shape);
					}
				}
			}
		}
		return selectedShapes.Count;
	}

	/// <summary>
	/// this method seek all shape in area given by name on the rectangle take from select region.
	/// </summary>
	/// <param name="selectedShapes"> container for selected Shapes</param>
	/// <param name="region"> region</param>
	public int CollectOverlapping(System.Collections.Generic.List<LayoutItem> selectedShapes, Rectangle region)
	{
		return CollectIntersecting(selectedShapes, 0, uint.MaxValue, region, true, true);
	}

	/// <summary>
	/// this method seek all shape in area given by name on the rectangle take from select region.
	/// </summary>
	/// <param name="selectedShapes"> container for selected Shapes</param>
	/// <param name="region"> region</param>
	/// <param name="intercept"> logical sum if true then are added all shapes
	///   otherwise are added only shape inside region</param>
	public int CollectOverlappingFiltered(System.Collections.Generic.List<LayoutItem> selectedShapes, Rectangle region, bool interceptHeight, bool interceptWidth)
	{
		return CollectIntersecting(selectedShapes, 0, uint.MaxValue, region, interceptHeight, interceptWidth);
	}

	/// <summary>
	/// this method seek shape in area given by name on the rectangle take from select region.
	/// </summary>
	/// <param name="orderFrom"> strat order</param>
	/// <param name="orderTo"> end order</param>
	/// <param name="region"> region</param>
	/// <param name="intercept"> logical sum if true then are added all shap otherwise are added only
	///  shape inside region</param>
	/// <param name="widthSensitive"> how sensitive width for intersecting shapes</param>
	/// <param name="heightSensitive"> how sensitive height for intersecting shapes</param>
	public int CollectOverlappingByRatio(System.Collections.Generic.List<LayoutItem> selectedShapes, uint orderFrom, uint orderTo, Rectangle region, bool interceptHeight, bool interceptWidth, double heightSensitive, double widthSensitive)
	{
		if (selectedShapes == null)
		{
			selectedShapes = new System.Collections.Generic.List<LayoutItem>();
		}
		else
		{
			selectedShapes.Clear();
		}
		foreach (LayoutItem shape in GetChildren())
		{
			if (shape.jjg() >= orderFrom && shape.jjg() < orderTo)
			{
				// Partial overlap is accepted only when the overlap is at least the given fraction
				// of the shape's height, e.g. 4 of 10 gives 0.4.
				if (interceptHeight && shape.CFFgb() > region.kuk() && shape.CFFgD() < region.kum() && (System.Math.Min(shape.CFFgb(), region.kum()) - System.Math.Max(shape.CFFgD(), region.kuk())) / (shape.CFFgb() - shape.CFFgD()) >= heightSensitive || shape.CFFgb() <= region.kum() && shape.CFFgD() >= region.kuk())
				{
					// The same test across the shape's width.
					if (interceptWidth && shape.Z() < region.kul() && shape.C() > region.kuj() && (System.Math.Min(shape.C(), region.kul()) - System.Math.Max(shape.Z(), region.kuj())) / shape.M() >= widthSensitive || shape.Z() >= region.kuj() && shape.C() <= region.kul())
					{
						selectedShapes.Add(shape);
					}
				}
			}
		}
		return selectedShapes.Count;
	}

	/// <summary>
	/// this method seek all shape in area given by name on the rectangle take from select region.
	/// </summary>
	/// <param name="selectedShapes"> container for selected Shapes</param>
	/// <param name="region"> region</param>
	/// <param name="intercept"> logical sum if true then are added all shapes otherwise are added only 
	///  shape inside region</param>
	/// <param name="widthSensitive"> how sensitive width for intersecting shapes</param>
	/// <param name="heightSensitive"> how sensitive height for intersecting shapes</param>
	public int CollectOverlappingWithRatios(System.Collections.Generic.List<LayoutItem> selectedShapes, Rectangle region, bool interceptHeight, bool interceptWidth, double heightSensitive, double widthSensitive)
	{
		return CollectOverlappingByRatio(selectedShapes, 0, uint.MaxValue, region, interceptHeight, interceptWidth, heightSensitive, widthSensitive);
	}

	/// <summary>
	/// this method remove all shapes in container from node.
	/// </summary>
	/// <param name="shapes"> container for shapes</param>
	public void RemoveItems(System.Collections.Generic.List<LayoutItem> shapes)
	{
		foreach (LayoutItem sh in shapes)
		{
			// Only the first occurrence of each item is removed.
			GetChildren().Remove(sh);
		}
	}

	/// <summary>
	/// this method remove shape in area given by name.
	/// </summary>
	/// <param name="orderFrom"> strat order</param>
	/// <param name="orderTo"> end order</param>
	/// <param name="region"> region</param>
	/// <param name="intercept"> logical sum if true then are added all shap otherwise are added only
	///  shape inside region</param>
	public void RemoveIntersecting(uint orderFrom, uint orderTo, Rectangle region, bool intercept)
	{
		System.Collections.Generic.List<LayoutItem> shapes = new System.Collections.Generic.List<LayoutItem>();
		if (CollectIntersecting(shapes, orderFrom, orderTo, region, intercept, intercept) > 0)
		{
			RemoveItems(shapes);
		}
	}

	/// <summary>
	/// this method cut layer on small pieces.
	/// </summary>
	/// <param name="distance"> distance between layer part</param>
	public LayoutNode5 ClusterByDistance(double distance)
	{
		// Takes every child out of this node and puts each into a cluster under a new root, so
		// this node is empty afterwards.
		LayoutNode5 roots = new LayoutNode5();

		while (GetChildren().Count > 0)
		{
			LayoutNode5 layer = new LayoutNode5();
			roots.AddChild(layer);
			layer.AddChild(GetChildren()[0]);
			RemoveChildAt(0);
			int firstInLayer = 0;
			int secondPosition;
			// Breadth-first growth: each pass checks only the items added by the pass before
			// against what remains, and stops when nothing new joins.
			do
			{
				secondPosition = layer.GetChildCount();

				for (int i = firstInLayer; i < secondPosition; i++)
				{
					int j = 0;
					Rectangle r = layer[i].jjf();
					while (j < GetChildren().Count)
					{
						if (GetChildren()[j].Z(r, distance))
						{
							layer.AddChild(GetChildren()[j]);
							// No increment after a removal, because the next item shifts down into
							// slot j.
							RemoveChildAt(j);
						}
						else
						{
							j++;
						}
					}
				}
				firstInLayer = secondPosition;
			} while ((firstInLayer < layer.GetChildCount()) && (GetChildren().Count > 0));

			layer.RecomputeBounds();

		}
		return roots;
	}

	/// <summary>
	/// this method remove all childs.
	/// </summary>
	public void ClearChildren()
	{
		GetChildren().Clear();
		RecomputeBounds();
	}

	/// <summary>
	/// this method seek parent of given orientation. 
	/// </summary>
	/// <param name="type"> wanted orientation</param>
	/// <returns> node that is parent for this node</returns>
	public LayoutNode5 FindAncestorWithOrientation(Orientation2 type)
	{
		// Checks only ancestors, never this node; returns null when none match.
		if (GetParent() == null)
		{
			return null;
		}
		if (GetParent().GetOrientation() == type)
		{
			return GetParent();
		}
		return GetParent().FindAncestorWithOrientation(type);
	}

	public void SortByEnd(bool ascending)
    {
		if (ascending)
			GetChildren().Sort(SortComparers.ByEnd ?? (SortComparers.ByEnd = new System.Comparison<LayoutItem>(CompareByEnd)));
		else
            GetChildren().Sort(SortComparers.ByEndDesc ?? (SortComparers.ByEndDesc = new System.Comparison<LayoutItem>(CompareByEndDesc)));
    }
    public void SortByStart(bool ascending)
    {
        if (ascending)
            GetChildren().Sort(SortComparers.ByStart ?? (SortComparers.ByStart = new System.Comparison<LayoutItem>(CompareByStart)));
        else
            GetChildren().Sort(SortComparers.ByStartDesc ?? (SortComparers.ByStartDesc = new System.Comparison<LayoutItem>(CompareByStartDesc)));
    }public void SortByTop(bool ascending)
    {
        if (ascending)
            GetChildren().Sort(SortComparers.ByTop ?? (SortComparers.ByTop = new System.Comparison<LayoutItem>(CompareByTop)));
        else
            GetChildren().Sort(SortComparers.ByTopDesc ?? (SortComparers.ByTopDesc = new System.Comparison<LayoutItem>(CompareByTopDesc)));
    }
    public void SortByBottom()
    {
        GetChildren().Sort(SortComparers.ByBottom ?? (SortComparers.ByBottom = new System.Comparison<LayoutItem>(CompareByBottom)));
    }
    public void SortByWidth()
    {
        GetChildren().Sort(SortComparers.ByWidth ?? (SortComparers.ByWidth = new System.Comparison<LayoutItem>(CompareByWidth)));
    }
    public void SortByHeight()
    {
        GetChildren().Sort(SortComparers.ByHeight ?? (SortComparers.ByHeight = new System.Comparison<LayoutItem>(CompareByHeight)));
    }
    public void SortByOrder()
    {
        GetChildren().Sort(SortComparers.ByOrder ?? (SortComparers.ByOrder = new System.Comparison<LayoutItem>(CompareByOrder)));
    }
    public override string ToString()
	{
		// Gives an empty string on purpose.
		return "";
	}

	private static class SortComparers
	{
		public static System.Comparison<LayoutItem> ByEnd;
		public static System.Comparison<LayoutItem> ByEndDesc;
		public static System.Comparison<LayoutItem> ByStart;
		public static System.Comparison<LayoutItem> ByStartDesc;
		public static System.Comparison<LayoutItem> ByTop;
		public static System.Comparison<LayoutItem> ByTopDesc;
		public static System.Comparison<LayoutItem> ByBottom;
		public static System.Comparison<LayoutItem> ByWidth;
		public static System.Comparison<LayoutItem> ByHeight;
		public static System.Comparison<LayoutItem> ByOrder;
	}
}
