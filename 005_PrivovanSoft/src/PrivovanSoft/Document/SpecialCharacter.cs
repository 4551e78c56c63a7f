/*
 * Inline element for a special character of a given type. It carries its own character format and
 * a collection of display inlines limited to runs, shapes, shape groups and pictures. The public
 * constructor refuses absolute tabs, while the internal one leaves the type for the copying code
 * to assign, which is how Clone and Export keep any type. Layout turns each instance into a
 * SpecialCharacterFrame.
 */
#region using
using PrivovanSoft.Document.Pagination;
#endregion

namespace PrivovanSoft.Document
{
    internal partial class SpecialCharacter : Inline, IFormatResolving
    {
        #region private Fields

        private SpecialCharacterType characterType;
        private CharacterFormat characterFormat;
        private InlineCollection displayInlines;

        #endregion

        /// <summary>
        /// Builds the display collection and then the format. The character type stays at its
        /// default value until a caller assigns it.
        /// </summary>
        internal SpecialCharacter(DocumentCore document) : base(document)
        {
            displayInlines = new InlineCollection(this, new ElementType[]
                    {
                        ElementType.Run, ElementType.Shape, ElementType.ShapeGroup, ElementType.Picture
                    });
            // we must init AFTER base();
            this.CharacterFormat = new CharacterFormat();
        }

        /// <summary>
        /// Runs the internal constructor first and then validates. AbsoluteTab throws
        /// ArgumentException, so such characters come only from the internal constructor path or
        /// the protected setter.
        /// </summary>
        public SpecialCharacter(DocumentCore document, SpecialCharacterType characterType)
            : this(document)
        {
            //setting up some properties
            if (characterType == SpecialCharacterType.AbsoluteTab)
                throw new System.ArgumentException("You cannot insert an absolute tab manually");
            
            this.characterType = characterType;
        }
        
        #region Properties

        public override ElementType ElementType
        {
            get { return ElementType.SpecialCharacter; }
        }

        public SpecialCharacterType CharacterType
        {
            get { return this.characterType; }
            protected set { this.characterType = value; }
        }

        public CharacterFormat CharacterFormat
        {
            get { return this.characterFormat; }
            // Takes ownership of the new format. A null value throws, and assigning the current
            // format does nothing. Otherwise the old format is detached by clearing its Resolving,
            // and the new format then points back at this character.
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();
                if (value == this.characterFormat)
                    return;

                if (this.characterFormat != null)
                    this.characterFormat.Resolving = null;
                value.Resolving = this;
                this.characterFormat = value;
            }
        }

        internal InlineCollection DisplayInlines
        {
            get { return displayInlines; }
        }
        
        #endregion


        #region Export data overrides

        protected override Element CloneElement(bool withContent)
        {
            // Clone and Export go through the internal constructor, so an AbsoluteTab is
            // kept. Display inlines are not copied.
            return new SpecialCharacter(Document)
            {
                characterType = CharacterType,
                CharacterFormat = CharacterFormat.Clone(),
                Revision = this.Revision?.Clone()
            };
        }

        public SpecialCharacter Clone()
        {
            return (SpecialCharacter)CloneElement(true);
        }

        /// <summary>
        /// Unlike CloneElement, this does not carry the revision into the destination document. The
        /// format is exported through the session rather than cloned, and display inlines are not
        /// copied.
        /// </summary>
        internal override Element Export(ImportSession session, bool copyContent)
        {
            return new SpecialCharacter(session.DestinationDocument) { characterType = this.CharacterType, CharacterFormat = (CharacterFormat)this.CharacterFormat.Export(session) };
        }
        #endregion


        internal override FrameBase CreateFrame(FramesContainer container, FormatState state)
        {
            return new SpecialCharacterFrame(container,this, state);
        }

        /// <summary>
        /// Returns the format object itself, not a copy.
        /// </summary>
        internal override CharacterFormat GetCharacterFormat()
        {
            return this.characterFormat;
        }
    }
}
