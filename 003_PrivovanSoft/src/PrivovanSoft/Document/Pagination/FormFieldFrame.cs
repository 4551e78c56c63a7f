/*
 * Sizes and places the inline frame for a form field within a line of text. Format measures a
 * preferred width from the drop-down items, the text field's result or default value, or otherwise
 * the first result run, using the CalcTextWidth overloads. It then positions the frame after the
 * preceding inline frame. Render only reports the field's rectangle as a marked element and draws
 * no glyphs.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class FormFieldFrame : InlineFrame
	{
		private FormFieldData _formField;

		private double _preferredWidth;

		/// <summary>
		/// Returns the field, so the renderer's element markers refer to it.
		/// </summary>
		public override Element ParentElement
		{
			get
			{
				return _formField.Field;
			}
		}

		/// <summary>
		/// Sums widths character by character, measuring a surrogate pair as one code point.
		/// Ordinary spaces use the font width for code 32, while en, em and quarter-em spaces use
		/// fixed 500, 1000 and 250 in the same units as font widths. Each width is divided by 1000
		/// and multiplied by HScale, so an em space adds exactly HScale.
		/// </summary>
		private double CalcTextWidth(string text, CharacterFormatData format)
		{
			double num = 0.0;
			char[] array = text.ToCharArray();
			for (int i = 0; i < array.Length; i++)
			{
				char c = array[i];
				int c2;
				if (char.IsLowSurrogate(c) && i > 0 && char.IsHighSurrogate(array[i - 1]))
				{
					c2 = CharUtils.Chars2Surrogate(array[i - 1], c);
					c = (char)c2;
				}
				else
				{
					c2 = c;
				}
				CharMetrics metrics = format.GetMetrics(c2);
				double num2;
				if (CharUtils.IsSpace(c))
				{
					num2 = metrics.Font.GetWidth(32);
				}
				else if (CharUtils.IsEnSpace(c))
				{
					num2 = 500.0;
				}
				else if (CharUtils.IsEmSpace(c))
				{
					num2 = 1000.0;
				}
				else if (CharUtils.IsEmQuarterSpace(c))
				{
					num2 = 250.0;
				}
				else
				{
					num2 = metrics.Font.GetWidth(c2);
				}
				num2 = num2 / 1000.0 * metrics.HScale;
				num += num2;
			}
			return num;
		}

		/// <summary>
		/// Only Run inlines are counted, and all of them are measured in the given format rather
		/// than each run's own.
		/// </summary>
		private double CalcTextWidth(InlineCollection inlines, CharacterFormatData format)
		{
			double num = 0.0;
			foreach (Run item in inlines.Where((Inline inline) => inline is Run))
			{
				num += CalcTextWidth(item.Text, format);
			}
			return num;
		}

		public override FormatResult Format(FormatState state)
		{
			double num = 0.0;
			// The start x is the right edge of the first non-floating frame from SiblingsBefore,
			// plus both border widths when the two frames' borders differ; with no such frame it
			// is just this frame's border width.
			FrameBase frameBase = SiblingsBefore(false).FirstOrDefault((FrameBase f) => !(f is FloatingFrame));
			if (frameBase != null)
			{
				num = frameBase.Bounds.Right;
				if (CharacterFormat.Border != ((InlineFrame)frameBase).CharacterFormat.Border)
				{
					num += ((InlineFrame)frameBase).CharacterFormat.Border.Value.RenderedWidth + CharacterFormat.Border.Value.RenderedWidth;
				}
			}
			else
			{
				num = CharacterFormat.Border.Value.RenderedWidth;
			}
			_preferredWidth = 0.0;
			if (_formField is FormDropDownData)
			{
				foreach (string item in ((FormDropDownData)_formField).Items)
				{
					_preferredWidth = Math.Max(_preferredWidth, CalcTextWidth(item, CharacterFormat));
				}
				// Drop-downs use their widest item plus a fixed 20.
				_preferredWidth += 20.0;
			}
			else if (_formField is FormTextData)
			{
				FormTextData formTextData = (FormTextData)_formField;
				if (formTextData.Field.ResultInlines.Count > 0)
				{
					_preferredWidth = CalcTextWidth(formTextData.Field.ResultInlines, CharacterFormat);
				}
				else
				{
					_preferredWidth = CalcTextWidth(formTextData.DefaultValue, CharacterFormat);
				}
			}
			else
			{
				Run run = _formField.Field.ResultInlines.FirstOrDefault() as Run;
				if (run != null)
				{
					CharacterFormatData characterFormatData = run.CharacterFormat.GetInheritedData(true, true);
					_preferredWidth = CalcTextWidth(run.Text, characterFormatData);
					// An empty run falls back to the width of one M.
					if (_preferredWidth == 0.0)
					{
						_preferredWidth = CalcTextWidth("M", characterFormatData);
					}
				}
				else
				{
					CharacterFormatData characterFormatData2 = _formField.Field.CharacterFormat.GetInheritedData(true, true);
					_preferredWidth = CalcTextWidth("M", characterFormatData2);
				}
			}
			// The top is minus the ascender, which places the frame relative to the baseline; the
			// width adds character spacing.
			Bounds = new Rectangle(num, 0.0 - Metrics.Ascender, _preferredWidth + CharacterFormat.Spacing.Value, Metrics.Linespacing);
			if (state.AllowHorizontalOverflow)
			{
				return FormatResult.DoneAndContinue;
			}
			// Returns OutOfBounds when the right edge plus the border passes the parent's width,
			// unless horizontal overflow is allowed.
			if (Bounds.Right + CharacterFormat.Border.Value.RenderedWidth > Parent.Bounds.Width)
			{
				return FormatResult.OutOfBounds;
			}
			return FormatResult.DoneAndContinue;
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix tm)
		{
			renderer.BeginElement(ParentElement);
			// The marked rectangle sits on the parent line's baseline, shifted by the character
			// position, and leaves out the spacing.
			Rectangle rect = new Rectangle(Bounds.Left, ((TextRegion)Parent).Baseline - CharacterFormat.Position.Value - Metrics.Ascender, _preferredWidth, Metrics.Linespacing);
			renderer.EndElement(rect, tm);
		}

		public FormFieldFrame(FramesContainer parent, FormFieldData formField)
			: base(parent, formField.Field.CharacterFormat, InlineFlags.None)
		{
			_formField = formField;
			_preferredWidth = 0.0;
		}
	}
}
