/*
 * Holds the settings for one mapping between a source and a target CryptoProfile: bits per pixel,
 * alpha, indexed and compressed flags, and a palette. Source, target, bit depth and palette are
 * fixed at construction, while the three flags can be changed later.
 */
using System.Collections;

internal sealed class ProfileMapping
{
    // Fields
    private CryptoProfile source;
    private CryptoProfile target;
    private int bitsPerPixel;
    private bool hasAlpha;
    private bool isIndexed;
    private bool isCompressed;
    private ArrayList palette;

    // Methods
    internal ProfileMapping(CryptoProfile source, CryptoProfile target, int bitsPerPixel, bool hasAlpha, bool isIndexed, bool isCompressed, ArrayList palette)
    {
        this.source = source;
        this.target = target;
        this.bitsPerPixel = bitsPerPixel;
        this.hasAlpha = hasAlpha;
        this.isIndexed = isIndexed;
        this.isCompressed = isCompressed;
        // Keeps the caller's ArrayList reference, so later changes to that list show through
        // GetPalette.
        this.palette = palette;
    }

    public CryptoProfile GetSource()
    {
        return source;
    }

    public CryptoProfile GetTarget()
    {
        return target;
    }

    public int GetBitsPerPixel()
    {
        return bitsPerPixel;
    }

    public bool GetHasAlpha()
    {
        return hasAlpha;
    }

    public void SetHasAlpha(bool value)
    {
        hasAlpha = value;
    }

    public bool GetIsIndexed()
    {
        return isIndexed;
    }

    public void SetIsIndexed(bool value)
    {
        isIndexed = value;
    }

    public bool GetIsCompressed()
    {
        return isCompressed;
    }

    public void SetIsCompressed(bool value)
    {
        isCompressed = value;
    }

    public ArrayList GetPalette()
    {
        return palette;
    }
}
