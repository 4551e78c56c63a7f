using PrivovanSoft.Document.Drawing;
namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents content that moves the cursor to an absolute position within the current line as specified by its properties when the containing paragraph is rendered.
    /// </summary>
    /// <seealso cref="SpecialCharacter" />
    /// <seealso cref="IFormatResolving" />
    internal sealed class AbsolutePositionTabCharacter : SpecialCharacter, IFormatResolving
    {
        private AbsolutePositionTabAlignment alignment;
        private AbsolutePositionTabAnchor relativeTo;
        private TabCharacterLeader leader;
        public AbsolutePositionTabCharacter(DocumentCore document, AbsolutePositionTabAlignment alignment, AbsolutePositionTabAnchor relativeTo, TabCharacterLeader leader) : base(document)
        {
            // Marks this special character as an absolute tab so that code dispatching on
            // CharacterType treats it as one.
            this.CharacterType = SpecialCharacterType.AbsoluteTab;
            this.alignment = alignment;
            this.relativeTo = relativeTo;
            this.leader = leader;
        }

        /// <summary>
        /// Gets or sets horizontal alignment of the tab stop after the absolute position tab requested by the <see cref="AbsolutePositionTabCharacter"/> element.
        /// </summary>
        public AbsolutePositionTabAlignment Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                this.alignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the location in the document from which to measure the absolute position tab position of this element.
        /// </summary>
        public AbsolutePositionTabAnchor RelativeTo
        {
            get
            {
                return this.relativeTo;
            }
            set
            {
                this.relativeTo = value;
            }
        }

        /// <summary>
        /// Gets or sets the style of dotted leader line of this absolute positional tab when it is rendered.
        /// </summary>
        public TabCharacterLeader Leader
        {
            get
            {
                return this.leader;
            }
            set
            {
                this.leader = value;
            }
        }

        /// <summary>
        /// There are no child elements, so copyContent makes no difference. The clone keeps the
        /// same document and the same three tab settings.
        /// </summary>
        protected override Element CloneElement(bool copyContent)
        {
            return new AbsolutePositionTabCharacter(this.Document, Alignment, RelativeTo, Leader) { CharacterFormat = this.CharacterFormat.Clone() };
        }

        /// <summary>
        /// Creates a deep copy of the <see cref="AbsolutePositionTabCharacter"/> object.
        /// </summary>
        /// <returns>Returns a new <see cref="AbsolutePositionTabCharacter"/>, that is an exact copy of the current <see cref="AbsolutePositionTabCharacter"/>, including the children.</returns>
        public AbsolutePositionTabCharacter Clone()
        {
            return (AbsolutePositionTabCharacter)this.CloneElement(true);
        }

        /// <summary>
        /// The copy is created in the destination document. The character format goes through
        /// Export(session) because the source format belongs to the source document.
        /// </summary>
        internal override Element Export(ImportSession session, bool keepSourceStyles)
        {
            return new AbsolutePositionTabCharacter(session.DestinationDocument, Alignment, RelativeTo, Leader) { CharacterFormat = (CharacterFormat)this.CharacterFormat.Export(session) };
        }
    }
}
