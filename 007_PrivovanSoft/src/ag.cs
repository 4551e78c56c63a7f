using System.IO;

        #region StandartFonts

        /// <summary>
        /// Descriptor of a standard font
        /// </summary>
        internal static class StandardFontInfo
        {
            /// <summary>
            /// Name of the font
            /// </summary>
            public static string FontName = StringTable.FontNameA;

            /// <summary>
            /// Aliases of the font
            /// </summary>
            public static string[] FallbackNames = { StringTable.FontAliasA };

            /// <summary>
            /// Metrics rule of the font
            /// </summary>
            public static IResolver Metrics = RuleSets.ElementValueRule;

            /// <summary>
            /// Defaults of the font
            /// </summary>
            public static INode Provider = PropertyDefaults.PropertyDefault103;

            /// <summary>
            /// Flags of the font
            /// </summary>
            public static DisplayMode2 Options = DisplayMode2.Monospace;
        }
        #endregion

        #region StandartFonts

        /// <summary>
        /// Descriptor of an alternate standard font
        /// </summary>
        internal static class AltStandardFontInfo
        {
            /// <summary>
            /// Name of the font
            /// </summary>
            public static string AltFontName = StringTable.FontNameB;

            /// <summary>
            /// Aliases of the font
            /// </summary>
            public static string[] AltFallbackNames = { StringTable.FontAliasB1, StringTable.FontAliasB2, StringTable.FontAliasB3 };

            /// <summary>
            /// Metrics rule of the font
            /// </summary>
            public static IResolver AltMetrics = RuleSets.NodeRuleB;

            /// <summary>
            /// Defaults of the font
            /// </summary>
            public static INode AltProvider = PropertyDefaults.PropertyDefault036;

            /// <summary>
            /// Flags of the font
            /// </summary>
            public static DisplayMode2 AltOptions;
        }
        #endregion


    /// <summary>
    /// Unicode string record with an optional length prefix
    /// </summary>
    internal sealed class ListPayload : CompactUnicodeString
    {
        #region Private members data
        /// <summary>
        /// The declared length controls the prefix: -1 writes no prefix, 0 writes the text length,
        /// and a positive value writes that value.
        /// </summary>
        internal int DeclaredLength;
        #endregion

        #region Constructors

        public ListPayload() { }

        public ListPayload(string text)
            : base(text) { }

        /// <summary>
        /// Construct a record with a declared length
        /// </summary>
        /// <param name="text">Text of the record</param>
        /// <param name="declaredLength">Length written before the text</param>
        public ListPayload(string text, int declaredLength)
            : base(text)
        {
            DeclaredLength = declaredLength;
        }

        /// <summary>
        /// Construct a record from a reader
        /// </summary>
        /// <param name="reader"> Binary reader</param>
        public ListPayload(BinaryReader reader)
        {
            // The whole stream length is used as the byte budget, so the reader is expected to
            // start at the record.
            var length = (int)reader.BaseStream.Length;

            int count = reader.ReadUInt16();

            // The two bytes of the count prefix just read are taken off the remaining budget.
            length -= 2;

            Read(reader, ref length, ref count);
        }

        /// <summary>
        /// Construct a record from a reader
        /// </summary>
        /// <param name="reader"> Binary reader</param>
        /// <param name="length"> Length</param>
        /// <param name="offset"> Offset</param>
        /// <param name="flags"> Flags</param>
        /// <param name="extraLength"> Extra length</param>
        public ListPayload(BinaryReader reader, ref int length, ref int offset, ref ushort flags, ref uint extraLength)
        {
            // A prefix is read only when offset, flags and extra length are all zero; otherwise
            // the caller has already supplied the count.
            if (offset + flags + extraLength == 0)
            {
                offset = reader.ReadUInt16();

                length -= 2;
            }

            ReadBody(reader, ref length, ref offset, ref flags, ref extraLength);
        }
        #endregion
        #region Write

        /// <summary>
        /// Gets length
        /// </summary>
        public override int GetSize()
        {
            // The size counts the two-byte prefix for every value except -1, which matches the
            // writes in WriteTo.
            if (DeclaredLength == -1) 
                return base.GetSize();
            else
                return 2 + base.GetSize();
        }

        public override void WriteTo(BinaryWriter writer)
        {
            // The cast keeps only the low 16 bits, so a text or declared length over 65535 wraps.
            if (DeclaredLength == 0)
                writer.Write((ushort) Text.Length);
            else if (DeclaredLength > 0)
                writer.Write((ushort) DeclaredLength);
        
            base.WriteTo(writer);
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            return EmbeddedStrings.GetString(-1351981728) + Sanitize() + EmbeddedStrings.GetString(-1352013645);
        }
        #endregion
    }
