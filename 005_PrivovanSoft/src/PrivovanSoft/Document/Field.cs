/*
 * An inline field built from two inline collections: instructions and results. Every constructor
 * chains to the one that rejects the TOC, TOA, Index and Bibliography types, sets the format and
 * flags, and assigns FieldType, whose setter keeps FormData matching the field type. Clone and
 * Export copy the format, flags and form data, copy instructions every time, and copy results only
 * when withContent is true. GetInstructionText joins the text of the instruction runs, and
 * IContentElement exposes only the results.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a Word field.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The field constists of two parts separated by a <see cref="SpecialCharacterType.FieldSeparator"/>,
    /// and the whole field is closed by <see cref="SpecialCharacterType.FieldEnd"/>.
    /// </para>
    /// </remarks>
    internal sealed partial class Field : Inline, IContentElement, IFormatResolving
    {
        bool isComplex;
        CharacterFormat characterFormat;
        FieldType fieldType;
        FormFieldData formData;
        bool isDirty;
        bool isLocked;
        InlineCollection instructionInlines;
        InlineCollection resultInlines;

        /// <summary>
        /// Initializes a new instance of <see cref="Field"/>.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="type"/> is TOC, TOA, Index or Bibliography.</exception>
        public Field(DocumentCore document, FieldType type)
            : base(document)
        {
            // All other constructors chain here, so every one of them rejects these four types.
            if (type == FieldType.TOC || type == FieldType.TOA || type == FieldType.Index || type == FieldType.Bibliography)
                throw new ArgumentException("Use other constructors for the TOC, TOA, Index fields.");

            this.CharacterFormat = new CharacterFormat();
            // Instruction inlines accept only runs, nested fields, bookmark starts and ends,
            // special characters and preserved inlines.
            instructionInlines = new InlineCollection(this, new[] { ElementType.Run, ElementType.Field, ElementType.BookmarkStart, ElementType.BookmarkEnd, ElementType.SpecialCharacter, ElementType.PreservedInline });
            this.IsDirty = false;
            this.IsLocked = false;
            resultInlines = new InlineCollection(this, System.Array.Empty<ElementType>());

            // formData starts null, so assigning through the property creates matching data for
            // the form field types.
            this.FieldType = type;

            // New fields are complex by default.
            this.isComplex = true;
        }

        /// <exception cref="ArgumentException"><paramref name="type"/> is TOC, TOA, Index or Bibliography.</exception>
        public Field(DocumentCore document, FieldType type, params Inline[] instructions)
            : this(document, type)
        {
            foreach (var inline in instructions)
            {
                this.InstructionInlines.Add(inline);
            }
        }

        /// <exception cref="ArgumentException"><paramref name="type"/> is TOC, TOA, Index or Bibliography.</exception>
        public Field(DocumentCore document, FieldType type, IEnumerable<Inline> instructions, params Inline[] results)
            : this(document, type)
        {
            foreach (var inline in instructions)
            {
                this.InstructionInlines.Add(inline);
            }

            foreach (var inline in results)
            {
                this.ResultInlines.Add(inline);
            }
        }

        /// <exception cref="ArgumentException"><paramref name="type"/> is TOC, TOA, Index or Bibliography.</exception>
        public Field(DocumentCore document, FieldType type, IEnumerable<Inline> instructions, IEnumerable<Inline> results)
            : this(document, type)
        {
            foreach (var inline in instructions)
            {
                this.InstructionInlines.Add(inline);
            }

            foreach (var inline in results)
            {
                this.ResultInlines.Add(inline);
            }
        }

        /// <exception cref="ArgumentException"><paramref name="type"/> is TOC, TOA, Index or Bibliography.</exception>
        public Field(DocumentCore document, FieldType type, string instructionText, params Inline[] results)
            : this(document, type)
        {
            // A null or empty instruction string adds no run and leaves the instruction collection
            // empty; the same holds for the other string constructors.
            if (!String.IsNullOrEmpty(instructionText))
                this.InstructionInlines.Add(new Run(document, instructionText));
            foreach (var inline in results)
            {
                this.ResultInlines.Add(inline);
            }
        }

        /// <exception cref="ArgumentException"><paramref name="type"/> is TOC, TOA, Index or Bibliography.</exception>
        public Field(DocumentCore document, FieldType type, string instructionText, IEnumerable<Inline> results)
            : this(document, type)
        {
            if (!String.IsNullOrEmpty(instructionText))
                this.InstructionInlines.Add(new Run(document, instructionText));
            foreach (var inline in results)
            {
                this.ResultInlines.Add(inline);
            }
        }

        /// <exception cref="ArgumentException"><paramref name="type"/> is TOC, TOA, Index or Bibliography.</exception>
        public Field(DocumentCore document, FieldType type, string instructionText, string resultText)
            : this(document, type)
        {
            if (!String.IsNullOrEmpty(instructionText))
                this.InstructionInlines.Add(new Run(document, instructionText));
            if (!String.IsNullOrEmpty(resultText))
                this.ResultInlines.Add(new Run(document, resultText));
        }


        public override ElementType ElementType
        {
            get { return ElementType.Field; }
        }

        internal bool IsComplex
        {
            get { return this.isComplex; }
            set
            {
                this.isComplex = value;
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="value"/> for CharacterFormat is null.</exception>
        public CharacterFormat CharacterFormat
        {
            get { return this.characterFormat; }
            set
            {
                // Together with the constructor, this check keeps CharacterFormat non-null, which
                // CloneElement, Export and GetCharacterFormat rely on.
                if (value == null)
                    throw new ArgumentNullException();

                // Avoid resetting the same object.
                if (value == this.characterFormat)
                    return;

                // The old format stops resolving through this field and the new one starts.
                if (this.characterFormat != null)
                    this.characterFormat.Resolving = null;
                value.Resolving = this;
                this.characterFormat = value;
            }
        }

        public FieldType FieldType
        {
            get { return this.fieldType; }
            internal set
            {
                this.fieldType = value;
                // Changing the type rebuilds FormData to match.
                this.InitFormData();
            }
        }

        public FormFieldData FormData
        {
            get { return this.formData; }
            internal set { this.formData = value; }
        }

        public InlineCollection InstructionInlines
        {
            get { return instructionInlines; }
        }

        public bool IsDirty
        {
            get { return this.isDirty; }
            set
            {
                this.isDirty = value;
            }
        }

        public bool IsLocked
        {
            get { return this.isLocked; }
            set
            {
                this.isLocked = value;
            }
        }

        public InlineCollection ResultInlines
        {
            get { return resultInlines; }
        }

        void InitFormData()
        {
            // Data of the right kind is kept, so setting the same form type again keeps its
            // values. Any non-form type sets the data to null.
            switch (this.fieldType)
            {
                case FieldType.FormCheckBox:
                    if (!(this.formData is FormCheckBoxData))
                        this.formData = new FormCheckBoxData(this);
                    break;
                case FieldType.FormDropDown:
                    if (!(this.formData is FormDropDownData))
                        this.formData = new FormDropDownData(this);
                    break;
                case FieldType.FormText:
                    if (!(this.formData is FormTextData))
                        this.formData = new FormTextData(this);
                    break;
                default:
                    this.formData = null;
                    break;
            }
        }

        protected override Element CloneElement(bool withContent)
        {
            // The new field already gets form data of the matching kind from its constructor, and
            // CopyFrom then fills it from this field.
            var result = new Field(this.Document, this.FieldType);
            result.CharacterFormat = this.CharacterFormat.Clone();
            result.Revision = this.Revision?.Clone();
            result.IsDirty = this.IsDirty;
            result.IsLocked = this.IsLocked;
            if (result.FormData != null)
                result.FormData.CopyFrom(this.FormData);

            // Instruction inlines are deep-cloned every time; withContent only decides whether
            // results are cloned too.
            foreach (var inline in this.InstructionInlines)
            {
                result.InstructionInlines.Add(inline.Clone(true));
            }
            if (withContent)
            {
                foreach (var inline in this.ResultInlines)
                {
                    result.ResultInlines.Add(inline.Clone(true));
                }
            }
            return result;
        }

        /// <summary>
        /// Hides the base Clone so that callers get a Field back.
        /// </summary>
        public new Field Clone(bool withContent)
        {
            return (Field)this.CloneElement(withContent);
        }

        internal override CharacterFormat GetCharacterFormat()
        {
            // Use the format of the last result inline that has one, otherwise the field's own format.
            CharacterFormat tocCf = null;
            // Example: results whose formats are A, none and B give B.
            foreach (var inline in this.resultInlines)
            {
                var inlineCf = inline.GetCharacterFormat();
                if (inlineCf != null)
                    tocCf = inlineCf;
            }

            if (tocCf != null)
                return tocCf;
            else
                return this.characterFormat;
        }

        internal override Element Export(ImportSession session, bool withContent)
        {
            // Works like CloneElement, but builds the field in the session's destination document
            // and exports the format through the session. Revision is not carried over here.
            var result = new Field(session.DestinationDocument, this.FieldType);
            result.CharacterFormat = (CharacterFormat)this.CharacterFormat.Export(session);
            result.IsDirty = this.IsDirty;
            result.IsLocked = this.IsLocked;
            if (result.FormData != null)
                result.FormData.CopyFrom(this.FormData);

            // The field elements are always exported recursively.

            foreach (var inline in this.InstructionInlines)
            {
                result.InstructionInlines.Add((Inline)inline.Export(session, true));
            }

            if (withContent)
            {
                foreach (var inline in this.ResultInlines)
                {
                    result.ResultInlines.Add((Inline)inline.Export(session, true));
                }
            }

            return result;
        }

        public string GetInstructionText()
        {
            // Only Run text is collected. Special characters, bookmarks and preserved inlines are
            // skipped, and any other inline, such as a nested field, ends the text. Example: runs
            // "AB" and "CD" around a bookmark give "ABCD", but a nested field placed before "CD"
            // gives "AB".
            CharBuffer buf = new CharBuffer();
            foreach (var inline in instructionInlines)
            {
                if (inline is Run)
                {
                    buf.Append((inline as Run).Chars, 0, (inline as Run).Chars.Length);
                }
                else if (inline is SpecialCharacter || inline is BookmarkStart
                    || inline is BookmarkEnd || inline is PreservedInline)
                {
                }
                else
                    break;
            }
            return buf.ToString();
        }

        IEnumerable<ElementCollection> IContentElement.Content
        {
            // Only result inlines are reported as content, so GetChildElements and other walks
            // through IContentElement never see instruction inlines.
            get { return new ElementCollection[] { resultInlines }; }
        }
    }
}
