using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PrivovanSoft.Document.Html;
using PrivovanSoft.Document.Rtf;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Txt;

#pragma warning disable 1591
namespace PrivovanSoft.Document
{
	/// <summary>
	/// Represents a range of content in the document.
	/// </summary>
	internal sealed partial class ContentRange
	{
		#region fields

		private ContentPosition start;
		private ContentPosition end;
		private FormFieldDataCollection formFieldData;

		#endregion

		#region constructors

		public ContentRange(ContentPosition start, ContentPosition end)
		{
			if (start.Parent == null || end.Parent == null)
				throw new ArgumentException("Start and end must have a parent");
			if (start.Parent.Document != end.Parent.Document)
				throw new ArgumentException("Start and end must have the same parent document");

			//check if start and end positions have the same parent (ContentRangeValidator will do another check)
			Inline innerStart = start.Parent.Ancestors(false).FirstOrDefault(e => e is Inline) as Inline;
			Inline innerEnd = end.Parent.Ancestors(false).FirstOrDefault(e => e is Inline) as Inline;
			if (innerStart != innerEnd)
				throw new InvalidOperationException("Start and end must have the same parent object");

			this.start = start;
			this.end = end;
			this.formFieldData = null;
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets the start position of this content range.
		/// </summary>
		public ContentPosition Start
		{
			get { return this.start; }
		}

		/// <summary>
		/// Gets the end position of this content range.
		/// </summary>
		public ContentPosition End
		{
			get { return this.end; }
		}

		public FormFieldDataCollection FormFieldsData
		{
			get
			{
				if (this.formFieldData == null)
				{
					this.formFieldData = GetFormFieldsData();
				}

				return this.formFieldData;
			}
		}

		#endregion

		/// <summary>
		/// Removes the covered content and returns the position where new content can go. When
		/// insert is true, an empty range returns that position, which may be null when the range
		/// runs to the end of the document. When insert is false, an empty range with no such
		/// position throws.
		/// </summary>
		private ContentPosition _ReplaceOrInsert(bool insert, bool merge)
		{
			Element innerElementStart;

			//Get the start element for the replace operation.
			innerElementStart = GetFirstElement();

			//Remove or move the content and get the remaining position
			//whether insert or just replace, we need one position to replace the content
			ContentPosition oRemainingPosition;
			// A position inside a run or tied to a collection survives the removal. Otherwise the
			// anchor is the end of the previous sibling, or the start of the parent collection
			// when the first element has no previous sibling.
			if (Start.LinkedCollection != null || Start.Type == ContentPositionType.Inside)
				oRemainingPosition = Start;
			else if (innerElementStart != null)
			{
				Element oPrevSibling = innerElementStart.PreviousSibling;
				if (oPrevSibling != null)
					oRemainingPosition = oPrevSibling.Content.End;
				else if (innerElementStart.ParentCollection != null)
					oRemainingPosition = innerElementStart.ParentCollection.Content.Start;
				else
					throw new InvalidOperationException("Error occurred while finding a position for contents to be replaced.");
			}
			else oRemainingPosition = null; //Insert at the end of document

			//Get the iterator
			Element innerElementLast;
			// Merge applies only when the range ends just before a block, or before (or in an
			// empty) block collection. In that case the end block's content is pulled into the
			// remaining position instead of the block being left whole.
			if (merge
				&& ((End.Type == ContentPositionType.Before && End.Parent is Block) || (End.LinkedCollection is BlockCollection && (End.Type == ContentPositionType.Before || End.LinkedCollection.Count == 0))))
			{
				innerElementLast = End.Parent;
			}
			else
			{
				// The merge conditions failed, so merging is turned off here. Later steps depend
				// on this flag and must not push the last element as an orphan.
				merge = false;
				innerElementLast = GetLastElement();
			}

			//Get the range iterator.
			ContentRangeIterator iterator = new ContentRangeIterator(innerElementStart, innerElementLast, false);
			if (iterator.Current == null)
			{
				if (insert || oRemainingPosition != null)
					return oRemainingPosition;
				else
					throw new InvalidOperationException("This content can not be replaced.");
			}

			// Holds containers the iterator has entered but cannot remove until their children are
			// handled. They are popped as the depth rises back up.
			Stack<Element> oOrphands = new Stack<Element>();

			//First we must remove content from first matched element
			if (Start.Type == ContentPositionType.Inside)
			{
				Run oStartRun = innerElementStart as Run;
				if (oStartRun != null)
				{
					//If we got inside Run, remove the first part of the Run. (The last part of the Run will be removed in the subsequent iterations)
					if (innerElementStart == innerElementLast && End.Type == ContentPositionType.Inside)
						oStartRun.Chars.Remove(Start.Offset, End.Offset - Start.Offset);
					else
						oStartRun.Chars.Remove(Start.Offset, oStartRun.Chars.Length - Start.Offset);
				}

				// After part of the start run is removed, the rest of it stays in place and
				// becomes the insertion anchor.
				oRemainingPosition = Start;
				iterator.Next();
			}

			//Delete contents (we may need to keep something from the last element)
			while (iterator.Current != null)
			{
				//Perform the replace operation between the last two elements.
				if (iterator.Current == innerElementLast)
				{
					// The end run keeps its characters after End.Offset, so the loop stops here
					// without removing the run.
					if (End.Type == ContentPositionType.Inside)
					{
						(innerElementLast as Run).Chars.Remove(0, End.Offset);
						break;
					}
					if (merge)
					{
						oOrphands.Push(innerElementLast);
						break;
					}
				}

				Element current = iterator.Current;
				// A positive depth change means the iterator went into the children of current, so
				// current is kept on the stack rather than removed now.
				int oDepthChange = iterator.Next();
				if (oDepthChange > 0)
				{
					//the element has a parent, remove from collection.
					oOrphands.Push(current);
				}
				else
				{
					//Check is it still linked to a collection.
					if (current.Parent != null)
                        current.ParentCollection.Remove(current);
				}
				// Each level the iterator climbs closes one pending container, which can now be
				// removed.
				while (oDepthChange < 0 && oOrphands.Count > 0)
				{
					current = oOrphands.Pop();
					if (current.Parent != null)
						current.ParentCollection.Remove(current);
					oDepthChange++;
				}
			}

			//Paste the content from the orphand stack (if exist) into the last remaining position.
			var oRemainingPositionEnd = oRemainingPosition;
			while (oOrphands.Count > 0)
			{
				Element current = oOrphands.Pop();
				var oContentCol = (current as IContentElement).Content.First();
				if (oContentCol.Count > 0)
				{
					oRemainingPositionEnd = oRemainingPositionEnd.Insert(oContentCol.Content);
				}

                if (current.Parent != null)
                    current.ParentCollection.Remove(current);
			}

			// Returns the anchor before the merged content, not after it, so callers insert new
			// content ahead of what was merged.
			return oRemainingPosition;
		}

		/// <summary>
		/// Delete the content that the range covers
		/// </summary>
		public void Delete()
		{
			// insert is true, so deleting an empty range returns without throwing.
			_ReplaceOrInsert(true, true);
		}

		/// <summary>
		/// Find all the subranges that start and end with a given string
		/// </summary>
		/// <param name="find">The string to search for.</param>
		public IEnumerable<ContentRange> Find(string find)
		{
			if (string.IsNullOrEmpty(find))
				throw new ArgumentException("Find must not be null or empty", "find");

			// The text is escaped, so it matches literally and regex metacharacters in it have no
			// special meaning.
			Regex regex = new Regex(Regex.Escape(find), RegexOptions.Multiline);
			return Find(regex);
		}

		/// <summary>
		/// Find all subranges that match a given regular expression
		/// </summary>
		/// <param name="find">The regex to search for.</param>
		public IEnumerable<ContentRange> Find(Regex find)
		{
			ContentRangeSearch search = new ContentRangeSearch(this);
			return search.Find(find);
		}
		/// <summary>
		/// Replaces this range with the given text.
		/// </summary>
		public ContentRange Replace(string text, CharacterFormat oCharFormat, TxtLoadOptions oOptions)
		{
			//Parse the text.
			TxtReader textReader = new TxtReader(oCharFormat);
			// The text is parsed before anything is removed, so a parse failure leaves the range
			// as it was.
			var elements = textReader.LoadContent(Start.Parent.Document, text, oOptions);

			//Get the content position.
			var oPosition = this._ReplaceOrInsert(false, true);
			return oPosition.Insert(elements);
		}

		/// <summary>
		/// Replaces this range with the given text.
		/// </summary>
		public ContentRange Replace(string text)
		{
			// The new text takes the character format found at the start of the range.
			return Replace(text, this.Start.GetCharacterFormat(), new TxtLoadOptions());
		}

		/// <summary>
		/// Replaces this range with the given text.
		/// </summary>
		public ContentRange Replace(string text, CharacterFormat charFormat)
		{
			return Replace(text, charFormat, new TxtLoadOptions());
		}

		/// <summary>
		/// Replaces this range with the given text.
		/// </summary>
		public ContentRange Replace(string text, TxtLoadOptions options)
		{
			return Replace(text, this.Start.GetCharacterFormat(), options);
		}

		/// <summary>
		/// Replaces a text in this range with a given RTF document.
		/// </summary>
		public ContentRange Replace(string rtfText, RtfLoadOptions options)
		{
			RtfReader rtfReader = new RtfReader();
			var elements = rtfReader.LoadContent(Start.Parent.Document, rtfText, options);
            
			//Get the content position.
			var oPosition = this._ReplaceOrInsert(false, true);
			return oPosition.Insert(elements);
		}

		/// <summary>
		/// Replaces a text in this range with a given HTML fragment.
		/// </summary>
		/// <param name="html">The text to be inserted.</param>
		/// <param name="options">Load options</param>
		public ContentRange Replace(string html, HtmlLoadOptions options)
		{
			HtmlReader htmlReader = new HtmlReader();
			var elements = htmlReader.LoadContent(Start.Parent.Document, html, options);
            
			//Get the content position.
			var oPosition = this._ReplaceOrInsert(false, true);
			return oPosition.Insert(elements);
		}

		/// <summary>
		/// Replaces a text in this range with the text in the given Range.
		/// </summary>
		public ContentRange Replace(ContentRange range)
		{
			// 1. Same Docx, we can copy a content of direct copy.
			// 2. Different Docx, we should invoke the object Export() method for each Element.
			IEnumerable<Element> elements;
			// Content from another document has to go through an import session. Content from the
			// same document can be cloned directly.
			if (range.Start.Parent.Document != this.Start.Parent.Document)
			{
				// 2. Different Docx, we should invoke the object Export() method for each Element.
				// Auto-export
				ImportSession session = new ImportSession(range.Start.Parent.Document, this.Start.Parent.Document);
				return Replace(range, session);
			}
			else
			{
				// 1. Same Docx, we can copy a content of direct copy.
				var oPosition = this._ReplaceOrInsert(false, true);
				elements = range.GetClonedContent();
				return oPosition.Insert(elements);
			}
		}

		/// <summary>
		/// Replaces a text in this range with the text in the given Range.
		/// </summary>
		public ContentRange Replace(ContentRange range, ImportSession session)
		{
			// 1. Same Docx, we can copy a content of direct copy.
			// 2. Different Docx, we should invoke the object Export() method for each Element.
			if (range.Start.Parent.Document != session.SourceDocument || this.Start.Parent.Document != session.DestinationDocument)
				throw new ArgumentException("DestinationDocument/Source Document of Session are different to source positions");

			var oPosition = this._ReplaceOrInsert(false, true);
			var elements = range.GetImportedContent(session);
			return oPosition.Insert(elements);
		}

		#region Export Methods
		// 1. Same Docx, we can copy a content of direct copy.
		// 2. Different Docx, we should invoke the object Export() method for each Element.
		internal IEnumerable<Element> GetClonedContent()
		{
			Element innerElementStart, innerElementLast;

			List<Element> elements = new List<Element>();
			innerElementStart = GetFirstElement();
			innerElementLast = GetLastElement();
			if (innerElementStart == null && innerElementLast == null)
				return elements;

			ContentRangeIterator iterator = new ContentRangeIterator(innerElementStart, innerElementLast, true);
			// Each stack entry is the list that new clones go into. The bottom entry is the result
			// list, and nested entries are the content collections of cloned containers.
			Stack<IList> stack = new Stack<IList>();
			stack.Push(elements);

			//First we must clone content from first matched element
			if (Start.Type == ContentPositionType.Inside)
			{
				Run startRun = innerElementStart as Run;
				if (startRun != null)
				{
					int oLen;
					if (innerElementStart == innerElementLast && End.Type == ContentPositionType.Inside)
						oLen = System.Math.Min(startRun.Chars.Length - Start.Offset, End.Offset - Start.Offset);
					else
						oLen = startRun.Chars.Length - Start.Offset;

					if (oLen > 0)
					{
						Run clone = startRun.Clone() as Run;
						// Top-level clones keep a reference to the source collection, so inline
						// elements still see a parent context.
						clone.ParentCollection = startRun.ParentCollection;
						clone.Chars.Clear();
						clone.Chars.Append(startRun.Chars, Start.Offset, oLen);
						stack.Peek().Add(clone);
					}
				}
				iterator.Next();
			}

			//Get contents 
			while (iterator.Current != null)
			{
				Element child;
				if (innerElementLast == iterator.Current && End.Type == ContentPositionType.Inside)
				{
					Run endRun = innerElementLast as Run;
					Run clone = endRun.Clone() as Run;
					clone.Chars.Clear();
					clone.Chars.Append(endRun.Chars, 0, End.Offset);
					if (stack.Count == 1)
						clone.ParentCollection = endRun.ParentCollection;
					child = clone;
				}
				else
				{
					// This is a shallow clone. Children are added later as the iterator goes into
					// them, and the clone's content collection is pushed to receive them.
					child = iterator.Current.Clone(false);

					//Check if current iterator pointing at Document Section and Clone a Header/Footer collection.
					if (iterator.Current is Section)
					{
						var origSection = (Section)iterator.Current;
						var cloneSection = (Section)child;

						// Headers and footers are not reached by the iterator, so each is
						// deep-cloned here.
						foreach (HeaderFooter h in origSection.HeadersFooters)
							cloneSection.HeadersFooters.Add(h.Clone(true));
					}

					if (child is Inline || child is TableCell || child is TableRow)
					{
						if (stack.Count == 1)
							child.ParentCollection = iterator.Current.ParentCollection;
					}
				}

				stack.Peek().Add(child);

				int oDepthChange = iterator.Next();
				if (oDepthChange > 0)
				{
					var oContentCol = (child as IContentElement).Content.First();
					stack.Push(oContentCol);
				}
				else
				{
					// Popping stops at the result list, so the depth can climb above the starting
					// level without emptying the stack.
					while (oDepthChange < 0 && stack.Count > 1)
					{ 
						stack.Pop();
						oDepthChange++;
					}
				}
			}

			return elements;
		}

		// 2. Different Docx, we should invoke the object Export() method for each Element.
		internal IEnumerable<Element> GetImportedContent(ImportSession session)
		{
			Element innerElementStart, innerElementLast;

			List<Element> elements = new List<Element>();
			innerElementStart = this.GetFirstElement();
			innerElementLast = this.GetLastElement();
			if (innerElementStart == null && innerElementLast == null)
				return elements;

			ContentRangeIterator iterator = new ContentRangeIterator(innerElementStart, innerElementLast, true);
			Stack<IList> stack = new Stack<IList>();
			stack.Push(elements);

			//First we must clone content from first matched element
			if (Start.Type == ContentPositionType.Inside)
			{
				Run startRun = innerElementStart as Run;
				if (startRun != null)
				{
					int oLen;
					if (innerElementStart == innerElementLast && End.Type == ContentPositionType.Inside)
						oLen = System.Math.Min(startRun.Chars.Length - Start.Offset, End.Offset - Start.Offset);
					else
						oLen = startRun.Chars.Length - Start.Offset;

					if (oLen > 0)
					{
						Run clone = (Run)startRun.Export(session, false);
						clone.Chars.Clear();
						clone.Chars.Append(startRun.Chars, Start.Offset, oLen);
						stack.Peek().Add(clone);
					}
				}
				iterator.Next();
			}

			//Get contents 
			while (iterator.Current != null)
			{
				Element child;
				if (innerElementLast == iterator.Current && End.Type == ContentPositionType.Inside)
				{
					Run endRun = (Run)innerElementLast;
					Run clone = (Run)endRun.Export(session, false);
					clone.Chars.Clear();
					clone.Chars.Append(endRun.Chars, 0, End.Offset);
					child = clone;
				}
				else
				{
					child = iterator.Current.Export(session, false);

					//Check if current iterator pointing at Document Section and Clone a Header/Footer collection.
					if (iterator.Current is Section)
					{
						var origSection = (Section)iterator.Current;
						var cloneSection = (Section)child;

						foreach (HeaderFooter h in origSection.HeadersFooters)
							cloneSection.HeadersFooters.Add((HeaderFooter)h.Export(session, true));
					}
				}

				stack.Peek().Add(child);

				int oDepthChange = iterator.Next();
				if (oDepthChange > 0)
				{
					var oContentCol = (child as IContentElement).Content.First();
					stack.Push(oContentCol);
				}
				else
				{
					while (oDepthChange < 0 && stack.Count > 1)
					{
						stack.Pop();
						oDepthChange++;
					}
				}
			}

			return elements;
		}
		#endregion

		#region formchar

		/// <summary>
		/// Get the content of the range as a plain text.
		/// </summary>
		/// <returns>String object</returns>
		internal string GetText(string pageBreakChar, bool head, bool hdrs, bool hftr, bool frms)
		{
			CharBuffer buffer = new CharBuffer();

			foreach (object[] o in this.GetTextualContent(pageBreakChar, head, hdrs, hftr, frms))
				buffer.Append((string)o[0]);

			return buffer.ToString();
		}
		#endregion

		/// <summary>
		/// Gets the first element in the range.
		/// </summary>
		internal Element GetFirstElement()
		{
			Element current;
			if (Start.Type == ContentPositionType.Before && Start.LinkedCollection != null && Start.LinkedCollection.Count > 0)
				return Start.LinkedCollection[0];

			current = Start.Parent;
			if (Start.Type == ContentPositionType.After || Start.LinkedCollection != null)
			{
				while (current != null)
				{
					if (current == End.Parent)
						return null;
					Element sibling = current.NextSibling;
					if (sibling != null)
					{
						current = sibling;
						break;
					}
					current = current.Parent;
				}
			}

			return current;
		}

		/// <summary>
		/// Gets the last element in the range.
		/// </summary>
		internal Element GetLastElement()
		{
			Element current;
			if (End.Type == ContentPositionType.After && End.LinkedCollection != null && End.LinkedCollection.Count > 0)
				return End.LinkedCollection[End.LinkedCollection.Count - 1];

			current = End.Parent;
			if (End.Type == ContentPositionType.Before || End.LinkedCollection != null)
			{
				while (current != null)
				{
					if (current == Start.Parent)
						return null;
					Element sibling = current.PreviousSibling;
					if (sibling != null)
					{
						current = sibling;
						break;
					}
					current = current.Parent;
				}
			}

			return current;
		}

		#region private methods

		/// <summary>
		/// Gets a list of form field data that are contained within this range.
		/// </summary>
		private FormFieldDataCollection GetFormFieldsData()
		{
			var oFormFieldData = new List<FormFieldData>();
			var result = new FormFieldDataCollection(oFormFieldData);

			ContentRangeIterator iterator = new ContentRangeIterator(GetFirstElement(), GetLastElement(), false);
			while (iterator.Current != null)
			{
				if (iterator.Current is Field && (iterator.Current as Field).FormData != null)
				{
					oFormFieldData.Add((iterator.Current as Field).FormData);
				}
				iterator.NextAll();
			}
			return result;
		}
		#endregion

		#region Overrides

		public override string ToString()
		{
			// Gives plain text with no page-break marker and no extras.
			return GetText("", false, false, false, false);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is ContentRange))
				return false;
			ContentRange other = (ContentRange)obj;
			return Start.Equals(other.Start) && End.Equals(other.End);
		}

		public override int GetHashCode()
		{
			// Equals compares positions, but the hash is by reference, so equal ranges can get
			// different hashes in hashed collections.
			return base.GetHashCode();
		}
		#endregion
	}
}
