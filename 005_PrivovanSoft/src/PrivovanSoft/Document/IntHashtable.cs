using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Map from glyph index to character code of a font (DocumentFont.GetGlyphToCharMap); the
    /// base font maps nothing. A key not in the map reads as 0 (PrivateFont's kerning pairs).
    /// </summary>
    internal sealed class IntHashtable
    {
        private readonly Dictionary<int, int> map = new Dictionary<int, int>();

        public int this[int key]
        {
            get { return map.TryGetValue(key, out int value) ? value : 0; }
            set { map[key] = value; }
        }

        public int Size
        {
            get { return map.Count; }
        }

        public void Clear()
        {
            map.Clear();
        }

        public int[] GetKeys()
        {
            return map.Keys.ToArray();
        }

        public int[] ToOrderedKeys()
        {
            return map.Keys.OrderBy(k => k).ToArray();
        }
    }
}
