/*
 * Keeps a stack of formatting snapshots (character, paragraph, row, section and destination) so
 * RTF groups can change formatting and later return to the enclosing values. Save and
 * NewDestination push a new entry built from the top one, and Restore pops it. Every format
 * property reads the top entry and returns null while the stack is empty. Dispatch routes a parsed
 * keyword by its group to the matching format on top of the stack, or to the document, so at least
 * one entry must be pushed first.
 */
using System;
using System.Collections;

namespace PrivovanSoft.Document.Html
{
	//==========================================================
	// Describes the state of the special variables when rendering RTF document
	//==========================================================
	internal class RtfState
	{
		//==========================================================
		//	stack entry
		//==========================================================
		
		class StackEntry
		{
			/// <summary>
			/// Each entry owns its own format objects, so changes made to the top entry's formats
			/// do not touch the entries below it.
			/// </summary>
			internal RtfCharFormat charFormat;				
			internal RtfParagraphFormat paragraphFormat;		
			internal RtfRowFormat rowFormat;
			internal RtfSectionFormat sectionFormat;
			internal RtfDestination destination;
			
			/// <summary>
			/// A fresh entry starts with new default formats and no destination; NewDestination
			/// keeps the row and section defaults.
			/// </summary>
			internal StackEntry()
			{
				charFormat = new RtfCharFormat();
				paragraphFormat = new RtfParagraphFormat();
				rowFormat = new RtfRowFormat();
				sectionFormat = new RtfSectionFormat();
				destination = null;				
			}
		}
		
		//==========================================================
		// private members
		//==========================================================

		private RtfDocument document;
		private Stack state;
		/// <summary>
		/// Tells Dispatch where border keywords belong. The last row or cell keyword sets it, the
		/// last paragraph or tab keyword clears it, and it is false until either appears.
		/// </summary>
		private bool tblbrd;
		
		/// <summary>
		/// Top of the stack without removing it. It is null while nothing has been pushed, which
		/// makes every format property below null as well.
		/// </summary>
		private StackEntry Current
		{
			get
			{
				if (state.Count == 0)
					return null;
				return (StackEntry)state.Peek();
			}
		}
		
		//==========================================
		// Gets a reference to the current character formatting.
		//==========================================
		
		public RtfCharFormat CharFormat
		{
			get
			{
				if (Current == null)
					return null;
				return Current.charFormat;
			}
		}
		
		//==========================================
		// Gets a reference to the current paragraph formatting.
		//==========================================
		
		public RtfParagraphFormat ParagraphFormat
		{
			get
			{
				if (Current == null)
					return null;
				return Current.paragraphFormat;
			}
		}
		
		//==========================================
		// Gets a reference to the current row formatting.
		//==========================================
		
		public RtfRowFormat RowFormat
		{
			get
			{
				if (Current == null)
					return null;
				return Current.rowFormat;
			}
		}
		
		//==========================================
		// Gets a reference to the current section formatting.
		//==========================================
		
		public RtfSectionFormat SectionFormat
		{
			get
			{
				if (Current == null)
					return null;
				return Current.sectionFormat;
			}
		}
		
		//==========================================
		// Gets a reference to the current destination.
		//==========================================
		
		public RtfDestination Destination
		{
			get
			{
				if (Current == null)
					return null;
				return Current.destination;
			}
		}

		//==========================================
		// Gets a reference to the context document.
		//==========================================
		
		public RtfDocument Document
		{
			get
			{
				return document;
			}
		}

		//==================================================		
		//! Constructs RtfState that uses the specified document.
		//==================================================		

		public RtfState(RtfDocument document)
		{
			this.document = document;
			tblbrd = false;							
			state = new Stack();
		}

		//==================================================		
		// Current properties are saved on the stack.
		//==================================================		

		public void Save()
		{			
			StackEntry s = new StackEntry();
			// The new entry keeps its own format objects and takes their values from the current
			// top through CopyFrom; only the destination reference is shared between entries.
			s.charFormat.CopyFrom(CharFormat);
			s.paragraphFormat.CopyFromInt(this.ParagraphFormat);
			s.rowFormat.CopyFrom(RowFormat);
			s.sectionFormat.CopyFrom(SectionFormat);
			s.destination = Destination;
			state.Push(s);
		}
		
