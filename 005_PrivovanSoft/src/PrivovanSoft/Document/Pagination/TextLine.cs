/*
 * Lays out and draws one line of a paragraph. Format places the line by the paragraph's special
 * indentation, lays its text out as a single TextRegion, sizes it with FormatLineSpacing and tests
 * it against the enclosing TextBlock with CheckVerticalBounds. When text wrapping reports an
 * update, each region is formatted again, and the line steps down until some region fits.
 * FormatAnchorItems is called separately to lay out floating shapes and register footnotes, and it
 * asks for a restart when a new footnote appears. Render draws an optional revision bar before its
 * children.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination;

internal class TextLine : FramesContainer
{
	public override Element ParentElement => Parent.ParentElement;

	/// <summary>
	/// True when every child is an InlineFrame not flagged as footer, header or note, and also when
	/// there are no children.
	/// </summary>
	public override bool HasFollowFragment => ChildFrames.FirstOrDefault((FrameBase a) => !(a is InlineFrame { IsFooter: false, IsHeader: false, IsNote: false })) == null;

	public bool HasVisibleText => ChildFrames.Any((FrameBase a) => a is InlineFrame { IsFooter: false, IsHeader: false, IsNote: false });

	public TextLine(FramesContainer parent)
		: base(parent)
	{
	}

	/// <summary>
	/// Sizes the line and its regions, then returns the largest gap from CalcHeightAndLineGap, or 0
	/// under the Exactly rule or when there is no visible text.
	/// </summary>
	private double FormatLineSpacing()
	{
		ParagraphFormatData paragraphFormat = (Parent as ParagraphFrame).ParagraphFormat;
		double num = 0.0;
		if (paragraphFormat.LineSpacingRule.Value == LineSpacingRule.Exactly)
		{
			Rectangle bounds = Bounds;
			double left = bounds.Left;
			bounds = Bounds;
			double top = bounds.Top;
			bounds = Bounds;
			Bounds = new Rectangle(left, top, bounds.Width, paragraphFormat.LineSpacing.Value);
			foreach (TextRegion childFrame in ChildFrames)
			{
				childFrame.CalcHeightAndLineGap();
			}
		}
		else
		{
			// num2 starts at 0 and num3 at 0, so the measured span always includes the line's own
			// origin.
			double num2 = 0.0;
			double num3 = 0.0;
			foreach (TextRegion childFrame2 in ChildFrames)
			{
				double num4 = childFrame2.CalcHeightAndLineGap();
				num = Math.Max(num, num4);
				num2 = Math.Min(num2, childFrame2.Bounds.Top);
				num3 = Math.Max(num3, childFrame2.Bounds.Bottom + num4);
			}
			// Example: one region with top 0, bottom 10 and gap 2 gives a span of 12. With AtLeast
			// 15, num2 becomes -3, the region moves down 3 and the line height becomes 15.
			if (paragraphFormat.LineSpacingRule.Value == LineSpacingRule.AtLeast)
			{
				double num5 = num3 - num2;
				if (num5 < paragraphFormat.LineSpacing.Value)
				{
					num2 -= paragraphFormat.LineSpacing.Value - num5;
				}
			}
			foreach (TextRegion childFrame3 in ChildFrames)
			{
				TextRegion textRegion = childFrame3;
				Rectangle bounds = childFrame3.Bounds;
				double left2 = bounds.Left;
				bounds = childFrame3.Bounds;
				double top2 = bounds.Top - num2;
				bounds = childFrame3.Bounds;
				double width = bounds.Width;
				bounds = childFrame3.Bounds;
				textRegion.Bounds = new Rectangle(left2, top2, width, bounds.Height);
			}
			bounds = Bounds;
			double left3 = bounds.Left;
			bounds = Bounds;
			double top3 = bounds.Top;
			bounds = Bounds;
			Bounds = new Rectangle(left3, top3, bounds.Width, num3 - num2);
		}
		// Lines without visible text take no vertical space, so they don't push later lines down.
		if (!HasVisibleText)
		{
			Rectangle bounds = Bounds;
			double left4 = bounds.Left;
			bounds = Bounds;
			double top4 = bounds.Top;
			bounds = Bounds;
			Bounds = new Rectangle(left4, top4, bounds.Width, 0.0);
			foreach (FrameBase childFrame4 in ChildFrames)
			{
				FrameBase frameBase = childFrame4;
				Rectangle bounds2 = childFrame4.Bounds;
				double left5 = bounds2.Left;
				bounds2 = childFrame4.Bounds;
				double top5 = bounds2.Top;
				bounds2 = childFrame4.Bounds;
				frameBase.Bounds = new Rectangle(left5, top5, bounds2.Width, 0.0);
			}
			num = 0.0;
		}
		return num;
	}

	/// <summary>
	/// Returns true when the line's bottom runs past the height of the nearest TextBlock ancestor,
	/// meaning the line overflows.
	/// </summary>
	private bool CheckVerticalBounds(FormatState state, double interval)
	{
		TextBlock textBlock = (TextBlock)Ancestors(anchestorFirst: false).First((FrameBase a) => a is TextBlock);
		Rectangle relativeBounds = GetRelativeBounds((FramesContainer a) => !(a is InlineFrame { IsFooter: false, IsHeader: false, IsNote: false }));
		if (!HasVisibleText)
		{
			double bottom = relativeBounds.Bottom;
			Rectangle bounds = textBlock.Bounds;
			return bottom > bounds.Height;
		}
		double num = 0.0;
		// When HasFollowFragment is false, outside a table the rendered width and spacing of the
		// border at index 3 are added, and inside a table cell the paragraph's bottom margin is
		// added.
		if (!HasFollowFragment)
		{
			ParagraphFrame paragraphFrame = (ParagraphFrame)Parent;
			num = ((state.TableCell == null) ? (paragraphFrame.Borders[3].RenderedWidth + paragraphFrame.Borders[3].Spacing) : paragraphFrame.Margins.Bottom);
		}
		double num2 = relativeBounds.Bottom + num;
		// Outside table cells, the line gap may extend past the block.
		if (state.TableCell == null)
		{
			num2 -= interval;
		}
		Rectangle bounds2 = textBlock.Bounds;
		return num2 > bounds2.Height;
	}

	/// <summary>
	/// Only NeedRestart and OutOfBounds from a floating frame, or a footnote result, end the scan
	/// early; otherwise the result is DoneAndContinue.
	/// </summary>
	public FormatResult FormatAnchorItems(FormatState state, bool isLastLine)
	{
		if (state.Page == null || (!state.AllowFloatings && !state.AllowNotes))
		{
			return FormatResult.DoneAndContinue;
		}
		foreach (FrameBase childFrame in ChildFrames)
		{
			foreach (InlineFrame childFrame2 in ((TextRegion)childFrame).ChildFrames)
			{
				if (childFrame2 is FloatingFrame && state.AllowFloatings)
				{
					WrappingStyle wrappingStyle = (((ShapeBase)childFrame2.ParentElement).Layout as FloatingLayout).WrappingStyle;
					// On the last line, shapes behind or in front of text are not formatted here.
					if (isLastLine && (wrappingStyle == WrappingStyle.BehindText || wrappingStyle == WrappingStyle.InFrontOfText))
					{
						continue;
					}
					FormatResult formatResult = childFrame2.Format(state);
					if (formatResult != FormatResult.NeedRestart && formatResult != FormatResult.OutOfBounds)
					{
						continue;
					}
					return formatResult;
				}
				if (!childFrame2.IsNote || isLastLine || !state.AllowNotes)
				{
					continue;
				}
				Note note = (Note)childFrame2.ParentElement.Parent;
				// A note is handled only at its first inline frame, so a footnote split over
				// several frames is registered once.
				if (note.NoteType != NoteType.Footnote || (childFrame2.Previous != null && childFrame2.Previous.ParentElement == note))
				{
					continue;
				}
				FootnoteItem footnoteItem = state.Footnotes.FirstOrDefault((FootnoteItem a) => a.NoteEntry.Note == note);
				if (footnoteItem == null)
				{
					FootnoteItem footnoteItem2 = ((state.Footnotes.Count <= 0) ? null : state.Footnotes.Last());
					footnoteItem = new FootnoteItem
					{
						NoteEntry = new NoteEntry
						{
							Note = note,
							ParentPage = state.Page,
							ParentSection = state.Section
						}
					};
					state.Footnotes.Add(footnoteItem);
					// A new footnote asks for a restart so the page can be laid out again with it.
					// If the footnote before it was already rejected, the new one is rejected too
					// without a restart.
					if (footnoteItem2 == null || footnoteItem2.State != AnchorState.Rejected)
					{
						return FormatResult.NeedRestart;
					}
					footnoteItem.State = AnchorState.Rejected;
				}
				// A rejected footnote pushes its line off the page, except in single-paragraph
				// mode.
				if (footnoteItem.State == AnchorState.Rejected && !state.SingleParagraphMode)
				{
					return FormatResult.OutOfBounds;
				}
			}
		}
		return FormatResult.DoneAndContinue;
	}

	/// <summary>
	/// Discards any earlier split and formats the whole line as one TextRegion at the line's full
	/// width. If the text does not fit, FitTextToBounds decides the result.
	/// </summary>
	private FormatResult FormatBounds(FormatState state)
	{
		Clear();
		TextRegion textRegion = new TextRegion(this);
		textRegion.Bounds = new Rectangle(0.0, 0.0, Bounds.Width, 0.0);
		AddChild(textRegion);
		FormatResult result = textRegion.Format(state);
		if (result == FormatResult.OutOfBounds)
		{
			result = textRegion.FitTextToBounds(state);
		}
		return result;
	}

	public override FormatResult Format(FormatState state)
	{
		ParagraphFormatData paragraphFormat = (Parent as ParagraphFrame).ParagraphFormat;
		double num = 0.0;
		// The first line on this page uses the positive part of the special indentation. Later
		// lines use the negated negative part. Example: an indentation of -20 puts the first line
		// at 0 and later lines at 20.
		if (IsMasterFragment || !FragmentsBefore(fromPreviousPage: false).Any((FrameBase a) => a is TextLine))
		{
			num = Math.Max(0.0, paragraphFormat.SpecialIndentation.Value);
			Bounds = new Rectangle(num, Parent.Margins.Top, Math.Max(0.0, Parent.Bounds.Width - num), 0.0);
		}
		else
		{
			double num2 = ((PreviousSibling == null) ? 0.0 : PreviousSibling.Bounds.Bottom);
			double num3 = -Math.Min(0.0, paragraphFormat.SpecialIndentation.Value);
			Bounds = new Rectangle(num3, num2, Math.Max(0.0, Parent.Bounds.Width - num3), 0.0);
		}
		FormatResult formatResult = FormatBounds(state);
		double num4 = FormatLineSpacing();
		if (!state.AllowVerticalOverflow && CheckVerticalBounds(state, num4))
		{
			formatResult = FormatResult.OutOfBounds;
		}
		else if (state.TextWrapping != null && state.AllowTextWrapping && state.TextWrapping.Wrap(this, num4, num) == WrapResult.Updated)
		{
			FormatResult formatResult2;
			while (true)
			{
				formatResult = FormatResult.DoneAndContinue;
				bool flag = false;
				foreach (TextRegion childFrame in ChildFrames)
				{
					formatResult2 = childFrame.Format(state);
					// A region too narrow for text is emptied, and the line keeps trying the other
					// regions.
					if (formatResult2 == FormatResult.OutOfBounds)
					{
						childFrame.Clear();
						continue;
					}
					flag = true;
					if (formatResult2 != FormatResult.DoneAndContinue)
					{
						formatResult = formatResult2;
						break;
					}
				}
				// No region took text, so the line moves down 2 units at a time until wrapping
				// updates again. On a first line it is the parent that moves.
				if (!flag)
				{
					bool stop = false;
					WrapResult wrapResult;
					do
					{
						Rectangle bounds;
						if (PreviousSibling == null)
						{
							bounds = Parent.Bounds;
							Parent.Bounds = new Rectangle(bounds.Left, bounds.Top + 2.0, bounds.Width, bounds.Height);
						}
						else
						{
							Rectangle bounds2 = Bounds;
							double left = bounds2.Left;
							bounds2 = Bounds;
							double top = bounds2.Top + 2.0;
							bounds2 = Bounds;
							double width = bounds2.Width;
							bounds2 = Bounds;
							Bounds = new Rectangle(left, top, width, bounds2.Height);
						}
						if (!state.AllowVerticalOverflow && CheckVerticalBounds(state, num4))
						{
							// Before giving up, the single full-width region is restored, so the
							// line keeps a consistent layout.
							FormatBounds(state);
							FormatLineSpacing();
							formatResult = FormatResult.OutOfBounds;
							stop = true;
							break;
						}
						wrapResult = state.TextWrapping.Wrap(this, num4, num);
						// A WrapResult of Primary means no wrapping applies at this position, so
						// the line goes back to one full-width region.
						if (wrapResult == WrapResult.Primary)
						{
							formatResult = FormatBounds(state);
							FormatLineSpacing();
							stop = true;
							break;
						}
					}
					while (wrapResult != WrapResult.Updated);
					if (stop)
					{
						break;
					}
					// Re-runs the region formatting against the newly wrapped regions.
					continue;
				}
				num4 = FormatLineSpacing();
				if (!state.AllowVerticalOverflow && CheckVerticalBounds(state, num4))
				{
					FormatBounds(state);
					FormatLineSpacing();
					formatResult = FormatResult.OutOfBounds;
					break;
				}
				break;
			}
		}
		// The line widens to the rightmost region edge but never shrinks.
		if (state.AllowHorizontalOverflow)
		{
			foreach (TextRegion childFrame2 in ChildFrames)
			{
				Rectangle bounds3 = Bounds;
				double left2 = bounds3.Left;
				bounds3 = Bounds;
				double top2 = bounds3.Top;
				bounds3 = Bounds;
				double val = bounds3.Width;
				Rectangle bounds = childFrame2.Bounds;
				double width2 = Math.Max(val, bounds.Right);
				bounds = Bounds;
				Bounds = new Rectangle(left2, top2, width2, bounds.Height);
			}
		}
		return formatResult;
	}

	public override void Render(IRenderer renderer, RenderState state, Matrix matrix)
	{
		// Clones the matrix, so the translation does not leak into the caller's matrix.
		matrix = matrix.Clone();
		matrix.Translate(Bounds.Left, Bounds.Top);
		if (state.Options.ShowRevisionLines && !state.IsHeaderOrFooter && !state.IsShape && (state.TableCell == null || state.TableCell.CellFormat.TextDirection == TextDirection.LeftToRight))
		{
			Rectangle rectangle;
			double num;
			double num2;
			Point[] points2;
			if (GetChildFrames(deep: true).Where((FrameBase a) => !(a is FloatingFrame)).Cast<InlineFrame>().Any((InlineFrame a) => !(a is InlineFrame { IsFooter: false, IsHeader: false, IsNote: false })))
			{
				rectangle = GetRelativeBounds((FramesContainer a) => !(a is InlineFrame { IsFooter: false, IsHeader: false, IsNote: false }));
				// The first line's bar starts at the parent's top, and the last line's bar ends at
				// the parent's bottom, so the bars of consecutive lines join.
				num = ((PreviousSibling == null) ? (0.0 - Bounds.Top) : 0.0);
				num2 = ((NextSibling == null) ? (Bounds.Height + (Parent.Bounds.Height - Bounds.Bottom)) : Bounds.Height);
				// The bar sits halfway into the page's left margin, shifted by the relative left
				// of the flagged content.
				double x = state.Page.Margins.Left / 2.0 - rectangle.Left;
				points2 = new Point[2]
				{
					new Point(x, num),
					new Point(x, num2)
				};
				renderer.DrawPolygon(points2, new Pen(Color.Gray)
				{
					Width = 1.0
				}, null, matrix);
			}
		}
		base.Render(renderer, state, matrix);
	}

	/// <summary>
	/// Links this line to the next line's fragment. It then chains the last child to the next
	/// line's first child, and the last TextRegion's last child to the next line's first
	/// TextRegion's first child. The cast requires nextFrame to be a TextLine.
	/// </summary>
	public override void BindWithNext(FrameBase nextFrame)
	{
		base.BindWithNext(nextFrame);
		TextLine textLine = (TextLine)nextFrame;
		LastChild.BindWithNext(textLine.FirstChild);
		TextRegion textRegion = ChildFrames.Last((FrameBase a) => a is TextRegion) as TextRegion;
		TextRegion textRegion2 = textLine.ChildFrames.First((FrameBase a) => a is TextRegion) as TextRegion;
		textRegion.LastChild.BindWithNext(textRegion2.FirstChild);
	}
}
