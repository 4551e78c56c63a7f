/*
 * Looks up colors by name, case-insensitively, from a fixed table built once in the static
 * constructor. Names are stored in lower case and callers' names are lowered with ToLower before
 * lookup, so any capitalization matches.
 */
using System;
using System.Collections.Generic;


namespace PrivovanSoft.Document.DocX
{
    internal static class ColorMap
    {
        private static Dictionary<string, Color> Colors;

        static ColorMap()
        {
            Colors = new Dictionary<string, Color>();
            Add("black", Color.Black);
            Add("blue", Color.Blue);
            Add("cyan", Color.Cyan);
            Add("green", Color.DarkGreen);
            Add("magenta", Color.Magenta);
            Add("red", Color.Red);
            Add("yellow", Color.Yellow);
            Add("white", Color.White);

            Add("darkblue", Color.DarkBlue);
            Add("darkcyan", Color.DarkCyan);
            Add("darkgreen", Color.DarkGreen);
            Add("darkmagenta", Color.DarkMagenta);
            Add("darkred", Color.DarkRed);
            Add("darkyellow", Color.DarkYellow);
            Add("darkgray", Color.DarkGray);
            Add("darkgrey", Color.DarkGray);
            Add("lightgray", Color.LightGray);
            Add("lightgrey", new Color(-4144960));
            Add("maroon", new Color(-8388608));
            Add("purple", new Color(-8388480));
            Add("fuchsia", new Color(-65281));
            Add("lime", new Color(-16711936));
            Add("olive", new Color(-8355840));
            Add("navy", new Color(-16777088));
            Add("teal", new Color(-16744320));
            Add("aqua", new Color(-16711681));
        }

        public static Color GetColor(String sourceName)
        {
            // An unknown name yields Color.Empty rather than throwing; a null name throws
            // NullReferenceException from ToLower, which uses the current culture.
            if (Colors.TryGetValue(sourceName.ToLower(), out Color color))
                return color;

            return Color.Empty;
        }

        public static Boolean Contains(String sourceName)
        {
            return Colors.ContainsKey(sourceName.ToLower());
        }

        private static void Add(String name, Color color)
        {
            // Dictionary.Add throws on a repeated name, which would fail the static constructor
            // and leave ColorMap unusable; each name here is distinct, and the grey and gray
            // spellings are separate keys.
            Colors.Add(name, color);
        }
    }
}
