using System;
using System.Runtime.CompilerServices;

namespace cyvera.Spreadsheet
{
    /// <summary>
    /// Represents header and footer setting for worksheet.
    /// </summary>
    public class SheetHeaderFooter
    {
        /// <summary>
        /// A new instance has every flag false and every text null. Every field takes part in
        /// Equals and GetHashCode, so adding a field means updating both.
        /// </summary>
        private bool alignWithMargins;
        private bool differentFirst;
        private bool differentOddEven;
        private bool scaleWithDoc;
        private string evenFooter;
        private string evenHeader;
        private string firstFooter;
        private string firstHeader;
        private string footer;
        private string header;

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetHeaderFooter"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SheetHeaderFooter()
            : base()
        {
        }

        /// <summary>
        /// Specifies whether to align this header/footer with the margins.
        /// </summary>
        /// <value>
        /// The align with margins.
        /// </value>
        public bool AlignWithMargins
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.alignWithMargins;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.alignWithMargins = value;
            }
        }

        /// <summary>
        /// Specifies if the header and footer should differentiate on the first page. 
        /// The actual text for each of these are contained within the firstFooter and firstHeader properties.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the header and footer using a different first property; otherwise, <c>false</c>.
        /// </value>
        public bool DifferentFirst
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.differentFirst;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.differentFirst = value;
            }
        }

        /// <summary>
        /// Specifies if the header and footer should differentiate on odd and even pages.
        /// The actual text for each of these are contained within the evenFooter and evenHeader properties.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the header and footer using a different odd-even property; otherwise, <c>false</c>.
        /// </value>
        public bool DifferentOddEven
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.differentOddEven;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.differentOddEven = value;
            }
        }

        /// <summary>
        /// Specifies whether to scale a header and footer with the document.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the header and footer should be scaled with the document; otherwise, <c>false</c>.
        /// </value>
        public bool ScaleWithDoc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.scaleWithDoc;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.scaleWithDoc = value;
            }
        }

        /// <summary>
        /// Represents the even page footer when the evenAndOdd is true on an Excel document.
        /// </summary>
        /// <value>
        /// The even footer.
        /// </value>
        public string EvenFooter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.evenFooter; 
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                this.evenFooter = value; 
            }
        }

        /// <summary>
        /// Represents the even page header when the evenAndOdd is true on an Excel document.
        /// </summary>
        /// <value>
        /// The even header.
        /// </value>
        public string EvenHeader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.evenHeader; 
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                this.evenHeader = value; 
            }
        }

        /// <summary>
        /// Represents the first page footer when the different first mode is true on an Excel document.
        /// </summary>
        /// <value>
        /// The first footer.
        /// </value>
        public string FirstFooter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.firstFooter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                this.firstFooter = value;
            }
        }

        /// <summary>
        /// Represents the first page header when the different first mode is true on an Excel document.
        /// </summary>
        /// <value>
        /// The first header.
        /// </value>
        public string FirstHeader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.firstHeader;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                this.firstHeader = value;
            }
        }

        /// <summary>
        /// Represents the odd page footer when the evenAndOdd is true on an Excel document. Represents all pages
        /// if evenAndOdd is false.
        /// </summary>
        /// <value>
        /// The footer.
        /// </value>
        public string Footer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.footer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                this.footer = value;
            }
        }

        /// <summary>
        /// Represents the odd page header when the evenAndOdd is true on an Excel document. Represents all pages
        /// if evenAndOdd is false.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public string Header
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.header;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                this.header = value;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // Uses "as" rather than an exact type check, so an instance of a derived class can
            // compare equal to this one. Null and other types return false.
            SheetHeaderFooter c = obj as SheetHeaderFooter;
            if (c == null)
                return false;
            if (this.alignWithMargins != c.alignWithMargins || this.differentFirst != c.differentFirst || this.differentOddEven != c.differentOddEven)
                return false;
            // String != compares by value, so two separately built texts with the same characters
            // are equal. A null text differs from an empty one.
            if (this.evenFooter != c.evenFooter)
                return false;
            if (this.evenHeader != c.evenHeader)
                return false;
            if (this.firstFooter != c.firstFooter || this.firstHeader != c.firstHeader || this.footer != c.footer || this.header != c.header)
                return false;
            // The last field checked. Dropping it here would let unequal objects compare equal
            // while their hashes differ.
            return (this.scaleWithDoc == c.scaleWithDoc);
        }

        /// <summary>
        /// XOR of every field keeps equal objects at equal hashes. True hashes to 1 and false to 0,
        /// so two flags both true give 1 ^ 1 = 0, the same as both false. Identical texts in two
        /// fields cancel out the same way. Such cases only collide and do not break equality.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Every field is settable, so setting any property changes the hash. An instance held
            // as a dictionary key or in a hash set should not be changed while stored.
            return this.alignWithMargins.GetHashCode() ^
                this.differentFirst.GetHashCode() ^
                this.differentOddEven.GetHashCode() ^
                (this.evenFooter == null ? 0 : this.evenFooter.GetHashCode()) ^
                (this.evenHeader == null ? 0 : this.evenHeader.GetHashCode()) ^
                (this.firstFooter == null ? 0 : this.firstFooter.GetHashCode()) ^
                (this.firstHeader == null ? 0 : this.firstHeader.GetHashCode()) ^
                (this.footer == null ? 0 : this.footer.GetHashCode()) ^
                (this.header == null ? 0 : this.header.GetHashCode()) ^
                this.scaleWithDoc.GetHashCode();
        }
    }
}
