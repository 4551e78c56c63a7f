/*
 * Base for pagination frames that hold inline content. At construction it takes the inherited
 * character format and its ASCII metrics, and it decides visibility from the hidden flag and the
 * ShowHiddenText option. Subclasses override the type tests (tab, space, termination, floating and
 * so on), while flag tests read from InlineFlags. OuterBounds widens the frame by its character
 * border, so adjacent inline frames that share one border merge into one box. Static helpers
 * measure text by summing per-character font widths.
 */
using PrivovanSoft.Document.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document.Pagination
{
	internal abstract class InlineFrame : FrameBase
	{
		private InlineFlags _flags;
		private bool _visible;
		private CharacterFormatData _charFormat;
		protected CharMetrics _metrics;

		/// <summary>
		/// Hidden text stays visible only when the format state's ShowHiddenText option is on; a
		/// null Hidden value counts as not hidden.
		/// </summary>
		public InlineFrame(FramesContainer parent, CharacterFormat format, InlineFlags flags, FormatState state) : base(parent)
		{
			_charFormat = format.GetInheritedData(true, true);
			_metrics = _charFormat.ASCIIMetrics;
			_flags = flags;
			_visible = !_charFormat.Hidden.GetValueOrDefault() || state.Options.ShowHiddenText;
		}

		#region Properies

		public virtual bool IsTab
		{
			get { return false; }
		}

		public virtual bool IsSpace
		{
			get { return false; }
		}

		public virtual bool IsWhiteSpace
		{
			get { return false; }
		}

		/// <summary>
		/// Invisible frames report zero width by default, so hidden text takes no room in a line.
		/// </summary>
		public virtual bool IsZeroWidth
		{
			get { return !_visible; }
		}

		public virtual bool IsTermination
		{
			get { return false; }
		}

		public virtual bool IsFloating
		{
			get { return false; }
		}

		public virtual bool IsRTL
		{
			get { return false; }
		}

		public bool IsAutoUpdate
		{
			get { return (_flags & InlineFlags.AutoUpdate) == InlineFlags.AutoUpdate; }
		}

		public bool IsList
		{
			get { return (_flags & InlineFlags.List) == InlineFlags.List; }
		}

		public bool IsNote
		{
			get { return (_flags & InlineFlags.Note) == InlineFlags.Note; }
		}

		public bool IsTableOfEntries
		{
			get { return (_flags & InlineFlags.TableOfEntries) == InlineFlags.TableOfEntries; }
		}

		public bool IsVisible
		{
			get { return _visible; }
		}

		/// <summary>
		/// Floating and terminating frames return plain Bounds. Others grow by the border's
		/// rendered width at top and bottom, and on a side only when no inline neighbour is there
		/// or the neighbour's border differs. Example: Bounds 10 wide and 12 high, border 0.5, same
		/// border before and none after gives an unchanged left edge, width 10.5 and height 13.
		/// </summary>
		public Rectangle OuterBounds
		{
			get
			{
                if (this is FloatingFrame || IsTermination)
                    return Bounds;

                InlineFrame prevFrame = (InlineFrame)SiblingsBefore(false).FirstOrDefault(x => x is InlineFrame);
				InlineFrame nextFrame = (InlineFrame)SiblingsAfter(false).FirstOrDefault(x => x is InlineFrame);

                double prevCorrectionOffset = 0d;

                if (prevFrame == null || this.CharacterFormat.Border != prevFrame.CharacterFormat.Border)
                    prevCorrectionOffset = this.CharacterFormat.Border.Value.RenderedWidth;

                double nextCorrectionOffset = 0d;

                if (nextFrame == null || this.CharacterFormat.Border != nextFrame.CharacterFormat.Border)
                    nextCorrectionOffset = this.CharacterFormat.Border.Value.RenderedWidth;

				return new Rectangle(
                    Bounds.Left - prevCorrectionOffset,
                    Bounds.Top - this.CharacterFormat.Border.Value.RenderedWidth,
					Bounds.Width + prevCorrectionOffset + nextCorrectionOffset,
                    Bounds.Height + this.CharacterFormat.Border.Value.RenderedWidth * 2);
			}
		}
		#endregion

		#region Public Properties
		public CharacterFormatData CharacterFormat
		{
			get { return _charFormat; }
		}

		public CharMetrics Metrics
		{
			get { return _metrics; }
		}

		/// <summary>
		/// Kerning applies only when a kerning threshold is set and the font size reaches it; with
		/// a threshold of 12, size 10 gives false and size 12 gives true.
		/// </summary>
		public bool AllowKerning
		{
			get { return (_charFormat.Kerning.Value > 0 && _charFormat.Size.Value >= _charFormat.Kerning.Value); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Marks tracked changes by writing colour, underline and strikethrough into this frame's
		/// CharacterFormat; frames with no revision, or with an unlisted revision type, keep their
		/// formatting.
		/// </summary>
		protected void ApplyTextRevisionAppearance()
        {
            if (((Inline)ParentElement).Revision == null)
                return;

            switch (((Inline)ParentElement).Revision.RevisionType)
            {
                case RevisionType.Insertion:
                    this.CharacterFormat.FontColor = Color.Red;
                    this.CharacterFormat.UnderlineStyle = UnderlineType.Single;
                    this.CharacterFormat.UnderlineColor = Color.Red;
                    break;
                case RevisionType.Deletion:
                    this.CharacterFormat.FontColor = Color.Red;
                    this.CharacterFormat.Strikethrough = true;
                    break;
                case RevisionType.MovedFrom:
                    this.CharacterFormat.FontColor = Color.DarkGreen;
                    this.CharacterFormat.DoubleStrikethrough = true;
                    break;
                case RevisionType.MovedTo:
                    this.CharacterFormat.FontColor = Color.DarkGreen;
                    this.CharacterFormat.UnderlineStyle = UnderlineType.Double;
                    this.CharacterFormat.UnderlineColor = Color.DarkGreen;
                    break;
            }
        }

		/// <summary>
		/// Widths are summed in thousandths of the font unit and scaled by each character's HScale.
		/// A valid surrogate pair is measured as one code point, and zero-width characters add
		/// nothing. Example: an em space with HScale 10 adds 1000 / 1000 * 10 = 10.
		/// </summary>
		protected static double CalcPrefferedTextWidth(string text, CharacterFormatData format)
		{
			if (string.IsNullOrEmpty(text))
				return 0d;

            char[] chars = text.ToCharArray();
			double width = 0;
            int c;
			double charlWidth;

			for (int i = 0; i < chars.Length; i++)
			{
				c = chars[i];
				if (char.IsHighSurrogate((char)c) && (i < chars.Length - 1 && char.IsLowSurrogate(chars[i+1])))
				{
					++i;
					c = CharUtils.Chars2Surrogate((char)c, chars[i]);
				}

				if (!CharUtils.IsZeroWidth(c))
				{
                    // Metrics are looked up per character rather than once, so each character is
                    // measured with the font its own metrics carry.
                    CharMetrics metrics = format.GetMetrics(c);

					if (CharUtils.IsSpace(c))
						charlWidth = metrics.Font.GetWidth(' ');
					else if (CharUtils.IsEnSpace(c))
						charlWidth = 500;
					else if (CharUtils.IsEmSpace(c))
						charlWidth = 1000;
					else if (CharUtils.IsEmQuarterSpace(c))
						charlWidth = 250;
					else
						charlWidth = metrics.Font.GetWidth(c);

					width += charlWidth / 1000 * metrics.HScale;
				}
			}

			return width;
		}

        protected static double CalcPrefferedWidth(InlineCollection inlines, CharacterFormatData format)
        {
            // Only Run children are measured; every other inline kind adds zero to the total.
            return inlines.Where(x => x is Run).Cast<Run>().Sum(x => Run.CalcPrefferedWidth(x, format));
        }
		#endregion
	}
}
