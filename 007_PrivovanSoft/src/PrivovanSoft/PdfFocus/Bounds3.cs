    /// <summary>
    /// Bitmap font data
    /// </summary>
    internal sealed class Bounds3
    {
        /// <summary>
        /// Codepage of the charscters in the bitmap (multiple codepages could be defined in one bitmap font).
        /// </summary>
        public int Top;

        /// <summary>
        /// Font ID in the codepage.
        /// </summary>
        public int Left;

        /// <summary>
        /// Character width for given codepage and font id.
        /// </summary>
        public int Width;

        /// <summary>
        /// Character height for given codepage and font id.
        /// </summary>
        public int Height;

        /// <summary>
        /// Character pitches for given codepage and font id.
        /// </summary>
        public int[] Samples;

        /// <summary>
        /// Bitmap font size (for deleting the font)
        /// </summary>
        public int Length;

        /// <summary>
        /// Note the order: id goes to Left and codepage goes to Top.
        /// </summary>
        public Bounds3(int id, int codepage)
        {
            this.Left = id;
            this.Top = codepage;
        }

        /// <summary>
        /// Samples is not included in the text output, so the output ends with an empty
        /// "PitchesLength:" label.
        /// </summary>
        public override string ToString()
        {
            return
                 "CodePage: " + this.Top.ToString() + "  " +
                 "FontId: " + this.Left.ToString() + "  " +
                 "CharWidth: " + this.Width.ToString() + "  " +
                 "CharHeight: " + this.Height.ToString() + "  " +
                 "BitmapSize: " + this.Length.ToString() + "  " +
                 "PitchesLength: ";
        }
    }
