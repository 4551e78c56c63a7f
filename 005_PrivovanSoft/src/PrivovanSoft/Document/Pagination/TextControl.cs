/*
 * Lays out pagination frames. FrameBase links frames into one doubly linked flow chain that
 * crosses parents, so the pieces of an element split over columns or pages can be walked as
 * fragments. FramesContainer keeps first and last child pointers into that chain and uses them to
 * add, clear and enumerate children. Footnotes fits pending footnotes at the bottom of the page's
 * text area by binary-searching a column height, laying notes out on each pass with a cut-down
 * clone of the FormatState. FormFieldFrame sizes an inline form field from its data and checks it
 * against its parent's width.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document.Pagination
{
  /// <summary>
  /// Placed on a Page. Its children are NotesColumn frames, and those columns hold one NoteText
  /// frame per footnote fragment.
  /// </summary>
  internal sealed class Footnotes : NotesContainer
  {
    /// <summary>
    /// Notes returns this list itself, so callers change it directly. When no note text has been
    /// laid out, HasFollowFragment reports whether the list is non-empty.
    /// </summary>
    private List<NoteEntry> _entries;

    public Footnotes(FramesContainer parent) : base(parent)
    {
      this._entries = new List<NoteEntry>();
    }

    public List<NoteEntry> Notes
    {
      get
      {
        return this._entries;
      }
    }

    public override bool HasFollowFragment
    {
      get
      {
        // FindLastLower gives the last column's own last child. When that column is empty, it
        // gives the last child of an earlier container fragment of the same element. Anything that
        // is not a NoteText becomes null here.
        NoteText lastFrag = (this.LastChild as NotesColumn).FindLastLower() as NoteText;
        if (lastFrag != null)
        {
          if (lastFrag.HasFollowFragment)
            return true;
          // A note that finished here still has a continuation if its entry is not the last in its
          // page's footnote list. For example, finishing entry 1 of 3 gives 1 + 1 < 3, which is
          // true.
          List<NoteEntry> notes = lastFrag.NoteEntry.ParentPage.Footnotes.Notes;
          return notes.FindIndex(item => object.Equals(item.Note, lastFrag.NoteEntry.Note)) + 1 < notes.Count;
        }
        else
          return this._entries.Count > 0;
      }
    }

    /// <summary>
    /// Repeatedly drops the trailing note frame while it is empty. TruncateBeforeSelf also detaches
    /// any later frames in the same column. The loop stops at the first note with content or when
    /// no notes remain.
    /// </summary>
    public void RemoveEmptyNotes()
    {
      while (true)
      {
        NoteText noteText = this.GetNotes(false).LastOrDefault<NoteText>();
        if (noteText != null && !noteText.HasChildren)
          noteText.TruncateBeforeSelf();
        else
          break;
      }
    }

    public override FormatResult Format(FormatState state)
    {
      // Resets the container, its separator and its bounds, so a repeated Format call starts from
      // a zero-height strip along the bottom edge of the page's text bounds.
      Clear();
      _separator.Clear();
      List<FootnoteItem> footnotes = state.Footnotes;
      Page page = (Page) Parent;
      Drawing.Rectangle textBounds = page.TextBounds;
      Bounds = new Drawing.Rectangle(textBounds.Left, textBounds.Bottom, textBounds.Width, 0.0);
      _separator.Bounds = new Drawing.Rectangle(0.0, 0.0, Bounds.Width, 0.0);
      Section parentSection;
      // Only the first footnote is checked. If the list is empty or that footnote is rejected, one
      // empty column is added so the container still has a child, and layout ends.
      if (footnotes.Count > 0 && footnotes[0].State != AnchorState.Rejected)
      {
        parentSection = footnotes[0].NoteEntry.ParentSection;
      }
      else
      {
        AddChild(new NotesColumn(this));
        return FormatResult.Done;
      }
      // The continuation separator is used when the first footnote belongs to a different page,
      // meaning it is the remainder of a note started earlier.
      FormatSeparator(state, footnotes[0].NoteEntry.ParentPage != Parent ? state.Document.Settings.FootnoteContinuationSeparator : state.Document.Settings.FootnoteSeparator);
      CreateColumns(parentSection, parentSection.FootnoteSettings);
      // The last footnote that is not rejected is the one being fitted; all notes up to and
      // including it are laid out each pass. The first entry is not rejected here, so one is found.
      int estimatedIndex = footnotes.FindLastIndex(item => item.State != AnchorState.Rejected);
      FootnoteItem estimatedNote = footnotes[estimatedIndex];
      double height;
      double minHeight;
      double maxHeight;
      // A note measured on an earlier pass is laid out at exactly that height, with no search.
      // Otherwise the search runs between the previous note's recorded height (0 for the first
      // note) and the full text height minus the separator. With several columns it starts at the
      // midpoint, so min 100 and max 400 start at 250. With one column it starts at the maximum.
      if (estimatedNote.EstimatedHeight.HasValue)
      {
        height = estimatedNote.EstimatedHeight.Value;
        minHeight = maxHeight = height;
      }
      else
      {
        minHeight = estimatedIndex > 0 ? footnotes[estimatedIndex - 1].EstimatedHeight.GetValueOrDefault() : 0.0;
        estimatedNote.MinHeight = minHeight;
        maxHeight = page.TextBounds.Height - _separator.Bounds.Height;
        if (FirstChild != LastChild)
          height = (minHeight + maxHeight) / 2.0;
        else
          height = maxHeight;
      }
      // The clone is shallow, so shared lists such as Footnotes stay those of state. While note
      // text is formatted, text wrapping and the current element are cleared, and floatings,
      // nested notes and page or column breaks are disallowed.
      FormatState noteState = state.Clone();
      noteState.TextWrapping = null;
      noteState.AllowFloatings = false;
      noteState.AllowNotes = false;
      noteState.AllowPageAndColumnBreak = false;
      noteState.SingleParagraphMode = false;
      noteState.CurrentCollection = null;
      noteState.CurrentElement = null;
      bool hasNotes = false;
      bool fitToContent = true;
      while (true)
      {
        // Each pass rebuilds every column from scratch at the trial height, placed below the
        // separator.
        foreach (NotesColumn notesColumn in this.ChildFrames)
        {
          notesColumn.Clear();
          notesColumn.Bounds = new Drawing.Rectangle(notesColumn.Bounds.Left, _separator.Bounds.Height, notesColumn.Bounds.Width, height);
        }
        // Single-paragraph placement is only permitted when the note being fitted is the first
        // one, and it is turned off after the first note that places content.
        noteState.AllowSingleParagraphMode = state.AllowSingleParagraphMode && estimatedIndex == 0;
        hasNotes = false;
        int index = 0;
        NotesColumn column = (NotesColumn) this.ChildFrames.First<FrameBase>();
        // Notes are fed in order up to the one being fitted. The index advances only once a note
        // is complete, so a split note continues in the next column. Running out of columns ends
        // the pass.
        while (index < footnotes.Count && index <= estimatedIndex)
        {
          NoteEntry noteEntry = footnotes[index].NoteEntry;
          NoteText child = new NoteText(column, noteEntry);
          column.AddChild(child);
          noteState.CurrentCollection = noteEntry.Note.Blocks;
          child.Format(noteState);
          // A frame that received nothing, although its note has blocks, is removed, and the same
          // note is retried in the next column.
          if (!child.HasChildren && noteEntry.Note.Blocks.Count > 0)
          {
            child.TruncateBeforeSelf();
            if (column.NextSibling != null)
              column = (NotesColumn) column.NextSibling;
            else
              break;
          }
          else
          {
            hasNotes = true;
            // In single-paragraph mode, one placed fragment is enough for the pass.
            if (noteState.SingleParagraphMode)
              break;
            noteState.AllowSingleParagraphMode = false;
            if (child.HasFollowFragment)
            {
              if (column.NextSibling != null)
                column = (NotesColumn) column.NextSibling;
              else
                break;
            }
            else
              ++index;
          }
        }
        // When nothing fit at all, the next pass retries allowing a single paragraph to be placed,
        // rather than giving up; if that pass placed nothing either, the search ends.
        if (!hasNotes && state.AllowSingleParagraphMode && !noteState.SingleParagraphMode)
        {
          noteState.SingleParagraphMode = true;
        }
        else
        {
          // With a single column no search is needed: the pass at full height is kept, and
          // fitToContent shrinks it afterwards. A single-paragraph pass is likewise final.
          if (this.FirstChild == this.LastChild || noteState.SingleParagraphMode)
            break;
          // A fixed estimated height, or a search that has collapsed onto the maximum, ends here
          // without shrinking to content.
          if (minHeight == maxHeight)
          {
            fitToContent = false;
            break;
          }
          NoteText noteText = this.GetNotes(false).LastOrDefault<NoteText>();
          // The note being fitted did not finish at this height if the last frame is missing,
          // belongs to another note, or continues, so the lower bound rises. For example, min 100,
          // max 400 and height 250 give min 250 and height 325. Within 2 units of the maximum, the
          // height jumps to it, and the next pass stops at the minHeight == maxHeight check.
          if (noteText == null || (object) noteText.NoteEntry.Note != (object) estimatedNote.NoteEntry.Note || noteText.HasFollowFragment)
          {
            if (maxHeight - height <= 2.0)
            {
              height = maxHeight;
              minHeight = maxHeight;
            }
            else
            {
              minHeight = height;
              height = (height + maxHeight) / 2.0;
            }
          }
          else
          {
            // The note fitted, so the upper bound drops to this height and the search halves
            // downward: min 100 and height 250 give max 250 and height 175. Once the gap to the
            // minimum is 2 units or less, the current fitting layout is kept as is.
            if (height - minHeight <= 2.0)
            {
              fitToContent = false;
              break;
            }
            maxHeight = height;
            height = (height + minHeight) / 2.0;
          }
        }
      }
      // Shrinks every column to the lowest content bottom, but not below minHeight and not above
      // maxHeight. For example, one column with max 400, min 0 and a last note ending at 180 gives
      // 180.
      if (fitToContent)
      {
        height = minHeight;
        foreach (NotesColumn notesColumn in this.ChildFrames.Where<FrameBase>(item => ((FramesContainer) item).FirstChild != null))
          height = Math.Max(height, notesColumn.LastChild.Bounds.Bottom);
        height = Math.Min(maxHeight, height);
        foreach (NotesColumn notesColumn in this.ChildFrames)
          notesColumn.Bounds = new Drawing.Rectangle(notesColumn.Bounds.Left, notesColumn.Bounds.Top, notesColumn.Bounds.Width, height);
      }
      // The container grows upward from the bottom of the text bounds by the column height plus
      // the separator height. For example, height 180 and separator 12 give a 192-high strip whose
      // top is the bottom minus 192. If nothing was placed, the empty zero-height strip is
      // restored.
      if (hasNotes)
      {
        double totalHeight = height + _separator.Bounds.Height;
        Bounds = new Drawing.Rectangle(Bounds.Left, page.TextBounds.Bottom - totalHeight, Bounds.Width, totalHeight);
      }
      else
      {
        textBounds = page.TextBounds;
        Bounds = new Drawing.Rectangle(textBounds.Left, textBounds.Bottom, textBounds.Width, 0.0);
        _separator.Clear();
        _separator.Bounds = new Drawing.Rectangle(0.0, 0.0, Bounds.Width, 0.0);
      }
      // The first measurement of the fitted note is stored so that later passes use it directly.
      // If no note frame got content, the note is rejected. If the previous note also lacks a
      // recorded height, DoneAndContinue is returned instead of Done.
      if (!estimatedNote.EstimatedHeight.HasValue)
      {
        if (this.GetNotes(false).Any<NoteText>(item => item.FirstChild != null))
        {
          estimatedNote.EstimatedHeight = new double?(height);
          estimatedNote.MaxHeight = height;
        }
        else
        {
          estimatedNote.State = AnchorState.Rejected;
          if (estimatedIndex > 0 && !footnotes[estimatedIndex - 1].EstimatedHeight.HasValue)
            return FormatResult.DoneAndContinue;
        }
      }
      return FormatResult.Done;
    }
  }
}

namespace PrivovanSoft.Document.Pagination
{
  /// <summary>
  /// Inline frame for a form field. Its size depends on whether the field data is drop-down data,
  /// text data, or another kind.
  /// </summary>
  internal sealed class FormFieldFrame : InlineFrame
  {
    private FormFieldData _fieldData;

    public FormFieldFrame(FramesContainer parent, FormFieldData fieldData, FormatState state) : base(parent, fieldData.Field.CharacterFormat, InlineFlags.None, state)
    {
      this._fieldData = fieldData;
    }

    public override Element ParentElement
    {
      get
      {
        return this._fieldData.Field;
      }
    }

    public override FormatResult Format(FormatState state)
    {
      // The nearest earlier sibling in this parent that is an inline frame decides where this
      // field starts.
      FrameBase frameBase = this.SiblingsBefore(false).FirstOrDefault<FrameBase>(item => item is InlineFrame);
      double left = 0.0;
      if (frameBase != null)
      {
        left = frameBase.Bounds.Right;
        SingleBorder? border1 = this.CharacterFormat.Border;
        SingleBorder? border2 = (frameBase as InlineFrame).CharacterFormat.Border;
        // When this frame's border is not equal to the previous inline frame's border, the
        // rendered widths of both borders are added as a gap. Equal borders leave the field flush
        // with the previous frame's right edge.
        if (!(border1.HasValue == border2.HasValue & (!border1.HasValue || border1.GetValueOrDefault() == border2.GetValueOrDefault())))
          left = left + ((frameBase as InlineFrame).CharacterFormat.Border.Value.RenderedWidth + this.CharacterFormat.Border.Value.RenderedWidth);
      }
      else
      {
        // As the first inline frame in its parent, it is offset by its own border width.
        left = this.CharacterFormat.Border.Value.RenderedWidth;
      }
      FormDropDownData formDropDownData = this._fieldData as FormDropDownData;
      if (formDropDownData != null)
      {
        // Width is the widest item text plus 20 units plus character spacing, and height is one
        // line. For example, items measuring 30 and 45 give 65 before spacing. Max throws on an
        // empty item list.
        double width = formDropDownData.Items.Max<string>(new Func<string, double>(this.CalcItemWidth)) + 20.0;
        this.Bounds = new Drawing.Rectangle(left, Metrics.Ascender, width + this.CharacterFormat.Spacing.Value, Metrics.Linespacing);
      }
      else if (this._fieldData is FormTextData textData)
      {
        // Text fields are measured from the default value when there is one, otherwise from the
        // field's result inlines. Multi-line fields get one extra unit of width and NumberOfLines
        // line heights, so 3 lines at 14 give 42.
        this.Bounds = !string.IsNullOrEmpty(textData.DefaultValue) ? new Drawing.Rectangle(left, Metrics.Ascender, InlineFrame.CalcPrefferedTextWidth(textData.DefaultValue, this.CharacterFormat) + this.CharacterFormat.Spacing.Value + (textData.NumberOfLines <= 1 ? 0 : 1), Metrics.Linespacing * textData.NumberOfLines) : new Drawing.Rectangle(left, Metrics.Ascender, InlineFrame.CalcPrefferedWidth(textData.Field.ResultInlines, this.CharacterFormat) + this.CharacterFormat.Spacing.Value + (textData.NumberOfLines <= 1 ? 0 : 1), Metrics.Linespacing * textData.NumberOfLines);
      }
      else
        this.Bounds = new Drawing.Rectangle(left, Metrics.Ascender, Metrics.Ascender + this.CharacterFormat.Spacing.Value, Metrics.Ascender);
      // When horizontal overflow is allowed, the field is accepted without a width check.
      if (state.AllowHorizontalOverflow)
        return FormatResult.DoneAndContinue;
      // The field fits while its right edge plus its border exceeds the parent width by less than
      // 0.05. For example, parent 100, right 99.98 and border 0.04 give 0.02. Otherwise
      // OutOfBounds is returned.
      if (this.Bounds.Right + this.CharacterFormat.Border.Value.RenderedWidth - this.Parent.Bounds.Width < 0.05)
        return FormatResult.DoneAndContinue;
      return FormatResult.OutOfBounds;
    }

    public override void Render(IRenderer renderer, RenderState state, Drawing.Matrix matrix)
    {
      // The element's output is bracketed by BeginElement and EndElement, and the region is passed
      // at the end.
      renderer.BeginElement(this.ParentElement);
      float baseline = (float)((TextRegion) this.Parent).Baseline;
      // The top is taken from the parent text region's baseline, minus the character position
      // offset and this frame's Top (set to the ascender in Format). The width leaves out the
      // spacing added during Format.
      Drawing.Rectangle region = new Drawing.Rectangle(this.Bounds.Left, baseline - this.CharacterFormat.Position.Value - this.Bounds.Top, this.Bounds.Width - this.CharacterFormat.Spacing.Value, this.Bounds.Height);
      renderer.EndElement(region, matrix);
    }

    /// <summary>
    /// Method group passed to Max over the drop-down items.
    /// </summary>
    private double CalcItemWidth(string item)
    {
      return InlineFrame.CalcPrefferedTextWidth(item, this.CharacterFormat);
    }
  }
}

namespace PrivovanSoft.Document.Pagination
{
  /// <summary>
  /// Mutable fields that Format implementations read and change. The four Allow flags start true,
  /// and every other field starts at its default.
  /// </summary>
  internal sealed class FormatState
  {
    public bool AllowPageAndColumnBreak = true;
    public bool AllowFloatings = true;
    public bool AllowNotes = true;
    public bool AllowTextWrapping = true;

    public PaginatorOptions Options;

    public DocumentCore Document;

    public Section Section;

    public Page Page;

    public TableCellFrame TableCell;

    public TextWrapping TextWrapping;

    public AutoUpdateFields AutoUpdateFields;

    public List<FootnoteItem> Footnotes;

    public List<NoteEntry> Endnotes;

    public bool AllowHorizontalOverflow;

    public bool AllowVerticalOverflow;

    public bool AllowSingleParagraphMode;

    public bool SingleParagraphMode;

    public bool AutoFittingMode;

    public AutoUpdateFieldsMode AutoUpdateFieldsMode;

    public ElementCollection CurrentCollection;

    public Element CurrentElement;

    public int CurrentChar;

    public InlineFlags InlineFlags;

    /// <summary>
    /// MemberwiseClone copies field values only. Reference fields such as Footnotes, Endnotes and
    /// Page point at the same objects in both copies, while bool changes made in the clone do not
    /// reach the original.
    /// </summary>
    public FormatState Clone()
    {
      return (FormatState) this.MemberwiseClone();
    }
  }
}

namespace PrivovanSoft.Document.Pagination
{
  /// <summary>
  /// Base of every layout frame. _previous and _next link frames into one flow chain that can cross
  /// parent boundaries. The Sibling accessors stop where the parent changes, and the Fragment
  /// accessors stop where ParentElement changes.
  /// </summary>
  internal abstract class FrameBase
  {
    private Drawing.Rectangle _bounds;
    private FramesContainer _parent;
    private FrameBase _previous;
    private FrameBase _next;

    /// <summary>
    /// Frames that share this element are fragments of it.
    /// </summary>
    public abstract Element ParentElement { get; }

    protected FrameBase(FramesContainer parent)
    {
      this._parent = parent;
    }

    public Drawing.Rectangle Bounds
    {
      get
      {
        return this._bounds;
      }
      set
      {
        this._bounds = value;
      }
    }

    public virtual Padding GetClipPadding()
    {
      return new Padding();
    }

    /// <summary>
    /// Margins are zero on all sides here, and the setter discards assigned values.
    /// </summary>
    public virtual Padding Margins
    {
      get
      {
        return new Padding(new double?(0.0));
      }
      set
      {
      }
    }

    /// <summary>
    /// Set only by the constructor and cleared by TruncateBeforeSelf; the linking methods never
    /// change it.
    /// </summary>
    public FramesContainer Parent
    {
      get
      {
        return this._parent;
      }
    }

    public FrameBase Previous
    {
      get
      {
        return this._previous;
      }
    }

    public FrameBase PreviousSibling
    {
      get
      {
        if (this._previous == null || this._previous._parent != this._parent)
          return null;
        else
          return this._previous;
      }
    }

    public FrameBase PreviousFragment
    {
      get
      {
        if (this._previous == null || this._previous.ParentElement != this.ParentElement)
          return null;
        else
          return this._previous;
      }
    }

    public FrameBase Next
    {
      get
      {
        return this._next;
      }
    }

    public FrameBase NextSibling
    {
      get
      {
        if (this._next == null || this._next._parent != this._parent)
          return null;
        else
          return this._next;
      }
    }

    public FrameBase NextFragment
    {
      get
      {
        if (this._next == null || this._next.ParentElement != this.ParentElement)
          return null;
        else
          return this._next;
      }
    }

    /// <summary>
    /// True when nothing precedes this frame in the chain or the preceding frame belongs to another
    /// element, meaning this is the first piece of its element.
    /// </summary>
    public bool IsMasterFragment
    {
      get
      {
        if (this.Previous != null)
          return this.Previous.ParentElement != this.ParentElement;
        else
          return true;
      }
    }

    public virtual bool HasFollowFragment
    {
      get
      {
        return this.NextFragment != null;
      }
    }

    /// <summary>
    /// Adds up Left and Top offsets along the ancestors, stopping at the root or below the first
    /// parent that matches stopPredicate; that parent's own offset is not added. For example, a
    /// frame at (5,10) in a parent at (20,30), whose own parent matches, gives (25,40).
    /// </summary>
    public Drawing.Rectangle GetRelativeBounds(Predicate<FramesContainer> stopPredicate)
    {
      if (this.Parent == null || stopPredicate(this.Parent))
        return this.Bounds;
      Drawing.Rectangle relativeBounds = this.Parent.GetRelativeBounds(stopPredicate);
      return new Drawing.Rectangle(relativeBounds.Left + this.Bounds.Left, relativeBounds.Top + this.Bounds.Top, this.Bounds.Width, this.Bounds.Height);
    }

    /// <summary>
    /// Builds on the matrix returned for the parent. The chain of calls starts with a translation
    /// by Left and Top at the frame whose parent is null or matches stopPredicate.
    /// </summary>
    public virtual Drawing.Matrix GetRelativeMatrix(Predicate<FramesContainer> stopPredicate)
    {
      if (this.Parent == null || stopPredicate(this.Parent))
        return new Drawing.Matrix(this.Bounds.Left, this.Bounds.Top);
      Drawing.Matrix relativeMatrix = this.Parent.GetRelativeMatrix(stopPredicate);
      Drawing.Matrix matrix = relativeMatrix;
      double left = this.Bounds.Left;
      double top = this.Bounds.Top;
      matrix.Translate(left, top);
      return relativeMatrix;
    }

    /// <summary>
    /// Splices frame into the chain directly after this frame and fixes both neighbours' links. The
    /// frame's parent is not changed, and any links the frame already had are overwritten.
    /// </summary>
    public void InsertAfterSelf(FrameBase frame)
    {
      frame._previous = this;
      if (this._next != null)
        this._next._previous = frame;
      frame._next = this._next;
      this._next = frame;
    }

    public void InsertBeforeSelf(FrameBase frame)
    {
      frame._next = this;
      if (this._previous != null)
        this._previous._next = frame;
      frame._previous = this._previous;
      this._previous = frame;
    }

    /// <summary>
    /// Detaches this frame and every following frame in the chain that shares its parent. The
    /// previous sibling and the parent are captured first, because UnbindBeforeSelf clears
    /// _previous and the loop clears _parent. The first following frame of another parent loses its
    /// back link, so the chain splits in two. The parent then ends at the previous sibling, and it
    /// loses its first child if that was this frame.
    /// </summary>
    public virtual void TruncateBeforeSelf()
    {
      FrameBase previousSibling = this.PreviousSibling;
      this.UnbindBeforeSelf();
      FramesContainer parent = this._parent;
      FrameBase frameBase = this;
      while (frameBase != null && frameBase._parent == parent)
      {
        FrameBase next = frameBase._next;
        frameBase._previous = null;
        frameBase._next = null;
        frameBase._parent = null;
        frameBase = next;
      }
      if (frameBase != null)
        frameBase._previous = null;
      if (parent == null)
        return;
      // The LastChild setter accepts only null or a child of parent, and previousSibling is one of
      // these.
      parent.LastChild = previousSibling;
      if (parent.FirstChild != this)
        return;
      parent.FirstChild = null;
    }

    /// <summary>
    /// Removes the next frame onward. When the next frame sits in another parent, that parent's
    /// trailing run is cut instead.
    /// </summary>
    public virtual void TruncateAfterSelf()
    {
      if (this._next == null)
        return;
      this._next.TruncateBeforeSelf();
    }

    public void UnbindBeforeSelf()
    {
      if (this._previous == null)
        return;
      this._previous._next = null;
      this._previous = null;
    }

    public void UnbindAfterSelf()
    {
      if (this._next == null)
        return;
      this._next._previous = null;
      this._next = null;
    }

    /// <summary>
    /// Only the two links between this frame and nextFrame are set; the links of any former
    /// neighbours are left as they are.
    /// </summary>
    public virtual void BindWithNext(FrameBase nextFrame)
    {
      this._next = nextFrame;
      nextFrame._previous = this;
    }

    public virtual void BindWithPrevious(FrameBase prevFrame)
    {
      this._previous = prevFrame;
      prevFrame._next = this;
    }

    /// <summary>
    /// These iterators are lazy and follow the links at each step, so relinking frames during
    /// enumeration changes what is yielded.
    /// </summary>
    public IEnumerable<FrameBase> Ancestors(bool includeSelf)
    {
      for (FrameBase frame = includeSelf ? this : this._parent; frame != null; frame = frame.Parent)
        yield return frame;
    }

    public IEnumerable<FrameBase> FramesBefore(bool includeSelf)
    {
      for (FrameBase frame = includeSelf ? this : this._previous; frame != null; frame = frame._previous)
        yield return frame;
    }

    /// <summary>
    /// Stops at the first frame with a different parent rather than skipping it; FragmentsBefore
    /// does the same on a change of element.
    /// </summary>
    public IEnumerable<FrameBase> SiblingsBefore(bool includeSelf)
    {
      FramesContainer parent = this._parent;
      for (FrameBase frame = includeSelf ? this : this._previous; frame != null && frame._parent == parent; frame = frame._previous)
        yield return frame;
    }

    public IEnumerable<FrameBase> FragmentsBefore(bool includeSelf)
    {
      Element parentElement = this.ParentElement;
      for (FrameBase frame = includeSelf ? this : this._previous; frame != null && frame.ParentElement == parentElement; frame = frame._previous)
        yield return frame;
    }

    public IEnumerable<FrameBase> FramesAfter(bool includeSelf)
    {
      for (FrameBase frame = includeSelf ? this : this._next; frame != null; frame = frame._next)
        yield return frame;
    }

    public IEnumerable<FrameBase> SiblingsAfter(bool includeSelf)
    {
      FramesContainer parent = this._parent;
      for (FrameBase frame = includeSelf ? this : this._next; frame != null && frame._parent == parent; frame = frame._next)
        yield return frame;
    }

    public IEnumerable<FrameBase> FragmentsAfter(bool includeSelf)
    {
      Element parentElement = this.ParentElement;
      for (FrameBase frame = includeSelf ? this : this._next; frame != null && frame.ParentElement == parentElement; frame = frame._next)
        yield return frame;
    }

    public virtual double CalcPreferredParentWidth()
    {
      return (double) this.Bounds.Width;
    }

    /// <summary>
    /// The default Format changes nothing and reports DoneAndContinue.
    /// </summary>
    public virtual FormatResult Format(FormatState args)
    {
      return FormatResult.DoneAndContinue;
    }

    public virtual void Render(IRenderer renderer, RenderState state, Drawing.Matrix matrix)
    {
    }

    /// <summary>
    /// Frames that do not override this never report equal ends.
    /// </summary>
    public virtual bool EqualEnds(FrameBase other)
    {
      return false;
    }
  }
}

namespace PrivovanSoft.Document.Pagination
{
  /// <summary>
  /// A frame with children. _firstChild and _lastChild delimit a run of the shared flow chain in
  /// which every frame has this container as Parent.
  /// </summary>
  internal abstract class FramesContainer : FrameBase
  {
    private FrameBase _firstChild;
    private FrameBase _lastChild;

    protected FramesContainer(FramesContainer parent) : base(parent)
    {
      this._lastChild = this._firstChild = null;
    }

    public FrameBase FirstChild
    {
      get
      {
        return this._firstChild;
      }
      // Throws InvalidOperationException unless value is null or already has this container as its
      // parent; the LastChild setter has the same rule.
      set
      {
        if (value != null && value.Parent != this)
          throw new InvalidOperationException();
        this._firstChild = value;
      }
    }

    public FrameBase LastChild
    {
      get
      {
        return this._lastChild;
      }
      set
      {
        if (value != null && value.Parent != this)
          throw new InvalidOperationException();
        this._lastChild = value;
      }
    }

    /// <summary>
    /// Walks from the first child through Next while frames belong to this container. Without
    /// includeEmptyFragments, the walk ends, rather than skips, at an empty TableFrame that has a
    /// TableFrame among its earlier siblings. Each step re-scans the earlier siblings for that
    /// test.
    /// </summary>
    public IEnumerable<FrameBase> GetChildFrames(bool includeEmptyFragments = false)
    {
      FrameBase frame = this._firstChild;
      while (frame != null && (frame.Parent == this && (includeEmptyFragments || !frame.SiblingsBefore(false).Any<FrameBase>(item => item is TableFrame) || !(frame is TableFrame tableFrame && tableFrame.IsEmpty))))
      {
        yield return frame;
        frame = frame.Next;
      }
    }

    public IEnumerable<FrameBase> ChildFrames
    {
      get
      {
        return this.GetChildFrames(false);
      }
    }

    public bool HasChildren
    {
      get
      {
        return this._firstChild != null;
      }
    }

    /// <summary>
    /// Each side is the largest of the children's padding on that side. An all-zero result comes
    /// back as a default Padding.
    /// </summary>
    public override Padding GetClipPadding()
    {
      if (!this.HasChildren)
        return new Padding();
      double left = 0.0;
      double top = 0.0;
      double right = 0.0;
      double bottom = 0.0;
      Padding? padding = new Padding?();
      foreach (FrameBase childFrame in this.ChildFrames)
      {
        padding = new Padding?(childFrame.GetClipPadding());
        if (padding.HasValue)
        {
          left = Math.Max(left, padding.Value.Left);
          top = Math.Max(top, padding.Value.Top);
          right = Math.Max(right, padding.Value.Right);
          bottom = Math.Max(bottom, padding.Value.Bottom);
        }
      }
      return left != 0.0 || top != 0.0 || right != 0.0 || bottom != 0.0 ? new Padding(new double?(left), new double?(top), new double?(right), new double?(bottom)) : new Padding();
    }

    /// <summary>
    /// Union of the children's rectangles: children spanning x 0..50 and 30..80 give left 0 and
    /// width 80. With no children, a default rectangle is returned.
    /// </summary>
    public Drawing.Rectangle GetChildBounds()
    {
      if (!this.HasChildren)
        return default(Drawing.Rectangle);
      double left = double.MaxValue;
      double top = double.MaxValue;
      double right = double.MinValue;
      double bottom = double.MinValue;
      foreach (FrameBase childFrame in this.ChildFrames)
      {
        left = Math.Min(left, childFrame.Bounds.Left);
        top = Math.Min(top, childFrame.Bounds.Top);
        right = Math.Max(right, childFrame.Bounds.Right);
        bottom = Math.Max(bottom, childFrame.Bounds.Bottom);
      }
      return new Drawing.Rectangle(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Children are truncated before the container itself, so every descendant is also unlinked and
    /// loses its parent.
    /// </summary>
    public override void TruncateBeforeSelf()
    {
      if (this._firstChild != null)
        this._firstChild.TruncateBeforeSelf();
      base.TruncateBeforeSelf();
    }

    /// <summary>
    /// Depth-first pre-order walk using an explicit stack. The HashSet stops a frame reached twice
    /// from being yielded or expanded again. A frame with a null ParentElement is dropped along
    /// with its subtree. A table's frame is entered only when empty tables are displayed, when it
    /// has a header frame, or when the last table frame seen belongs to the same table.
    /// </summary>
    public virtual IEnumerable<FrameBase> Descendants(bool includeEmptyFragments)
    {
        HashSet<FrameBase> hash = new HashSet<FrameBase>();
        TableFrame lastTable = null;

        Stack<FrameBase> stack = new Stack<FrameBase>(Enumerable.Reverse<FrameBase>(this.ChildFrames));
        while (stack.Count > 0)
        {
            FrameBase frame = stack.Pop();
            if (hash.Add(frame))
            {
                Element parentElement = frame.ParentElement;
                if (parentElement != null && (!(parentElement is Tables.Table) || (parentElement.Document.Settings.Paginator.EmptyTableDisplayMode == EmptyTableDisplayMode.Visible || (frame as TableFrame).HeaderFrame != null || !(lastTable == null || lastTable.ParentElement != parentElement))))
                {
                    // The first frame popped is always yielded. After that, empty table frames are
                    // yielded only with includeEmptyFragments.
                    if (hash.Count == 1 || includeEmptyFragments || !(frame is TableFrame tableFrame) || !tableFrame.IsEmpty)
                    {
                        yield return frame;
                    }
                    if (frame is TableFrame table)
                        lastTable = table;
                    // Children of frames other than a Page are listed including empty table
                    // fragments once any table frame has been seen.
                    if (frame is FramesContainer framesContainer && framesContainer.HasChildren)
                    {
                        // Reversed as above, so nested children come in document order too.
                        foreach (FrameBase item in Enumerable.Reverse(framesContainer.GetChildFrames(!(frame is Page) && lastTable != null)))
                        {
                            stack.Push(item);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns this container's own last child. When it has none, it returns the last child of the
    /// nearest earlier container in the chain, provided that container is a fragment of the same
    /// element.
    /// </summary>
    public FrameBase FindLastLower()
    {
      if (this.HasChildren)
        return this.LastChild;
      FrameBase frameBase = this.FramesBefore(false).FirstOrDefault<FrameBase>(item => item is FramesContainer);
      if (frameBase != null && frameBase.ParentElement == this.ParentElement)
        return ((FramesContainer) frameBase).LastChild;
      else
        return null;
    }

    /// <summary>
    /// The first child is linked after the previous fragment's last child when there is one, so the
    /// flow chain runs on across fragments. Later children go after the current last child.
    /// </summary>
    public void AddChild(FrameBase child)
    {
      if (this._lastChild == null)
      {
        FrameBase lastLower = this.FindLastLower();
        if (lastLower != null)
          lastLower.InsertAfterSelf(child);
        this._firstChild = this._lastChild = child;
      }
      else
      {
        this._lastChild.InsertAfterSelf(child);
        this._lastChild = child;
      }
    }

    /// <summary>
    /// Truncating the first child removes every child and resets FirstChild and LastChild through
    /// TruncateBeforeSelf.
    /// </summary>
    public void Clear()
    {
      if (this._firstChild == null)
        return;
      this._firstChild.TruncateBeforeSelf();
    }

    /// <summary>
    /// The widest preferred width among the children, or 0 when there are none.
    /// </summary>
    public override double CalcPreferredParentWidth()
    {
      double width = 0.0;
      foreach (FrameBase childFrame in this.ChildFrames)
        width = Math.Max(width, childFrame.CalcPreferredParentWidth());
      return width;
    }

    /// <summary>
    /// Each child gets the same matrix, unchanged.
    /// </summary>
    public override void Render(IRenderer renderer, RenderState state, Drawing.Matrix matrix)
    {
      foreach (FrameBase childFrame in this.ChildFrames)
        childFrame.Render(renderer, state, matrix);
    }
  }
}
