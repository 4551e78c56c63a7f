/*
 * Resolves color names to Color values without regard to case. The static constructor fills one
 * dictionary with lowercase keys once, and GetColor and Contains lowercase the incoming name
 * before they look it up.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.DocX
{
    internal static class ColorMap
    {
        /// <summary>
        /// All keys are lowercase, and lookups depend on that because only the query is lowercased.
        /// </summary>
        static Dictionary<string, Color> _name2color;

        public static Color GetColor(string name)
        {
            Color color;
            // A null name throws on ToLower, and an unknown name yields Color.Empty rather than an
            // exception.
            if (_name2color.TryGetValue(name.ToLower(), out color)) return color;
            return Color.Empty;
        }

        public static bool Contains(string name)
        {
            return _name2color.ContainsKey(name.ToLower());
        }

        /// <summary>
        /// Runs once before the first member access, so the map is already filled when GetColor or
        /// Contains reads it.
        /// </summary>
        static ColorMap()
        {
            _name2color = new Dictionary<string, Color>();
            AddColor("black", Color.Black);
            AddColor("blue", Color.Blue);
            AddColor("cyan", Color.Cyan);
            AddColor("green", Color.DarkGreen);
            AddColor("magenta", Color.Magenta);
            AddColor("red", Color.Red);
            AddColor("yellow", Color.Yellow);
            AddColor("white", Color.White);
            AddColor("darkblue", Color.DarkBlue);
            AddColor("darkcyan", Color.DarkCyan);
            AddColor("darkgreen", Color.DarkGreen);
            AddColor("darkmagenta", Color.DarkMagenta);
            AddColor("darkred", Color.DarkRed);
            AddColor("darkyellow", Color.DarkYellow);
            AddColor("gray", Color.DarkGray);
            AddColor("darkgray", Color.DarkGray);
            AddColor("lightgray", Color.LightGray);
            AddColor("silver", new Color(-4144960));
            AddColor("maroon", new Color(-8388608));
            AddColor("purple", new Color(-8388480));
            AddColor("fuchsia", new Color(-65281));
            AddColor("lime", new Color(-16711936));
            AddColor("olive", new Color(-8355840));
            AddColor("navy", new Color(-16777088));
            AddColor("teal", new Color(-16744320));
            AddColor("aqua", new Color(-16711681));
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated name, so each name can be registered only once.
        /// Several names may share one color, as gray and darkgray do.
        /// </summary>
        private static void AddColor(string name, Color color)
        {
            _name2color.Add(name, color);
        }
    }
}
