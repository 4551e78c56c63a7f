/*
 * Lays out endnotes at the bottom of a section's content on a page, below what the parent frame
 * already holds. The constructor picks which note entries belong to this container. Format resumes
 * after the note found by FindLastLower, draws a separator, and binary-searches a column height so
 * that the remaining notes are spread over the columns. It then trims the container to what was
 * placed. HasFollowFragment reports whether notes are still left to place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class Endnotes : NotesContainer
	{
		private List<NoteEntry> _notes;

		/// <summary>
		/// True when the last placed note continues in another fragment or is not the last entry in
		/// _notes; with no note placed it is true whenever the list has entries.
		/// </summary>
		public override bool HasFollowFragment
		{
			get
			{
				NoteText lastNote = (LastChild as NotesColumn).FindLastLower() as NoteText;
				if (lastNote != null)
				{
					return lastNote.HasFollowFragment || _notes.FindIndex((NoteEntry n) => n.Note == lastNote.NoteEntry.Note) + 1 < _notes.Count;
				}
				return _notes.Count > 0;
			}
		}

		public override FormatResult Format(FormatState state)
		{
			Clear();
			_separator.Clear();
			Page page = (Page)Parent.Parent;
			Section section = (Section)Parent.ParentElement;
			Bounds = new Rectangle(0.0, Parent.Bounds.Height, Parent.Bounds.Width, 0.0);
			_separator.Bounds = new Rectangle(0.0, 0.0, Bounds.Width, 0.0);
			CreateColumns(section, section.EndnoteSettings);
			// With nothing left to place, the container stays at zero height and the separator
			// stays empty.
			if (!HasFollowFragment)
			{
				return FormatResult.Done;
			}
			// Resume point: a split note restarts at its own index so its remainder is laid out,
			// while a finished note moves the start on to the next entry.
			NoteText lastNote = ((NotesColumn)FirstChild).FindLastLower() as NoteText;
			int startIndex = 0;
			if (lastNote != null)
			{
				startIndex = _notes.FindIndex((NoteEntry n) => n.Note == lastNote.NoteEntry.Note);
				if (!lastNote.HasFollowFragment)
				{
					startIndex++;
				}
			}
			// The continuation separator is chosen whenever a note was found before this one, so
			// it marks notes that carry on from earlier placement.
			FormatSeparator(state, (lastNote != null) ? state.Document.Settings.EndnoteContinuationSeparator : state.Document.Settings.EndnoteSeparator);
			// Space between the parent's bottom and the page's text bottom, after footnotes and
			// separator; e.g. text bottom 700, footnotes 50, parent bottom 600 and separator 10
			// leave 40.
			double height = page.TextBounds.Bottom - page.Footnotes.Bounds.Height - Parent.Bounds.Bottom - _separator.Bounds.Height;
			if (height <= 0.0)
			{
				_separator.Clear();
				_separator.Bounds = new Rectangle(0.0, 0.0, Bounds.Width, 0.0);
				return FormatResult.Done;
			}
			// Binary search over column height: lowHeight is the largest height known to leave notes
			// over, highHeight the smallest known to fit them all.
			double lowHeight = 0.0;
			double highHeight = height;
			// Notes are formatted on a copy of the state with wrapping, floats, nested notes and
			// breaks turned off.
			FormatState formatState = state.Clone();
			formatState.TextWrapping = null;
			formatState.AllowFloatings = false;
			formatState.AllowNotes = false;
			formatState.AllowPageAndColumnBreak = false;
			formatState.SingleParagraphMode = false;
			formatState.CurrentCollection = null;
			formatState.CurrentElement = null;
			bool placedAny = false;
			bool heightFixed = false;
			while (true)
			{
				// Each pass resets every column to the trial height before laying the notes out
				// again.
				foreach (NotesColumn childFrame in ChildFrames)
				{
					childFrame.Clear();
					childFrame.Bounds = new Rectangle(childFrame.Bounds.Left, _separator.Bounds.Height, childFrame.Bounds.Width, height);
				}
				formatState.AllowSingleParagraphMode = state.AllowSingleParagraphMode;
				placedAny = false;
				int i = startIndex;
				NotesColumn notesColumn = (NotesColumn)ChildFrames.First();
				// A note with no lines despite having blocks did not fit: it is removed and the
				// next column is tried. A split note also moves on to the next column, and only a
				// finished note advances i. The loop stops when the last column is full.
				while (i < _notes.Count)
				{
					NoteEntry entry = _notes[i];
					NoteText noteText = new NoteText(notesColumn, entry);
					notesColumn.AddChild(noteText);
					formatState.CurrentCollection = entry.Note.Blocks;
					noteText.Format(formatState);
					if (!noteText.HasChildren && entry.Note.Blocks.Count > 0)
					{
						noteText.TruncateBeforeSelf();
						if (notesColumn.NextSibling == null)
						{
							break;
						}
						notesColumn = (NotesColumn)notesColumn.NextSibling;
						continue;
					}
					placedAny = true;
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
				// When nothing fit at all, the pass is retried in single-paragraph mode.
				if (!placedAny && state.AllowSingleParagraphMode)
				{
					formatState.SingleParagraphMode = true;
					continue;
				}
				// With a single column, or in single-paragraph mode, the current pass is kept and
				// only trimmed below.
				if (FirstChild == LastChild || formatState.SingleParagraphMode)
				{
					break;
				}
				if (lowHeight == highHeight)
				{
					heightFixed = true;
					break;
				}
				// Notes left over mean the height is too small: lowHeight rises and the trial
				// moves halfway up, or jumps to highHeight when within 2, so the next pass ends at
				// lowHeight == highHeight. Otherwise everything fit: highHeight drops and the
				// trial moves halfway down, stopping when within 2 of lowHeight. E.g. 100 fits,
				// then 50 does not, so 75 is tried next.
				if (HasFollowFragment)
				{
					if (highHeight - height <= 2.0)
					{
						height = highHeight;
						lowHeight = highHeight;
					}
					else
					{
						lowHeight = height;
						height = (height + highHeight) / 2.0;
					}
				}
				else
				{
					if (height - lowHeight <= 2.0)
					{
						heightFixed = true;
						break;
					}
					highHeight = height;
					height = (height + lowHeight) / 2.0;
				}
			}
			// The column height is cut to the lowest note bottom, clamped to highHeight.
			if (!heightFixed)
			{
				// Starting from lowHeight keeps the result at least that high, and every column
				// then gets the same height.
				height = lowHeight;
				foreach (NotesColumn item in from c in ChildFrames
					where (c as NotesColumn).HasChildren
					select c)
				{
					height = Math.Max(height, item.LastChild.Bounds.Bottom);
				}
				height = Math.Min(highHeight, height);
				foreach (NotesColumn column in ChildFrames)
				{
					column.Bounds = new Rectangle(column.Bounds.Left, column.Bounds.Top, column.Bounds.Width, height);
				}
			}
			// When nothing was placed, the container and its separator collapse to zero height.
			if (placedAny)
			{
				Bounds = new Rectangle(0.0, Parent.Bounds.Height, Parent.Bounds.Width, height + _separator.Bounds.Height);
			}
			else
			{
				Bounds = new Rectangle(0.0, Parent.Bounds.Height, Parent.Bounds.Width, 0.0);
				_separator.Clear();
				_separator.Bounds = new Rectangle(0.0, 0.0, Bounds.Width, 0.0);
			}
			return FormatResult.Done;
		}

		public Endnotes(FramesContainer parent, List<NoteEntry> endnotes)
			: base(parent)
		{
			// In the document's last section this takes the section's own endnotes plus every
			// end-of-document endnote from any section; other sections take only their own
			// end-of-section notes.
			if (ParentElement.NextSibling == null)
			{
				_notes = endnotes.Where((NoteEntry e) => e.ParentSection == ParentElement || e.ParentSection.EndnoteSettings.NoteLocation == NoteLocation.EndOfDocument).ToList();
			}
			else
			{
				_notes = endnotes.Where((NoteEntry e) => e.ParentSection == ParentElement && e.ParentSection.EndnoteSettings.NoteLocation == NoteLocation.EndOfSection).ToList();
			}
		}

		public Endnotes(FramesContainer parent, Endnotes endnotes)
			: base(parent)
		{
			// Shares the same list object instead of filtering again, so both containers index the
			// same entries.
			_notes = endnotes._notes;
		}
	}
}
