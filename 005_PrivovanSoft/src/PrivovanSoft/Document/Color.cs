using System;
using System.Globalization;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Colour of the document model: an ARGB value, or Empty (not set), or Auto (the reader's
    /// default colour, "auto" in DOCX). Empty is default(Color).
    /// </summary>
    internal struct Color : IEquatable<Color>
    {
        private const byte KindEmpty = 0;
        private const byte KindArgb = 1;
        private const byte KindAuto = 2;

        private readonly int argb;
        private readonly byte kind;

        public static readonly Color Empty = new Color();
        public static readonly Color Auto = new Color(unchecked((int)0xFF000000), KindAuto);
        public static readonly Color Transparent = new Color(0x00FFFFFF);
        public static readonly Color Black = new Color(unchecked((int)0xFF000000));
        public static readonly Color White = new Color(unchecked((int)0xFFFFFFFF));
        public static readonly Color Red = new Color(unchecked((int)0xFFFF0000));
        public static readonly Color Green = new Color(unchecked((int)0xFF00FF00));
        public static readonly Color Blue = new Color(unchecked((int)0xFF0000FF));
        public static readonly Color Yellow = new Color(unchecked((int)0xFFFFFF00));
        public static readonly Color Cyan = new Color(unchecked((int)0xFF00FFFF));
        public static readonly Color Magenta = new Color(unchecked((int)0xFFFF00FF));
        public static readonly Color DarkBlue = new Color(unchecked((int)0xFF000080));
        public static readonly Color DarkCyan = new Color(unchecked((int)0xFF008080));
        public static readonly Color DarkGreen = new Color(unchecked((int)0xFF008000));
        public static readonly Color DarkMagenta = new Color(unchecked((int)0xFF800080));
        public static readonly Color DarkRed = new Color(unchecked((int)0xFF800000));
        public static readonly Color DarkYellow = new Color(unchecked((int)0xFF808000));
        public static readonly Color Gray = new Color(unchecked((int)0xFF808080));
        public static readonly Color DarkGray = new Color(unchecked((int)0xFF808080));
        public static readonly Color LightGray = new Color(unchecked((int)0xFFC0C0C0));

        private Color(int argb, byte kind)
        {
            this.argb = argb;
            this.kind = kind;
        }

        /// <summary>
        /// A colour from its ARGB value; -16777216 (0xFF000000) is opaque black.
        /// </summary>
        public Color(int argb) : this(argb, KindArgb)
        {
        }

        /// <summary>
        /// An opaque colour from its red, green and blue parts (0 to 255 each).
        /// </summary>
        public Color(int red, int green, int blue) : this(255, red, green, blue)
        {
        }

        public Color(int alpha, int red, int green, int blue)
            : this((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF), KindArgb)
        {
        }

        /// <summary>
        /// An opaque colour from its hexadecimal text, "#RRGGBB" or "RRGGBB".
        /// </summary>
        public Color(string hex)
            : this(unchecked((int)0xFF000000) | int.Parse(hex.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture), KindArgb)
        {
        }

        public byte A { get { return (byte)(this.argb >> 24); } }

        public byte R { get { return (byte)(this.argb >> 16); } }

        public byte G { get { return (byte)(this.argb >> 8); } }

        public byte B { get { return (byte)this.argb; } }

        public bool IsEmpty { get { return this.kind == KindEmpty; } }

        public bool IsAuto { get { return this.kind == KindAuto; } }

        /// <summary>
        /// Whether the colour was set at all (Auto counts as set, Empty does not).
        /// </summary>
        public bool IsAssigned { get { return this.kind != KindEmpty; } }

        public int ToArgb()
        {
            return this.argb;
        }

        /// <summary>
        /// "#RRGGBB", the form the string constructor reads.
        /// </summary>
        public override string ToString()
        {
            return "#" + (this.argb & 0xFFFFFF).ToString("X6", CultureInfo.InvariantCulture);
        }

        public static bool operator ==(Color left, Color right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Color left, Color right)
        {
            return !left.Equals(right);
        }

        public bool Equals(Color other)
        {
            return this.kind == other.kind && (this.kind == KindEmpty || this.argb == other.argb);
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this.Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            return this.kind == KindEmpty ? 0 : this.argb ^ this.kind;
        }
    }
}
