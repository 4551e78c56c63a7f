/*
 * Collects built-in and custom style entries in a hashed array and serializes them in index order.
 * The two add methods return the index AddValue hands back. GetXFIndex maps such an index to the
 * style's XF index, and StoreData appends each style's bytes, passing along the XF list the
 * constructor received.
 */
using cyvera.Collections;

namespace cyvera.Core
{
    internal class StyleList : HashedArray
    {
        private IXFList xfList;
        public StyleList(IXFList ixfList)
        {
            xfList = ixfList;
        }

        public int AddBuiltin(byte builtin, int level)
        {
            StyleValue style = new StyleValue(builtin, level);
            return AddValue(style);
        }

        public int AddCustom(string customName, int xfIndex)
        {
            StyleValue style = new StyleValue(customName, xfIndex);
            return AddValue(style);
        }

        public new StyleValue this[int index]
        {
            get
            {
                return base[index] as StyleValue;
            }
        }

        public int GetXFIndex(int stlIndex)
        {
            StyleValue st = this[stlIndex];
            // An entry that is not a StyleValue makes the indexer's as-cast yield null, and that
            // case maps to XF index 0.
            if (st == null) return 0;
            return st.XFIndex;
        }

        public void StoreData(BlobList buf, XlFileFormat format)
        {
            int nLimit = Count;
            for (int n = 0; n < nLimit; n++)
            {
                StyleValue st = this[n];
                buf.Append(st.GetData(format, xfList));
            }
        }
    }
}
