/*
 * Restricts highlight colors to a fixed named set, converting between names, Color values and a
 * wrapper struct. HighlightColorMap keeps two dictionaries as exact inverses, and the struct's
 * conversions use them so that a color or name outside the set becomes Color.Empty, while ToString
 * turns an unmapped color into "none".
 */
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document.DocX
{
	internal struct HighlightColor
	{
		Color _color;

		public static readonly HighlightColor None;

		public static implicit operator HighlightColor(Color color)
		{
			HighlightColor highlightColor;
			highlightColor._color = (HighlightColorMap.Contains(color) ? color : Color.Empty);

			return highlightColor;
		}

		public static implicit operator HighlightColor(string color)
		{
			HighlightColor highlightColor;
			// An unknown or differently cased name, such as "Yellow", gives Color.Empty because
			// the key comparison is case-sensitive.
			highlightColor._color = HighlightColorMap.GetColor(color);

			return highlightColor;
		}

		public static explicit operator Color(HighlightColor color)
		{
			return color._color;
		}

		public override string ToString()
		{
			// A mapped color gives its key, e.g. Color.DarkBlue gives "darkBlue"; any other color
			// gives "none".
			return HighlightColorMap.GetName(this._color);
		}
	}

    /// <summary>
    /// Highlight color map
    /// </summary>
    internal static class HighlightColorMap
    {
        private static Dictionary<string, Color> colorMapA;
        private static Dictionary<Color, string> colorMapB;

        static HighlightColorMap()
        {
            colorMapA = new Dictionary<string, Color>();
            colorMapB = new Dictionary<Color, string>();

            AddColor("black", Color.Black);
            AddColor("blue", Color.Blue);
            AddColor("cyan", Color.Cyan);
            AddColor("green", Color.Green);
            AddColor("magenta", Color.Magenta);
            AddColor("red", Color.Red);
            AddColor("yellow", Color.Yellow);
            AddColor("white", Color.White);

            AddColor("darkBlue", Color.DarkBlue);
            AddColor("darkCyan", Color.DarkCyan);
            AddColor("darkGreen", Color.DarkGreen);
            AddColor("darkMagenta", Color.DarkMagenta);
            AddColor("darkRed", Color.DarkRed);
            AddColor("darkYellow", Color.DarkYellow);
            AddColor("darkGray", Color.DarkGray);
            AddColor("lightGray", Color.LightGray);
        }

        public static Color GetColor(string name)
        {
            Color color;
            return (colorMapA.TryGetValue(name, out color)) ? color : Color.Empty;
        }

        public static string GetName(Color color)
        {
            string name;
            return (colorMapB.TryGetValue(color, out name)) ? name : "none";
        }

        public static bool Contains(string name)
        {
            return colorMapA.ContainsKey(name);
        }

        public static bool Contains(Color color)
        {
            return colorMapB.ContainsKey(color);
        }

        /// <summary>
        /// Each call fills both directions; Dictionary.Add throws on a repeated name or color, so
        /// every entry must be unique in both for the maps to stay inverse and the static
        /// constructor to succeed.
        /// </summary>
        private static void AddColor(string name, Color color)
        {
            colorMapA.Add(name, color);
            colorMapB.Add(color, name);
        }
    }
}
