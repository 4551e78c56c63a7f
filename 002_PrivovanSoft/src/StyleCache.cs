/*
 * Caches deq styles under a generated string key; GetOrCreate finds a style by name or builds and
 * stores a new one. A new style uses a base bnx style from the owner's aesk() table, which is
 * created and registered with a gray 128,128,128 value if it is absent. The style then wraps a dew
 * entry in an AncestorNode. The storage key is a hash of the name and two style properties, while
 * lookup goes through the KeyFilter predicate over the stored values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class StyleCache : Dictionary<string, deq>
{
    public cns GetOwner()
    {
        return ejt;
    }

    public deq GetOrCreate(string name)
    {
        KeyFilter filter = new KeyFilter();
        filter.eka = name;
        // Searches the values, not the keys, because the dictionary key is derived from hashes
        // rather than from the name itself.
        deq style = Enumerable.FirstOrDefault<deq>((IEnumerable<deq>)Values, new Func<deq, bool>(filter.ekb));
        if (style != null)
        {
            return style;
        }
        style = new deq(GetOwner());
        cdz baseStyle = GetOwner().aesk().sjp(cav.skt(-1432502705));
        if (baseStyle == null)
        {
            baseStyle = new bnx(cav.skt(-1432502705));
            baseStyle.aekd((cdz)GetOwner().uwn<bnx>((gk)1));
            ((object)baseStyle as bnx).aebg().yun(new avc((byte)128, (byte)128, (byte)128));
            GetOwner().aesk().sjp(baseStyle);
        }
        else if (!((object)baseStyle is bnx))
        {
            baseStyle = null;
        }
        fu nodes = style.xsg();
        cns owner = GetOwner();
        deh[] content = new deh[1];
        dew entry;
        if (baseStyle != null)
        {
            cns entryOwner = GetOwner();
            djk format = new djk();
            format.yum((bnx)(object)baseStyle);
            entry = new dew(entryOwner, filter.eka, format);
        }
        else
        {
            cns entryOwner = GetOwner();
            djk format = new djk();
            format.yun(new avc((byte)128, (byte)128, (byte)128));
            entry = new dew(entryOwner, filter.eka, format);
        }
        content[0] = entry;
        nodes.Add(new AncestorNode(owner, content));
        style.xsh(cav.skt(-1432502683));
        style.xsg(cav.skt(-1432756780));
        ((ICollection<string>)style.afez()).Add(cav.skt(-1432502696));
        ((ICollection<string>)style.affb()).Add(cav.skt(-1432780611));
        style.xsk(Guid.NewGuid().ToString());
        // The key joins a fixed prefix with cpy.vhl over three hash codes; Dictionary.Add throws
        // if that key is already present.
        style.xsi(cav.skt(-1432502677) + cpy.vhl(new int[] { ((object)filter.eka).GetHashCode(), ((object)style.xsh()).GetHashCode(), ((object)style.afex()).GetHashCode() }).ToString());
        Add(style.xsi(), style);
        return style;
    }

    [Serializable]
    private sealed partial class SharedInstanceHolder
    {
        /// <summary>
        /// Creates the single shared instance stored in ejv, once, when the class is first used.
        /// </summary>
        static SharedInstanceHolder()
        {
            ejv = new SharedInstanceHolder();
        }

        public SharedInstanceHolder()
        {
        }
    }

    private sealed partial class KeyFilter
    {
        public KeyFilter()
        {
        }
    }
}
