/*
 * Models a touch DOM event that keeps three touch lists and four modifier-key flags, and
 * implements a sibling-position rule and a table that reduces sampled points to a convex,
 * decreasing-slope subset. TouchEvent's constructor passes its arguments to InitTouchEvent, which
 * first initialises the UiEvent base and then fills the fields through private setters.
 * SiblingMatcher counts the siblings that match its target up to the tested node.
 * SegmentTable.Rebuild filters the caller's position and value arrays in place and then derives
 * per-entry and per-kept-point arrays from them.
 */
using System;

[DomName("TouchEvent")]
internal sealed class TouchEvent : UiEvent
{
	private ITouchList touches ;
	private ITouchList targetTouches ;
	private ITouchList changedTouches ;
	private bool altKey ;
	private bool metaKey ;
	private bool ctrlKey ;
	private bool shiftKey ;
	public TouchEvent ( )
	{
	}
	/// <summary>
	/// Optional arguments let script callers omit anything after the type; omitted touch lists stay
	/// null and omitted flags stay false.
	/// </summary>
	[Event]
	[OptionAttribute2(1, true)]
	public TouchEvent ( string type , bool bubbles = false , bool cancelable = false , IWindow view = null , int detail = 0 , ITouchList touches = null , ITouchList targetTouches = null , ITouchList changedTouches = null , bool ctrlKey = false , bool altKey = false , bool shiftKey = false , bool metaKey = false )
	{
		this.InitTouchEvent ( type , bubbles , cancelable , view , detail , touches , targetTouches , changedTouches , ctrlKey , altKey , shiftKey , metaKey ) ;
	}
	[DomName("touches")]
	public ITouchList Detail
	{
		get
		{
			return touches ;
		}
		private set
		{
			touches = value ;
		}
	}
	[DomName("targetTouches")]
	public ITouchList Media
	{
		get
		{
			return targetTouches ;
		}
		private set
		{
			targetTouches = value ;
		}
	}
	[DomName("changedTouches")]
	public ITouchList LineNumber
	{
		get
		{
			return changedTouches ;
		}
		private set
		{
			changedTouches = value ;
		}
	}
	[DomName("altKey")]
	public bool ColumnNumber
	{
		get
		{
			return altKey ;
		}
		private set
		{
			altKey = value ;
		}
	}
	[DomName("metaKey")]
	public bool Error
	{
		get
		{
			return metaKey ;
		}
		private set
		{
			metaKey = value ;
		}
	}
	[DomName("ctrlKey")]
	public bool ShiftKey
	{
		get
		{
			return ctrlKey ;
		}
		private set
		{
			ctrlKey = value ;
		}
	}
	[DomName("shiftKey")]
	public bool AltKey
	{
		get
		{
			return shiftKey ;
		}
		private set
		{
			shiftKey = value ;
		}
	}
	/// <summary>
	/// Each argument reaches the field whose DomName matches it, but through a property whose C#
	/// name differs: ctrlKey goes through ShiftKey, shiftKey through AltKey, metaKey through Error
	/// and altKey through ColumnNumber.
	/// </summary>
	[DomName("initTouchEvent")]
	public void InitTouchEvent ( string type , bool bubbles , bool cancelable , IWindow view , int detail , ITouchList touches , ITouchList targetTouches , ITouchList changedTouches , bool ctrlKey , bool altKey , bool shiftKey , bool metaKey )
	{
		this.InitUiEvent ( type , bubbles , cancelable , view , detail ) ;
		this.Detail = touches ;
		this.Media = targetTouches ;
		this.LineNumber = changedTouches ;
		this.ShiftKey = ctrlKey ;
		this.AltKey = shiftKey ;
		this.Error = metaKey ;
		this.ColumnNumber = altKey ;
	}
}
internal sealed class SiblingMatcher : IndexedReference , IRule
{
	public SiblingMatcher ( int index , int offset , IRule target ) : base ( StringConstants.j , index , offset , target )
	{
	}
	/// <summary>
	/// Returns true when the node's 1-based rank among the target-matching entries of its U's C
	/// list satisfies index·n + offset for some n ≥ 0. With index 2 and offset 1, ranks 1 and 3
	/// match (diff 0 and 2), and rank 2 fails (1 % 2 ≠ 0). It returns false when U is null or the
	/// node is never reached in the list.
	/// </summary>
	public bool Matches ( IMeasurable node , IMeasurable root )
	{
		int i ;
		IMeasurable parent = ( ( CompletionOption ) node ).U ;
		if ( parent != null )
		{
			int count ;
			IMeasurable sibling ;
			int direction = Math.Sign ( GetIndex ( ) ) ;
			count = 0 ;
			for ( i = 0 ;
			i < ( ( CompletionOption ) parent ).C.u ;
			i ++ ) {
				sibling = ( object ) ( ( CompletionOption ) parent ).C [ i ] as IMeasurable ;
				if ( sibling != null && GetTarget ( ) .Matches ( sibling , root ) ) {
					count ++ ;
					if ( sibling == node ) {
						int diff = count - this.GetOffset ( ) ;
						// When the index is 0, the direction is 0 and Math.Sign(diff) is nonzero
						// for any nonzero diff, so the short-circuit stops before the modulus and
						// no division by zero occurs.
						return diff == 0 || ( ( Math.Sign ( diff ) == direction ) && ( ( diff % GetIndex ( ) ) == 0 ) ) ;
					}
				}
			}
		}
		return false ;
	}
}
internal sealed class SegmentTable : DataBlockInfo
{
	public CellValue Owner ;
	public int Length ;
	public int PositiveCount ;
	public int [ ] Indices ;
	public double [ ] Values ;
	public float [ ] Slopes ;
	public int [ ] Positions ;
	public bool [ ] Flags ;
	public int Rank ;
	public int Phase ;
	public SegmentTable ( )
	{
	}
	public SegmentTable ( int minor , int major , int revision , byte [ ] payload , int [ ] positions , double [ ] values , bool [ ] flags , int count , bool keepLast ) : base ( minor , major , revision , payload )
	{
		Rebuild ( positions , values , flags , count , keepLast ) ;
	}
	/// <summary>
	/// The positions array is modified: rejected entries stay negated after the call, so callers
	/// must not reuse it as the original data.
	/// </summary>
	public void Rebuild ( int [ ] positions , double [ ] values , bool [ ] flags , int count , bool keepLast )
	{
		int i , previous , remaining ;
		int start = 0 ;
		// Leading non-positive positions are skipped entirely and later stay untouched in Indices
		// and zero in Values.
		for ( ;
		start < count && positions [ start ] <= 0 ;
		start ++ ) {
		}
		remaining = count - start ;
		int slot , step ;
		double rise ;
		float slope ;
		float lastSlope = 0f ;
		bool restart = true ;
		while ( restart ) {
			restart = false ;
			previous = - 1 ;
			for ( i = start ;
			i < count && ! restart ;
			i ++ ) {
				if ( positions [ i ] >= 0 ) {
					if ( previous >= 0 ) {
						step = positions [ i ] - positions [ previous ] ;
						rise = values [ i ] - values [ previous ] ;
					}
					else {
						step = positions [ i ] ;
						rise = values [ i ] ;
					}
					// A point that does not rise, or stays flat over a positive step, is rejected
					// by negating its position.
					if ( rise < 0d || ( rise == 0d && step > 0 ) ) {
						positions [ i ] = - positions [ i ] ;
						remaining -- ;
					}
					else {
						slope = ( float ) ( rise / step ) ;
						// Kept slopes must strictly decrease. If a new slope is not smaller, the
						// previous kept point is dropped and the scan restarts from start. For
						// positions {1,2,3} and values {2,3,5}, index 1 is dropped, and the rescan
						// keeps slopes 2 and then 1.5.
						if ( previous >= 0 && ( step <= 0 || slope >= lastSlope ) ) {
							positions [ previous ] = - positions [ previous ] ;
							remaining -- ;
							restart = true ;
						}
						else {
							lastSlope = slope ;
							previous = i ;
						}
					}
				}
			}
		}
		// keepLast forces the final entry back in even if the hull pass rejected it.
		if ( keepLast && count > 0 && positions [ count - 1 ] < 0 ) {
			positions [ count - 1 ] = - positions [ count - 1 ] ;
			remaining ++ ;
		}
		this.Length = count ;
		this.PositiveCount = remaining ;
		this.Indices = new int [ count ];
		this.Values = new double [ count ];
		this.Slopes = new float [ remaining ];
		this.Positions = new int [ remaining ];
		if ( flags != null ) {
			this.Flags = new bool [ count ];
			Array.Copy ( flags , 0 , this.Flags , 0 , count ) ;
		}
		else {
			this.Flags = null ;
		}
		Array.Copy ( positions , 0 , this.Indices , 0 , count ) ;
		i = start ;
		previous = - 1 ;
		slot = 0 ;
		// Kept entries receive their slope from the prior kept point, or from the origin for the
		// first one, and Positions stores their array index rather than their position. Rejected
		// entries get Value −1 and have Indices restored to a positive value.
		for ( ;
		i < count ;
		i ++ ) {
			if ( positions [ i ] > 0 ) {
				this.Values [ i ] = values [ i ] ;
				if ( previous < 0 ) {
					this.Slopes [ slot ] = ( float ) ( values [ i ] / positions [ i ] ) ;
				}
				else {
					this.Slopes [ slot ] = ( float ) ( ( values [ i ] - values [ previous ] ) / ( positions [ i ] - positions [ previous ] ) ) ;
				}
				this.Positions [ slot ] = i ;
				slot ++ ;
				previous = i ;
			}
			else {
				this.Values [ i ] = - 1d ;
				this.Indices [ i ] = - this.Indices [ i ] ;
			}
		}
	}
	public override string ToString ( )
	{
		// The cast means Owner must be a QuadTreeNode2, otherwise an InvalidCastException is
		// thrown.
		return base.ToString ( ) + EmbeddedStrings.GetString ( - 1351882578 ) + this.PositiveCount.ToString ( ) + EmbeddedStrings.GetString ( - 1351882531 ) + this.Length.ToString ( ) + EmbeddedStrings.GetString ( - 1351882552 ) + this.Rank.ToString ( ) + EmbeddedStrings.GetString ( - 1351882512 ) + this.Phase.ToString ( ) + EmbeddedStrings.GetString ( - 1351881968 ) + ( ( QuadTreeNode2 ) this.Owner ).MortonCode.ToString ( ) ;
	}
}