		//==================================================		
		// The last saved settings are popped from the stack.
		//==================================================		
		
		public void Restore()
		{
			// The bottom entry is never popped, so an extra Restore leaves the formats in place
			// and the properties non-null. Example: after one Save the count is 1 and Restore does
			// nothing; after two Saves it drops back to 1.
			if (state.Count > 1)
				state.Pop();
		}
		
		//==================================================		
		// Creates new stack entry and destination
		//==================================================		

		public void NewDestination(RtfKeyword name)
		{
			// Only character and paragraph formatting carry into the new destination; its row and
			// section formats start from defaults. The destination is set after the push so it
			// lands on the new top entry, not the caller's.
			StackEntry s = new StackEntry();
            s.charFormat.CopyFrom(CharFormat);
            s.paragraphFormat.CopyFromInt(this.ParagraphFormat);
			state.Push(s);
			Current.destination = new RtfDestination(name);
		}
		
		
		private void SetDefaultProperty(RtfKeyword keyword, int value)
		{
			// Keywords are compared by reference to the shared static instances, and any other
			// keyword in the group is ignored. Example: a deff keyword with value 2 stores 2 in
			// the document's deff field.
			if(Object.ReferenceEquals(keyword, RtfKeyword.kw_deff)) 
			{
				document._deff = value;
				return;
			}
			if(Object.ReferenceEquals(keyword, RtfKeyword.kw_deftab)) 
			{
				document._deftab = value;
				return;
			}
		}
		
		//============================================================
		// Dispatches certain property to the current state
		//============================================================
		
		public void Dispatch(RtfKeyword keyword, int value)
		{
			// Each branch calls into a format on top of the stack, so Dispatch needs a non-empty
			// stack; with none, the null format would throw a NullReferenceException.
			switch (keyword.Group)
			{
			case RtfKeywordGroup.CharacterProperty:
				CharFormat.Dispatch(this, keyword, value);
				break;

			case RtfKeywordGroup.BorderProperty:
				// Border keywords form one group, so the most recent row/cell or paragraph/tab
				// keyword decides the target. After a row keyword a border goes to RowFormat;
				// after a paragraph keyword it goes to ParagraphFormat.
				if (tblbrd)
					RowFormat.Dispatch(this, keyword, value);
				else
					ParagraphFormat.Dispatch(this, keyword, value);
				break;

			case RtfKeywordGroup.NumberingProperty:
				// Numbering lives inside the paragraph format of the top entry.
				ParagraphFormat.Numbering.Dispatch(this, keyword, value);
				break;
			
			case RtfKeywordGroup.ParagraphProperty:
			case RtfKeywordGroup.TabProperty:
				tblbrd = false;
				ParagraphFormat.Dispatch(this, keyword, value);
				break;
			
			case RtfKeywordGroup.RowProperty:
			case RtfKeywordGroup.CellProperty:
				tblbrd = true;
				RowFormat.Dispatch(this, keyword, value);
				break;

			case RtfKeywordGroup.ColumnProperty:
			case RtfKeywordGroup.SectionProperty:
				SectionFormat.Dispatch(this, keyword, value);
				break;

			case RtfKeywordGroup.DocumentProperty:
				document.Dispatch(this, keyword, value);
				break;

			case RtfKeywordGroup.DefaultProperties:
				SetDefaultProperty(keyword, value);
				break;

			// These groups are accepted but change no state here.
			case RtfKeywordGroup.ShapeProperty:
			case RtfKeywordGroup.FieldProperty:
			case RtfKeywordGroup.PictureProperty:
			case RtfKeywordGroup.SpecialSymbol:
			case RtfKeywordGroup.ControlAction:
			case RtfKeywordGroup.SpecialCharacter:
			case RtfKeywordGroup.FontProperty:
				break;

			case RtfKeywordGroup.ColorProperty:
			case RtfKeywordGroup.StylesheetProperty:
				break;
			}
		}
	}
}
