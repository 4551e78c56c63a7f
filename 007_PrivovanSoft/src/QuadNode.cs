/*
 * Tree node with a parent link and four child slots that CreateChild fills once, storing the given
 * bounds at the same time.
 */
using System;

sealed class QuadNode : QuadTreeNode2
{
	/// <summary>
	/// Set only by the parent's CreateChild; Subdivide returns it, so a root node gives null.
	/// </summary>
	private QuadNode _parent = null;
	private QuadNode _child = null;
	private QuadNode _firstChild = null;
	private QuadNode _secondChild = null;
	private QuadNode _thirdChild = null;
	public P6 lowerBound;
	public P6 upperBound;
	public int level;

	public QuadNode()
	{
	}

	public QuadNode(int X1_par, int Y0_par, int Type_par, int W_par, int H_par, IDimensions[] Children_par, IDimensions[] Boxes_par)
	  : base(X1_par, Y0_par, Type_par, W_par, H_par, Children_par, Boxes_par)
	{

	}

	[System.Runtime.CompilerServices.SpecialName]
	public override QuadTreeNode2 Subdivide()
	{
		return _parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override QuadTreeNode2 GetChild()
	{
		return _child;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override QuadTreeNode2 GetFirstChild()
	{
		return _firstChild;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override QuadTreeNode2 GetSecondChild()
	{
		return _secondChild;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override QuadTreeNode2 GetThirdChild()
	{
		return _thirdChild;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override IDimensions GetLowerBound()
	{
		return lowerBound;
	}

	/// <summary>
	/// Returns lowerBound, the same as GetLowerBound; upperBound is reachable only through its
	/// public field.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override IDimensions GetStartBound()
	{
		return lowerBound;
	}

	/// <summary>
	/// A second call throws ArgumentException because HasChildren is already set. The bounds are
	/// cast to P6, so any other IDimensions type throws InvalidCastException. The four children use
	/// the parameterless constructor, each gets this node as its parent, and _child is returned.
	/// </summary>
	protected internal override QuadTreeNode2 CreateChild( IDimensions fc, IDimensions lc )
	{
		if ( HasChildren ) {
			// Can only call spawn once
			throw new ArgumentException();
		}
		HasChildren = true;
		lowerBound = (P6)fc;
		upperBound = (P6)lc;
		_child = new QuadNode();
		_secondChild = new QuadNode();
		_firstChild = new QuadNode();
		_thirdChild = new QuadNode();
		_child._parent = this;
		_firstChild._parent = this;
		_secondChild._parent = this;
		_thirdChild._parent = this;
		((QuadTreeNode2)this).Subdivide();

		return _child;
	}
}
