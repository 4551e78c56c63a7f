/*
 * Restricts highlight colors to a fixed set of named values kept in two dictionaries, one from
 * name to color and one from color to name. HighlightColor wraps a Color that is either from that
 * set or Color.Empty. It converts implicitly from a Color or a name and prints its name through
 * ToString.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.DocX
{
    internal static class HighlightColorMap
    {
        static Dictionary<string, Color> _name2color;
        /// <summary>
        /// Reverse map used by GetName and Contains(Color), so a stored color can be written back
        /// as its name.
        /// </summary>
        static Dictionary<Color, string> _color2name;

        public static Color GetColor(string name)
        {
            Color color;
            // The lookup is case-sensitive, so "darkBlue" matches but "darkblue" returns
            // Color.Empty.
            if (_name2color.TryGetValue(name, out color)) return color;
            return Color.Empty;
        }

        public static string GetName(Color color)
        {
            string name;
            if (_color2name.TryGetValue(color, out name)) return name;
            // Any color not in the set is named "none".
            return "none";
        }

        public static bool Contains(string name)
        {
            return _name2color.ContainsKey(name);
        }

        public static bool Contains(Color color)
        {
            return _color2name.ContainsKey(color);
        }

        static HighlightColorMap()
        {
            _name2color = new Dictionary<string, Color>();
            _color2name = new Dictionary<Color, string>();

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

        /// <summary>
        /// Both Adds throw on duplicates, so every name and every color in the set must be
        /// distinct.
        /// </summary>
        private static void AddColor(string name, Color color)
        {
            _name2color.Add(name, color);
            _color2name.Add(color, name);
        }
    }

    internal struct HighlightColor
    {
        Color _color;

        public static implicit operator HighlightColor(Color color)
        {
            HighlightColor item;

            // A color outside the set collapses to Color.Empty instead of being kept.
            if (HighlightColorMap.Contains(color))
                item._color = color;
            else
                item._color = Color.Empty;

            return item;
        }

        public static implicit operator HighlightColor(string name)
        {
            HighlightColor item;

            // An unknown name also gives Color.Empty.
            item._color = HighlightColorMap.GetColor(name);

            return item;
        }

        public static explicit operator Color(HighlightColor hc)
        {
            return hc._color;
        }

        /// <summary>
        /// Nothing assigns this field, so it holds the struct's default value.
        /// </summary>
        public static readonly HighlightColor None;

        static HighlightColor()
        {
        }

        public override string ToString()
        {
            return HighlightColorMap.GetName(_color);
        }
    }
}
