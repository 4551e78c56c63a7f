/*
 * Lays out a content control as one inline box on a text line and reports whether that box fits
 * the line. Format places the box just after the preceding inline frame, leaving room for borders,
 * and sizes it by control type: drop-down lists use the widest item text, text controls use
 * placeholder or content width, and others get a fixed square-like box. Render draws nothing
 * itself; it only gives the renderer the control element with its final rectangle on the baseline.
 */
using System.Linq;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Represents ContentControl container.
    /// </summary>
    internal sealed class ContentControlFrame : InlineFrame
    {
        InlineContentControl _control;
        public ContentControlFrame(FramesContainer parent, InlineContentControl element, FormatState state)
            : base(parent, element.Properties.CharacterFormat, InlineFlags.None, state)
        {
            _control = element;
        }
        public override Element ParentElement
        {
            get
            {
                return _control;
            }
        }
        public override FormatResult Format(FormatState state)
        {
            double x;
            SingleBorder b;
            // The left edge follows the first inline frame that SiblingsBefore(false) yields; when
            // there is none, the box starts after its own border width.
            var previous = SiblingsBefore(false).FirstOrDefault(p => p is InlineFrame);
            x = 0;
            if (previous != null)
            {
                x = previous.Bounds.Right;
                // Adjacent frames with different borders each keep their own border, so both
                // border widths are added to the gap.
                if (CharacterFormat.Border != (previous as InlineFrame).CharacterFormat.Border)
                {
                    x += (previous as InlineFrame).CharacterFormat.Border.Value.RenderedWidth + CharacterFormat.Border.Value.RenderedWidth;
                }
            }
            else
            {
                b = CharacterFormat.Border.Value;
                x = b.RenderedWidth;
            }
            // Width is the widest display text plus 20 for the drop-down area plus character
            // spacing. An empty list of items counts as zero text width.
            if (_control.ContentControlType == ContentControlType.ComboBox || _control.ContentControlType == ContentControlType.DropDownList)
            {
                // Example: item texts measuring 30 and 45 give 45 + 20 = 65, and the width adds
                // character spacing on top.
                double max_width_item = _control.Properties.ListItems.Select(p => p.DisplayText).Select(n => CalcPrefferedTextWidth(n, CharacterFormat)).DefaultIfEmpty(0d).Max() + 20;
                Bounds = new Rectangle(x, Metrics.Ascender, CharacterFormat.Spacing.Value + max_width_item, Metrics.Linespacing);
            }
            else if (_control.ContentControlType == ContentControlType.PlainText || _control.ContentControlType == ContentControlType.RichText)
            {
                double lineCount = 1;
                double infBounds = 0;
                // Extra lines count only when the control is marked multiline and asks for more
                // than one line; for example, three lines give a height of 3 × Linespacing and one
                // extra unit of width.
                if (_control.Properties.NumberOfLines > 1 && _control.Properties.Multiline == true)
                {
                    lineCount = _control.Properties.NumberOfLines;
                    infBounds = 1;
                }

                // Non-empty placeholder text is measured in place of the control's own inline
                // content.
                if (!string.IsNullOrEmpty(_control.Properties.PlaceholderText))
                {
                    Bounds = new Rectangle(x, Metrics.Ascender, CalcPrefferedTextWidth(_control.Properties.PlaceholderText, CharacterFormat) + CharacterFormat.Spacing.Value + infBounds, Metrics.Linespacing * lineCount);
                }
                else
                {
                    Bounds = new Rectangle(x, Metrics.Ascender, CalcPrefferedWidth(_control.Inlines, CharacterFormat) + CharacterFormat.Spacing.Value + infBounds, Metrics.Linespacing * lineCount);
                }
            }
            else
            {
                Bounds = new Rectangle(x, Metrics.Ascender, Metrics.Ascender + CharacterFormat.Spacing.Value, Metrics.Ascender);
            }

            if (state.AllowHorizontalOverflow)
                return FormatResult.DoneAndContinue;
            // A 0.05 tolerance absorbs rounding; for example, a right edge of 99.98 plus a 0.05
            // border against width 100 overruns by 0.03 and still fits.
            if ((Bounds.Right + CharacterFormat.Border.Value.RenderedWidth) - Parent.Bounds.Width < 0.05)
                return FormatResult.DoneAndContinue;
            return FormatResult.OutOfBounds;
        }
        public override void Render(IRenderer renderer, RenderState state, Matrix matrix)
        {
            renderer.BeginElement(ParentElement);
            // The top is measured down from the region baseline, raised by the character position
            // offset, and the width leaves out the spacing that Format added.
            var r = new Rectangle(Bounds.Left, (Parent as TextRegion).Baseline - CharacterFormat.Position.Value - Bounds.Top, Bounds.Width - CharacterFormat.Spacing.Value, Bounds.Height);
            renderer.EndElement(r, matrix);
        }

        double TextWidth(string str)
        {
            return CalcPrefferedTextWidth(str, CharacterFormat);
        }
    }
}
