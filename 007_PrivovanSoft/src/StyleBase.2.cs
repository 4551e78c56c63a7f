/*
 * Derives a Wu value for a style dictionary through a fallback chain and keeps the result in
 * cached. Resolve must run before GetResolved or GetPreferredValue, since only Resolve creates the
 * lazy resolved field. It tries vN.Z lookups in turn, stopping at the first non-null result; when
 * the name-based lookups fail it sets the resolved flag and ends on a VG default. Create picks the
 * concrete subclass from the bw name.
 */
using System;

internal abstract class StyleBase : zX
{
    private readonly Yu owner;

    /// <summary>
    /// Recreated by each Resolve; ComputeName runs only on first access.
    /// </summary>
    private Lazy<Wu> resolved;

    private Wu cached;

    private bool resolvedFlag;

    private protected StyleBase(ChainedDictionary Z, Yu u)
      : base(Z)
    {
        owner = u;
    }

    internal Wu GetResolved()
    {
        return resolved.Value;
    }

    internal Wu GetCached()
    {
        return cached;
    }

    private void SetCached(Wu Z)
    {
        cached = Z;
    }

    internal bool GetResolvedFlag()
    {
        return resolvedFlag;
    }

    private void SetResolvedFlag(bool Z)
    {
        resolvedFlag = Z;
    }

    internal virtual Wu GetPreferredValue()
    {
        return GetResolved() ?? GetCached();
    }

    internal virtual Wu GetFallbackValue()
    {
        if (owner == null)
        {
            return GetCached();
        }

        // With an owner present, the owner's Z() is used instead of the cached value.
        return owner.Z();
    }

    private protected virtual Wu ComputeName()
    {
        return huFgZ()?.lpr();
    }

    internal virtual void Resolve()
    {
        // Resetting the lazy value, flag and cache first makes each Resolve start over.
        resolved = new Lazy<Wu>(() => ComputeName());
        SetResolvedFlag(false);
        SetCached(null);
        VG vG = VG.M;
        if (huFgZ() != null)
        {
            // First try uses huFgZ() itself, second the attributes of the resolved value; either
            // hit returns at once.
            SetCached(vN.Z(zG.myo(), huFgZ(), true)?.Z());
            if (GetCached() != null)
            {
                return;
            }

            if (GetResolved() != null)
            {
                SetCached(vN.Z(zG.myo(), GetResolved().WuFgu(), GetResolved().WuFgy(), GetResolved().WuFgZ(), GetResolved().WuFgZ(), GetResolved().WuFgZ(), false)?.Z());
                if (GetCached() != null)
                {
                    return;
                }
            }

            // VG.M stays unless lpo() or lpt() picks U or dwt; this only matters for the last
            // fallback.
            if (huFgZ().lpo())
            {
                vG = VG.U;
            }
            else if (huFgZ().lpt())
            {
                vG = VG.dwt;
            }
        }

        string text;
        SG? Z2;
        aG? Z3;
        text = vN.Z(huFgZ(), out Z2, out Z3);
        SetCached(vN.Z(zG.myo(), text, null, Z2 ?? SG.Normal, Z3 ?? aG.Normal, LG.Normal, true)?.Z());
        if (GetCached() != null)
        {
            return;
        }

        // The flag marks that the name-based lookups failed; the value then comes from vG's kga()
        // name, or vG.Z() itself.
        SetResolvedFlag(true);
        SetCached(vN.Z(zG.myo(), vG.kga().Z(), null, Z2 ?? SG.Normal, Z3 ?? aG.Normal, LG.Normal, true)?.Z());
        if (GetCached() == null)
        {
            SetCached(vG.Z());
        }
    }

    internal void NotifyOwner()
    {
        owner?.u();
    }

    internal virtual PdfString ResolveChars(char[] Z)
    {
        throw new NotSupportedException();
    }

    public override string ToString()
    {
        return huFgZ();
    }

    public static StyleBase Create(ChainedDictionary Z)
    {
        if (Z == null)
        {
            throw new ArgumentNullException("source");
        }

        PdfNames subtype = (PdfNames)PdfDictionaryHelper.C(Z, PdfNames.bw, PdfTypeKind.Name);
        if (PdfNames.dU.Equals(subtype))
        {
            return fu.Z(Z);
        }

        if (PdfNames.tU.Equals(subtype))
        {
            return Vu.Z(Z);
        }

        // xU and v2 both map to ProfileLoader; any other bw value throws the exception gI.y
        // builds.
        if (PdfNames.xU.Equals(subtype) || PdfNames.v2.Equals(subtype))
        {
            return ProfileLoader.Create(Z);
        }

        if (PdfNames.EU.Equals(subtype))
        {
            return Su.Z(Z);
        }

        throw gI.y(Z, PdfNames.bw, subtype, PdfTypeKind.Name);
    }
}
