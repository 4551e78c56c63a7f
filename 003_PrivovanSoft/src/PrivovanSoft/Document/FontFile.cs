/*
 * Wraps an embedded font handle, exposing its style properties, character coverage and equality by
 * handle identity.
 */
namespace PrivovanSoft.Document
{
    public sealed class FontFile : System.IEquatable<FontFile>
    {
        readonly EmbeddedFont font;

        internal FontFile(EmbeddedFont font)
        {
            this.font = font;
        }

        internal EmbeddedFont GetHandle() => font;

        public string FamilyName => font.GetFamilyName();

        public bool Italic => font.IsItalic();

        public int Stretch => font.GetStretch();

        public int Weight => font.GetWeight();

        /// <summary>
        /// A null glyph index means the font lacks the character.
        /// </summary>
        public bool ContainsCharacter(int character) => font.GetGlyphIndex(character) != null;

        /// <summary>
        /// Separate wrappers of one handle instance are equal; distinct handles with identical data
        /// are not.
        /// </summary>
        public bool Equals(FontFile other) => other != null && object.ReferenceEquals(font, other.font);

        public override bool Equals(object obj) => Equals(obj as FontFile);

        public override int GetHashCode() => font.GetHashCode();

        /// <summary>
        /// Labels looked up in the string table are interleaved with the property values.
        /// </summary>
        public override string ToString() => $"{StringTable.Get(-1806954436)}{FamilyName}{StringTable.Get(-1806954457)}{Italic}{StringTable.Get(-1806954476)}{Weight}{StringTable.Get(-1806954494)}{Stretch}";
    }
}
