/*
 * Holds paragraph formatting as nineteen nullable fields, where a null field carries no value for
 * that property. Equals, GetHashCode and Clone each list the same nineteen fields, which keeps
 * equal records hashing alike; a field added to the class has to be added to all three methods, or
 * equality, hashing and copying drift apart.
 */
namespace PrivovanSoft.Document
{
	/// <summary>
	/// Instances are compared by the content of their fields, not by reference.
	/// </summary>
	internal sealed class ParagraphFormatData : FormatData
	{
		public HorizontalAlignment? Alignment;
		public Color? BackgroundColor;
		public bool? KeepLinesTogether;
		public bool? KeepWithNext;
		public double? LeftIndentation;
		public double? LineSpacing;
		public LineSpacingRule? LineSpacingRule;
		public bool? MirrorIndents;
		public bool? NoSpaceBetweenParagraphsOfSameStyle;
		public OutlineLevel? OutlineLevel;
		public bool? PageBreakBefore;
		public double? RightIndentation;
		public bool? RightToLeft;
		public double? SpaceAfter;
		public bool? AfterAutospacing;
		public double? SpaceBefore;
		public bool? BeforeAutospacing;
		public double? SpecialIndentation;
		public bool? WidowControl;

		public ParagraphFormatData( )
		{

		}

		/// <summary>
		/// Each field contributes two entries: whether it has a value, and the Nullable hash, which
		/// is 0 for null. The HasValue entry keeps an unset field apart from a set one whose hash
		/// is also 0, such as false or 0.0, so null and false feed different numbers into the
		/// combined hash.
		/// </summary>
		public override int GetHashCode( )
		{
			return HashUtils.CombineHashCodes( new int[ ] {   
				Alignment.HasValue.GetHashCode(),
				Alignment.GetHashCode(),
				BackgroundColor.HasValue.GetHashCode(),
				BackgroundColor.GetHashCode(),
				KeepLinesTogether.HasValue.GetHashCode(),
				KeepLinesTogether.GetHashCode(),
				KeepWithNext.HasValue.GetHashCode(),
				KeepWithNext.GetHashCode(),
				LeftIndentation.HasValue.GetHashCode(),
				LeftIndentation.GetHashCode(),
				LineSpacing.HasValue.GetHashCode(),
				LineSpacing.GetHashCode(),
				LineSpacingRule.HasValue.GetHashCode(),
				LineSpacingRule.GetHashCode(),
				MirrorIndents.HasValue.GetHashCode(),
				MirrorIndents.GetHashCode(),
				NoSpaceBetweenParagraphsOfSameStyle.HasValue.GetHashCode(),
				NoSpaceBetweenParagraphsOfSameStyle.GetHashCode(),
				OutlineLevel.HasValue.GetHashCode(),
				OutlineLevel.GetHashCode(),
				PageBreakBefore.HasValue.GetHashCode(),
				PageBreakBefore.GetHashCode(),
				RightIndentation.HasValue.GetHashCode(),
				RightIndentation.GetHashCode(),
				RightToLeft.HasValue.GetHashCode(),
				RightToLeft.GetHashCode(),
				SpaceAfter.HasValue.GetHashCode(),
				SpaceAfter.GetHashCode(),
				AfterAutospacing.HasValue.GetHashCode(),
				AfterAutospacing.GetHashCode(),
				SpaceBefore.HasValue.GetHashCode(),
				SpaceBefore.GetHashCode(),
				BeforeAutospacing.HasValue.GetHashCode(),
				BeforeAutospacing.GetHashCode(),
				SpecialIndentation.HasValue.GetHashCode(),
				SpecialIndentation.GetHashCode(),
				WidowControl.HasValue.GetHashCode(),
				WidowControl.GetHashCode()
				} );
		}

		/// <summary>
		/// The reference check comes first, then a type test that rejects null and other types.
		/// Fields are compared with lifted nullable ==, so two nulls are equal and null never
		/// equals a set value.
		/// </summary>
		public override bool Equals( object a )
		{
			if ( this == a )
				return true;
			ParagraphFormatData b = a as ParagraphFormatData;
			if ( b == null )
				return false;
			return Alignment == b.Alignment
			       && BackgroundColor == b.BackgroundColor
			       && KeepLinesTogether == b.KeepLinesTogether
			       && KeepWithNext == b.KeepWithNext
			       && LeftIndentation == b.LeftIndentation
			       && LineSpacing == b.LineSpacing
			       && LineSpacingRule == b.LineSpacingRule
			       && MirrorIndents == b.MirrorIndents
			       && NoSpaceBetweenParagraphsOfSameStyle == b.NoSpaceBetweenParagraphsOfSameStyle
			       && OutlineLevel == b.OutlineLevel
			       && PageBreakBefore == b.PageBreakBefore
			       && RightIndentation == b.RightIndentation
			       && RightToLeft == b.RightToLeft
			       && SpaceAfter == b.SpaceAfter
			       && AfterAutospacing == b.AfterAutospacing
			       && SpaceBefore == b.SpaceBefore
			       && BeforeAutospacing == b.BeforeAutospacing
			       && SpecialIndentation == b.SpecialIndentation
			       && WidowControl == b.WidowControl;
		}

		/// <summary>
		/// Copies field by field; every field is a nullable value type, so the copy shares no state
		/// with the source and either one can be changed without affecting the other.
		/// </summary>
		public ParagraphFormatData Clone( )
		{
			return new ParagraphFormatData {
					Alignment = Alignment,
					BackgroundColor = BackgroundColor,
					KeepLinesTogether = KeepLinesTogether,
					KeepWithNext = KeepWithNext,
					LeftIndentation = LeftIndentation,
					LineSpacing = LineSpacing,
					LineSpacingRule = LineSpacingRule,
					MirrorIndents = MirrorIndents,
					NoSpaceBetweenParagraphsOfSameStyle = NoSpaceBetweenParagraphsOfSameStyle,
					OutlineLevel = OutlineLevel,
					PageBreakBefore = PageBreakBefore,
					RightIndentation = RightIndentation,
					RightToLeft = RightToLeft,
					SpaceAfter = SpaceAfter,
					AfterAutospacing = AfterAutospacing,
					SpaceBefore = SpaceBefore,
					BeforeAutospacing = BeforeAutospacing,
					SpecialIndentation = SpecialIndentation,
					WidowControl = WidowControl
			};
		}
	}
}
