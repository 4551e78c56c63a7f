/*
 * Lays out the footnotes whose anchors the page text has queued in state.Footnotes, at the bottom
 * of the page's text area. Format places the queued items up to the last one not rejected, using a
 * binary search on column height bounded by estimates stored on the queue items. It writes its
 * result back to that item: an estimate when the note fit, or Rejected when it did not.
 * RemoveEmptyNotes trims note frames left without lines, and HasFollowFragment tells whether
 * footnotes carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class Footnotes : NotesContainer
	{
		private List<NoteEntry> _notes;

		public List<NoteEntry> Notes
		{
			get
			{
				return _notes;
			}
		}

		public override bool HasFollowFragment
		{
			get
			{
				// The check uses the note list of the page that owns the last placed note, which
				// may be a page other than this one.
				NoteText lastNote = (LastChild as NotesColumn).FindLastLower() as NoteText;
				if (lastNote != null)
				{
					if (lastNote.HasFollowFragment)
					{
						return true;
					}
					List<NoteEntry> notes = lastNote.NoteEntry.ParentPage.Footnotes.Notes;
					return notes.FindIndex((NoteEntry n) => n.Note == lastNote.NoteEntry.Note) + 1 < notes.Count;
				}
				return _notes.Count > 0;
			}
		}

		public void RemoveEmptyNotes()
		{
			NoteText lastNote;
			// Drops trailing note frames that have no lines, repeating until the last note has
			// content or no notes are left.
			while (true)
			{
				lastNote = GetNotes(false).LastOrDefault();
				if (lastNote == null || lastNote.HasChildren)
				{
					break;
				}
				lastNote.TruncateBeforeSelf();
			}
		}

		public override FormatResult Format(FormatState state)
		{
			Clear();
			_separator.Clear();
			Page page = (Page)Parent;
			Section section = null;
			List<FootnoteItem> footnotesQueue = state.Footnotes;
			Bounds = new Rectangle(page.TextBounds.Left, page.TextBounds.Bottom, page.TextBounds.Width, 0.0);
			_separator.Bounds = new Rectangle(0.0, 0.0, Bounds.Width, 0.0);
			// An empty queue, or one whose first item is rejected, gives a single empty column at
			// zero height.
			if (footnotesQueue.Count > 0 && footnotesQueue[0].State != AnchorState.Rejected)
			{
				section = footnotesQueue[0].NoteEntry.ParentSection;
			}
			else
			{
				AddChild(new NotesColumn(this));
				return FormatResult.Done;
			}
			// The continuation separator is used when the first queued note's anchor page is not
			// this page.
			FormatSeparator(state, (footnotesQueue[0].NoteEntry.ParentPage != Parent) ? state.Document.Settings.FootnoteContinuationSeparator : state.Document.Settings.FootnoteSeparator);
			CreateColumns(section, section.FootnoteSettings);
			// Item 0 is not rejected at this point, so num is at least 0.
			int num = footnotesQueue.FindLastIndex((FootnoteItem f) => f.State != AnchorState.Rejected);
			FootnoteItem lastNotRejectedNote = footnotesQueue[num];
			double num2;
			double num3;
			double height;
			// A known estimate pins the low bound, the high bound and the trial to one value, so
			// the search ends after one pass. Otherwise the range runs from the previous item's
			// estimate (or 0), stored as MinHeight, up to the text height less the separator. E.g.
			// previous 120, text 600 and separator 12 give a range of 120..588 and a first try of
			// 354, or 588 with a single column.
			if (lastNotRejectedNote.EstimatedHeight.HasValue)
			{
				height = lastNotRejectedNote.EstimatedHeight.Value;
				num3 = (num2 = height);
			}
			else
			{
				num2 = ((num > 0) ? (footnotesQueue[num - 1].EstimatedHeight ?? 0.0) : 0.0);
				lastNotRejectedNote.MinHeight = num2;
				num3 = page.TextBounds.Height - _separator.Bounds.Height;
				height = ((FirstChild == LastChild) ? num3 : ((num2 + num3) / 2.0));
			}
			FormatState formatState = state.Clone();
			formatState.TextWrapping = null;
			formatState.AllowFloatings = false;
			formatState.AllowNotes = false;
			formatState.AllowPageAndColumnBreak = false;
			formatState.SingleParagraphMode = false;
			formatState.CurrentCollection = null;
			formatState.CurrentElement = null;
			bool flag = false;
			bool heightFixed = false;
			while (true)
			{
				foreach (NotesColumn childFrame in ChildFrames)
				{
					childFrame.Clear();
					childFrame.Bounds = new Rectangle(childFrame.Bounds.Left, _separator.Bounds.Height, childFrame.Bounds.Width, height);
				}
				// Single-paragraph mode is offered only when the last note to place is the first
				// queued item.
				formatState.AllowSingleParagraphMode = (state.AllowSingleParagraphMode && num == 0);
				flag = false;
				int i = 0;
				NotesColumn notesColumn = (NotesColumn)ChildFrames.First();
				// Items 0..num are placed in order, moving to the next column when a note does not
				// fit or is split.
				while (i < footnotesQueue.Count && i <= num)
				{
					NoteEntry entry3 = footnotesQueue[i].NoteEntry;
					NoteText noteText = new NoteText(notesColumn, entry3);
					notesColumn.AddChild(noteText);
					formatState.CurrentCollection = entry3.Note.Blocks;
					noteText.Format(formatState);
					if (!noteText.HasChildren && entry3.Note.Blocks.Count > 0)
					{
						noteText.TruncateBeforeSelf();
						if (notesColumn.NextSibling == null)
						{
							break;
						}
						notesColumn = (NotesColumn)notesColumn.NextSibling;
						continue;
					}
					flag = true;
					if (formatState.SingleParagraphMode)
					{
						break;
					}
					formatState.AllowSingleParagraphMode = false;
					if (noteText.HasFollowFragment)
					{
						if (notesColumn.NextSibling == null)
						{
							break;
						}
						notesColumn = (NotesColumn)notesColumn.NextSibling;
					}
					else
					{
						i++;
					}
				}
				// Retry once in single-paragraph mode when nothing fit.
				if (!flag && state.AllowSingleParagraphMode && !formatState.SingleParagraphMode)
				{
					formatState.SingleParagraphMode = true;
					continue;
				}
				if (FirstChild == LastChild || formatState.SingleParagraphMode)
				{
					break;
				}
				if (num2 == num3)
				{
					heightFixed = true;
					break;
				}
				// Everything fit only if the last placed frame belongs to the target note and is
				// complete. Otherwise the trial grows toward num3; when it did fit, it shrinks
				// toward num2. The same 2-unit stop rule applies.
				NoteText noteText2 = GetNotes(false).LastOrDefault();
				if (noteText2 == null || noteText2.NoteEntry.Note != lastNotRejectedNote.NoteEntry.Note || noteText2.HasFollowFragment)
				{
					if (num3 - height <= 2.0)
					{
						height = num3;
						num2 = num3;
					}
					else
					{
						num2 = height;
						height = (height + num3) / 2.0;
					}
				}
				else
				{
					if (height - num2 <= 2.0)
					{
						heightFixed = true;
						break;
					}
					num3 = height;
					height = (height + num2) / 2.0;
				}
			}
			if (!heightFixed)
			{
				// Trim to the tallest column content, at least num2 and at most num3.
				height = num2;
				foreach (NotesColumn item in from c in ChildFrames
					where (c as NotesColumn).HasChildren
					select c)
				{
					height = Math.Max(height, item.LastChild.Bounds.Bottom);
				}
				height = Math.Min(num3, height);
				foreach (NotesColumn childFrame2 in ChildFrames)
				{
					childFrame2.Bounds = new Rectangle(childFrame2.Bounds.Left, childFrame2.Bounds.Top, childFrame2.Bounds.Width, height);
				}
			}
			if (flag)
			{
				// The block is anchored to the text bottom and grows upward; e.g. height 80 plus
				// separator 10 puts its top 90 above TextBounds.Bottom.
				double num4 = height + _separator.Bounds.Height;
				Bounds = new Rectangle(Bounds.Left, page.TextBounds.Bottom - num4, Bounds.Width, num4);
			}
			else
			{
				Bounds = new Rectangle(page.TextBounds.Left, page.TextBounds.Bottom, page.TextBounds.Width, 0.0);
				_separator.Clear();
				_separator.Bounds = new Rectangle(0.0, 0.0, Bounds.Width, 0.0);
			}
			// On the item's first measurement, if any of its text was placed, the height becomes
			// its estimate and MaxHeight. If none was placed, the item is rejected, and
			// DoneAndContinue is returned when the previous item also lacks an estimate.
			if (!lastNotRejectedNote.EstimatedHeight.HasValue)
			{
				if (GetNotes(false).Any((NoteText n) => n.NoteEntry.Note == lastNotRejectedNote.NoteEntry.Note))
				{
					lastNotRejectedNote.EstimatedHeight = height;
					lastNotRejectedNote.MaxHeight = height;
				}
				else
				{
					lastNotRejectedNote.State = AnchorState.Rejected;
					if (num > 0 && !footnotesQueue[num - 1].EstimatedHeight.HasValue)
					{
						return FormatResult.DoneAndContinue;
					}
				}
			}
			return FormatResult.Done;
		}

		public Footnotes(FramesContainer parent)
			: base(parent)
		{
			_notes = new List<NoteEntry>();
		}
	}
}
