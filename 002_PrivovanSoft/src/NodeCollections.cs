/*
 * Typed node collections that check or route what is put into them. UniqueKeyCollection refuses an
 * item whose key already matches one it holds. VisualLayerCollection and SingleTypeCollection take
 * a node of their own element type directly while they are empty. They also wrap certain other
 * node types in a new element and pass every remaining node to the object returned by vev().
 * ResourceCollection keeps a table reached through vev().utp().aesl(), and a registry, in step
 * with its inserts and removals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class UniqueKeyCollection : dfn<dfu>
{
    internal UniqueKeyCollection(cnh owner) : base(owner, new buq[] { (buq)2 })
    {
    }

    /// <summary>
    /// Returns the first held item that the KeyMatcher predicate enl accepts for the given key, or
    /// null when none does.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("acfr")]
    public dfu this[vx key]
    {
        get
        {
            KeyMatcher matcher = new KeyMatcher();
            matcher.enk = key;
            return Enumerable.FirstOrDefault<dfu>((IEnumerable<dfu>)this, new Func<dfu, bool>(matcher.enl));
        }
    }

    protected override void Insert(int index, cnh item)
    {
        // Rejects a duplicate by looking up the item's affs() key through the indexer before the
        // base insert, so the collection is left unchanged when the exception is thrown.
        if (this[((object)item as dfu).affs()] != null)
        {
            throw new InvalidOperationException(cav.skt(-1432502441));
        }
        base.Insert(index, item);
    }

    private sealed partial class KeyMatcher
    {
        public KeyMatcher()
        {
        }
    }
}

internal sealed class VisualLayerCollection : dfn<dle>
{
    internal VisualLayerCollection(cnh owner) : base(owner, new buq[] { (buq)6 })
    {
    }

    internal override cwh Resolve(cnh node, cfn position)
    {
        // Once the collection holds anything, placement is left to the base implementation; the
        // cases below apply only to an empty collection.
        if (Count > 0)
        {
            return base.Resolve(node, position);
        }
        if ((object)node is dle)
        {
            // The node is given null through utp before it is added itself, and its own uto()
            // becomes the resulting position.
            node.utp((cpo)null);
            Add((dle)(object)node);
            return node.uto();
        }
        if ((object)node is deh || (object)node is bhd || (object)node is bnh)
        {
            // Other node kinds are wrapped: a new dle is built from the node's utp() value and
            // added, and the node is placed inside it at layer.uto().wic().
            dle layer = new dle(node.utp());
            Add(layer);
            return layer.__n9fc5d3a9c8366d9ec7800845(node, layer.uto().wic());
        }
        // Any other type is handed to vev() with the original position unchanged.
        return vev().__n9fc5d3a9c8366d9ec7800845(node, position);
    }
}

internal sealed class RegexHitProvider
{
}

internal sealed class AncestorNode : bhd, bqp, bfv
{
}

internal sealed class TypeUniqueSelector
{
}

internal sealed class SingleTypeCollection : dfn<ux>
{
    internal SingleTypeCollection(cnh owner) : base(owner, new buq[] { (buq)1 })
    {
    }

    internal override cwh Resolve(cnh node, cfn position)
    {
        if (Count > 0)
        {
            return base.Resolve(node, position);
        }
        if ((object)node is ux)
        {
            node.utp((cpo)null);
            Add((ux)(object)node);
            return node.uto();
        }
        // Unlike VisualLayerCollection, dle nodes are wrapped here too, each inside a new ux.
        if ((object)node is deh || (object)node is bhd || (object)node is bnh || (object)node is dle)
        {
            ux wrapper = new ux(node.utp());
            Add(wrapper);
            return wrapper.__n9fc5d3a9c8366d9ec7800845(node, wrapper.uto().wic());
        }
        return vev().__n9fc5d3a9c8366d9ec7800845(node, position);
    }
}

internal abstract class TreeNode
{
}

internal sealed partial class ResourceCollection : dfn<deh>
{
    /// <summary>
    /// An empty kinds array falls back to the shared default list nof, which the static constructor
    /// fills.
    /// </summary>
    internal ResourceCollection(cnh owner, params buq[] kinds) : base(owner, kinds.Length == 0 ? nof : kinds)
    {
    }

    static ResourceCollection()
    {
        nof = new buq[] { (buq)12, (buq)8, (buq)9, (buq)10, (buq)11, (buq)14, (buq)15, (buq)16, (buq)13, (buq)18, (buq)20, (buq)17 };
    }

    protected override void RemoveAt(int index)
    {
        // The item is read before the base removal so that its table entry and its registration
        // can be undone first.
        deh item = this[index];
        if ((object)item is bkg)
        {
            bkg primary = (bkg)(object)item;
            cns document = vev().utp();
            xf entry = document.aesl().mjf(primary.pun());
            if (entry != null)
            {
                // Clears only this item's slot; the entry is dropped from the table only when its
                // other slot, acyt(), is empty as well.
                entry.ifr((bkg)null);
                if (entry.acyt() == null)
                {
                    document.aesl().Remove(entry);
                }
            }
        }
        else if ((object)item is cbl)
        {
            cbl secondary = (cbl)(object)item;
            cns document = vev().utp();
            xf entry = document.aesl().mjf(secondary.slz());
            if (entry != null)
            {
                // Mirrors the bkg case: the cbl slot is cleared, and the entry is removed once
                // acys() is also null.
                entry.ifr((cbl)null);
                if (entry.acys() == null)
                {
                    document.aesl().Remove(entry);
                }
            }
        }
        // A registered afer() value is handed to uqd and then cleared on the item.
        if (item.afer() != null)
        {
            item.utp().aesr().uqd(item.afer());
            item.xqd((bfd)null);
        }
        base.RemoveAt(index);
    }

    protected override void Insert(int index, cnh node)
    {
        deh item = (deh)(object)node;
        if ((object)item is bkg)
        {
            bkg primary = (bkg)(object)item;
            cns document = vev().utp();
            xf entry = document.aesl().mjf(primary.pun());
            // The entry for a key is created on first use, so a bkg and a cbl whose keys are equal
            // share one xf entry.
            if (entry == null)
            {
                entry = new xf(primary.pun());
                ((ICollection<xf>)document.aesl()).Add(entry);
            }
            entry.ifr(primary);
        }
        else if ((object)item is cbl)
        {
            cbl secondary = (cbl)(object)item;
            cns document = vev().utp();
            xf entry = document.aesl().mjf(secondary.slz());
            if (entry == null)
            {
                entry = new xf(secondary.slz());
                ((ICollection<xf>)document.aesl()).Add(entry);
            }
            entry.ifr(secondary);
        }
        else if ((object)item is ma && (object)((ma)(object)item).acpn() is hf)
        {
            ma linked = (ma)(object)item;
            linked.fun(new cda(((hf)linked.acpn()).aewm()));
        }
        // Registration through uqc pairs with the uqd call in RemoveAt.
        if (item.afer() != null)
        {
            item.utp().aesr().uqc(item.afer());
        }
        base.Insert(index, node);
    }

    internal override cwh Resolve(cnh node, cfn position)
    {
        if (Count > 0)
        {
            return base.Resolve(node, position);
        }
        // An empty collection takes any deh directly; unlike the other collections, nothing is
        // wrapped here.
        if ((object)node is deh)
        {
            node.utp((cpo)null);
            Add((deh)(object)node);
            return node.uto();
        }
        return vev().__n9fc5d3a9c8366d9ec7800845(node, position);
    }
}
