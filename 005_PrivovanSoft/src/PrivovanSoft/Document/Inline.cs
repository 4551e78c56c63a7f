/*
 * Base class for inline document elements, adding revision tracking, navigation across inline
 * content and character-format resolution. The renderable-inline walks treat fields and inline
 * content controls as containers: they step into their children and climb back out when a
 * container is exhausted, so callers see a flat sequence of leaf inlines. Format resolution tries
 * the character style (or the document's default character style), then the nearest Paragraph
 * ancestor, then the document's defaults. Toggle properties are combined by XOR between the
 * inline's style and the paragraph.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
	internal abstract partial class Inline : Element, IFormatResolving
	{
		#region private fields

		/// <summary>
		/// The revision whose ParentElement points back at this inline; kept in step by the
		/// Revision setter.
		/// </summary>
		Revision revision;

		#endregion

		#region constructors

		protected Inline(DocumentCore dom)
			: base(dom)
		{
			this.Revision = null;
		}
		#endregion

		#region public properties

		/// <summary>
		/// Gets a copy of the inline element.
		/// </summary>
		/// <param name="recursive">
		/// Indicates whether child classes should be copied
		/// </param>
		public Inline Clone(bool recursive)
		{
			return (Inline)this.CloneElement(recursive);
		}

		public InlineCollection ParentCollection
		{
			get { return this._parentCollection as InlineCollection; }
			internal set { this._parentCollection = value; }
		}
		#endregion

		#region internal properties

		/// <summary>
		/// Assigning a revision makes this inline its parent; assigning null detaches the revision
		/// currently held.
		/// </summary>
		internal Revision Revision
		{
			get { return this.revision; }
			set
			{
				if (value != null)
					value.ParentElement = this;
				else
				{
					if (this.revision != null)
						this.revision.ParentElement = null;
				}

				this.revision = value;
			}
		}

		/// <summary>
		/// The four revision checks are false whenever no revision is attached.
		/// </summary>
		public bool IsDeleteRevision
		{
			get { return (this.Revision != null) && (this.Revision.RevisionType == RevisionType.Deletion); }
		}

		public bool IsInsertRevision
		{
			get { return (this.Revision != null) && (this.Revision.RevisionType == RevisionType.Insertion); }
		}

		public bool IsMoveFromRevision
		{
			get { return (this.Revision != null) && (this.Revision.RevisionType == RevisionType.MovedFrom); }
		}

		public bool IsMoveToRevision
		{
			get { return (this.Revision != null) && (this.Revision.RevisionType == RevisionType.MovedTo); }
		}

		/// <summary>
		/// True for every inline unless a subclass overrides it.
		/// </summary>
		internal virtual bool IsRenderable => true;

		#endregion

		#region internal methdos

		/// <summary>
		/// Base inlines carry no character format; subclasses that have one override this.
		/// </summary>
		internal virtual CharacterFormat GetCharacterFormat()
		{
			return null;
		}

		/// <summary>
		/// Walks backward to the nearest leaf inline: a preceding Field or InlineContentControl is
		/// entered at its last child (true picks the field's instruction inlines, false its result
		/// inlines), and an exhausted container is left through its own previous sibling. For [Run
		/// A][Field{result: Run B}][this] with backward false the result is Run B.
		/// </summary>
		internal Inline PreviousRenderableInline(bool backward)
		{
			var parent = this.Parent;
			var previous = this.PreviousSibling as Inline;
			while (true)
			{
				if (previous is Field)
				{
					var field = previous as Field;
					parent = field;
					previous = backward ? field.InstructionInlines.LastOrDefault() : field.ResultInlines.LastOrDefault();
				}
				else if (previous is PrivovanSoft.Document.CustomMarkups.InlineContentControl)
				{
					parent = previous;
					previous = (parent as PrivovanSoft.Document.CustomMarkups.InlineContentControl).Inlines.LastOrDefault();
				}
				else if (previous == null)
				{
					// At the top level, outside any field or content control, running out of
					// siblings ends the walk with null.
					if (!(parent is Field || parent is PrivovanSoft.Document.CustomMarkups.InlineContentControl)) // End if document part started.
						break;

					// Move to previous after field.
					previous = parent.PreviousSibling as Inline;
					parent = parent.Parent;
				}
				else
					break;
			}

			return previous;
		}

		/// <summary>
		/// Mirror of PreviousRenderableInline; when this inline is itself a field or content
		/// control the walk starts at its own first child instead of its next sibling.
		/// </summary>
		internal Inline NextRenderableInline(bool backward)
		{
			Element parent;
			Inline next;
			if (this is Field)
			{
				parent = this;
				next = backward ? (this as Field).InstructionInlines.FirstOrDefault() : (this as Field).ResultInlines.FirstOrDefault();
			}
			else if (this is PrivovanSoft.Document.CustomMarkups.InlineContentControl)
			{
				parent = this;
				next = (this as PrivovanSoft.Document.CustomMarkups.InlineContentControl).Inlines.FirstOrDefault();
			}
			else
			{
				parent = this.Parent;
				next = this.NextSibling as Inline;
			}
				

			while (true)
			{
				if (next is Field)
				{
					var field = next as Field;
					parent = field;
					next = backward ? field.InstructionInlines.FirstOrDefault() : field.ResultInlines.FirstOrDefault();
				}
				else if (next is PrivovanSoft.Document.CustomMarkups.InlineContentControl)
				{
					parent = next;
					next = (next as PrivovanSoft.Document.CustomMarkups.InlineContentControl).Inlines.FirstOrDefault();
				}
				else if (next == null)
				{
					if (!(parent is Field || parent is PrivovanSoft.Document.CustomMarkups.InlineContentControl))
						break;

					// Move to next after field.
					next = parent.NextSibling as Inline;
					parent = parent.Parent;
				}
				else
					break;
			}

			return next;
		}

		/// <summary>
		/// Lazily yields successive PreviousRenderableInline results until one is null;
		/// NextRenderableInline drives RenderableInlinesAfter the same way.
		/// </summary>
		internal IEnumerable<Inline> RenderableInlinesBefore(bool backward, bool sameParagraph)
		{
			Inline r = this;
			do
			{
				r = r.PreviousRenderableInline(backward);

				if (r != null)
					yield return r;

			} while (r != null);
		}

		internal IEnumerable<Inline> RenderableInlinesAfter(bool backward, bool sameParagraph)
		{
			Inline r = this;
			do
			{
				r = r.NextRenderableInline(backward);

				if (r != null)
					yield return r;

			} while (r != null);
		}

		/// <summary>
		/// Inline elements are inserted beside this one by the base implementation; any other
		/// element is handed to InsertParentElement.
		/// </summary>
		internal override ContentRange InsertElement(Element element, ContentPosition position)
		{
			if (element is Inline)
				return base.InsertElement(element, position);

			return this.InsertParentElement(element, position);
		}
		#endregion

		/// <summary>
		/// Resolution order: explicit character style, otherwise the document's default character
		/// style; if that yields nothing, the nearest Paragraph ancestor, and without one the
		/// document's default resolution.
		/// </summary>
		T1 IFormatResolving.TryResolve<T1>(Format format, ResolveMethod<T1> method, object[] args)
		{
			T1 data;
			CharacterFormat charFormat = (CharacterFormat)format;
			if (charFormat.Style != null)
			{
				if (charFormat.Style.InvokeMethod(format, method, out data, args))
					return data;
			}
			else
			{
				CharacterStyle style = base.Document.GetDefaultStyle<CharacterStyle>(StyleType.Character);
				if (style != null && style.InvokeMethod(format, method, out data, args))
					return data;
			}

			// After that resolve to parent elements - paragraph.
			Element parent = this.Parent; // parent of value - document parts
			// Skips non-paragraph ancestors such as fields or content controls to reach the
			// enclosing paragraph.
			while (parent != null && !(parent is Paragraph))
				parent = parent.Parent;
			if (parent is Paragraph)
				return (parent as IFormatResolving).TryResolve(format, method, args);
			else
				return base.Document.DefaultTryResolve(format, method, args);
		}

		/// <summary>
		/// Returns the style's toggle value XOR the paragraph's. For a bold style and a bold
		/// paragraph style, true XOR true gives false.
		/// </summary>
		bool? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<bool?> method, object[] args)
		{
			bool? data;
			bool toggle = false;
			if (method(Document.DefaultCharacterFormat, out data, args) && data.GetValueOrDefault())
				return true; // If last toggle style is true, it cannot be inverted any more.
			CharacterFormat charFormat = (CharacterFormat)format;
			if (charFormat.Style != null)
			{
				bool? styleData;
				if (charFormat.Style.InvokeMethod(format, method, out styleData, args))
					toggle = styleData.GetValueOrDefault();
			}
			else
			{
				CharacterStyle style = base.Document.GetDefaultStyle<CharacterStyle>(StyleType.Character);
				bool? styleData;
				if (style != null && style.InvokeMethod(format, method, out styleData, args))
					toggle = styleData.GetValueOrDefault();
			}

			// After that resolve to parent elements - paragraph.
			Element parent = this.Parent; // parent of value - document parts
			while (parent != null && !(parent is Paragraph))
				parent = parent.Parent;
			// Without a Paragraph ancestor the style's value is returned unchanged.
			if (parent is Paragraph)
				toggle ^= (parent as Paragraph).ToggleResolve(format, method, args);

			return toggle;
		}
	}
}
