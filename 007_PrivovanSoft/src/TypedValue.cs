using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base color space; the device and plain Pattern spaces are shared singletons.
/// </summary>
internal abstract class TypedValue : PageElement
{
    internal TypedValue(NodeList2 list) : base(list)
    {
    }
    
    // DeviceGray
    private static readonly TypedValue GrayInstance = new GrayColorSpace();
    // DeviceRGB
    private static readonly TypedValue RgbInstance = new DeviceRgbColorSpace();
    // DeviceCMYK
    private static readonly TypedValue CmykInstance = new CmykColorSpace();
    // Pattern
    private static readonly TypedValue PatternInstance = new PatternGeometry();
    // Overview:
    //     Gray color space which is a constant.
    //
    // Returns:
    //     A ColorSpace object because it can not be modified.
    public static TypedValue GetRoot()
    {
        return GrayInstance;
    }

    // Overview:
    //     RGB color space which is a constant.
    //
    // Returns:
    //     A ColorSpace object because it can not be modified.
    public static TypedValue Scalar()
    {
        return RgbInstance;
    }

    public static TypedValue Pair()
    {
        return CmykInstance;
    }

    // Pattern
    public static TypedValue Single()
    {
        return PatternInstance;
    }

    // Overview:
    //     Convert the colors to RGB.
    //
    // Parameters:
    //   values:
    //     The colors.
    //
    //   red:
    //     The R color.
    //
    //   green:
    //     The G color.
    //
    //   blue:
    //     The B color.
    //
    //
    // Returns:
    //     Returns true if complated conversion, otherwise false.
    internal virtual bool TryGetValues(double[] values, out double red, out double green, out double blue)
    {
        red = green = blue = double.NaN;

        return false;
    }

    // Overview:
    //     Gets a string that represents the ColorSpace.
    //
    // Returns:
    //     A string that represents the ColorSpace.
    public override string ToString()
    {
        // GetColorSpace is inherited, so the text comes from the underlying list.
        return GetColorSpace().ToString();
    }

    // Overview:
    //     Sealed overriding of Equals.
    //
    // Parameters:
    //   Obj:
    //     The object to compare to this instance of ColorSpace.
    //
    // Returns:
    //     Returns true if the ColorSpace are same, otherwise false.
    public sealed override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    // Overview:
    //     Sealed overriding of GetHasCode.
    //
    // Returns:
    //     A ColorSpace has code.
    public sealed override int GetHashCode()
    {
        return base.GetHashCode();
    }

    // Overview:
    //     Create a ColorSpace object from a ColorSpace array.
    //
    // Parameters:
    //   list:
    //     An array whose first item names the color space.
    //
    // Returns:
    //     A ColorSpace instance; otherwise NULL.
    public static TypedValue ParseFrom(NodeList2 list)
    {
        if (list is  null)
        {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351749482));
        }
        // Defaults to Symbol.Unknown when the first item is missing, so an empty array returns
        // null.
        Symbol kind = ValueHelpers.GetItem<Symbol>(list, 0, Symbol.Unknown);
        if (kind.Equals(Symbol.DeviceGray))
        {
            return TypedValue.GetRoot();
        }
        if (kind.Equals(Symbol.DeviceRGB))
        {
            return TypedValue.Scalar();
        }
        if (kind.Equals(Symbol.DeviceCMYK))
        {
            return TypedValue.Pair();
        }
        // A bare Pattern array uses the singleton; a Pattern with an underlying space goes to
        // PatternGeometry.ParseFrom below, so this check must stay first.
        if (kind.Equals(Symbol.Pattern) && list.Count == 1)
        {
            return TypedValue.Single();
        }
        if (kind.Equals(Symbol.CalGray))
        {
            return GrayColorSpace2.ParseFrom(list);
        }
        if (kind.Equals(Symbol.CalRGB))
        {
            return CalRgbColorSpace.ParseFrom(list);
        }
        if (kind.Equals(Symbol.Lab))
        {
            return LabToRgbConverter.ParseFrom(list);
        }
        if (kind.Equals(Symbol.ICCBased))
        {
            return IccBasedColorSpace.ParseFrom(list);
        }
        if (kind.Equals(Symbol.Pattern))
        {
            return PatternGeometry.ParseFrom(list);
        }
        if (kind.Equals(Symbol.Indexed))
        {
            return SampledLookupFunction.ParseFrom(list);
        }
        if (kind.Equals(Symbol.Separation))
        {
            return SampledFunction.ParseFrom(list);
        }
        if (kind.Equals(Symbol.DeviceN))
        {
            return DeviceNSpace.ParseFrom(list);
        }
        return null;
    }

    /// <summary>
    /// Only the four device names without parameters are resolved; any other name returns null.
    /// </summary>
    internal static TypedValue FromKind(Symbol kind)
    {
        if (kind is null)
        {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351749491));
        }
        if (kind.Equals(Symbol.DeviceGray))
        {
            return TypedValue.GetRoot();
        }
        if (kind.Equals(Symbol.DeviceRGB))
        {
            return TypedValue.Scalar();
        }
        if (kind.Equals(Symbol.DeviceCMYK))
        {
            return TypedValue.Pair();
        }
        if (kind.Equals(Symbol.Pattern))
        {
            return TypedValue.Single();
        }
        return null;
    }


}

/// <summary>
/// Registry of handles held through weak entries. Expired entries queue up and are removed on the
/// next Add or Find.
/// </summary>
internal class WeakRegistry
{
    protected ResourceHandle current;
    public int Limit;
    private System.Collections.Hashtable entries = new System.Collections.Hashtable();
    private System.Collections.Queue expired = new System.Collections.Queue();

    private System.Collections.Queue reserved = new System.Collections.Queue();
    public WeakRegistry(int limit)
    {
        this.Limit = limit;
    }
    public ResourceHandle GetCurrent() { return current; }
    public System.Collections.Queue GetReserved() { return this.reserved; }
    
    
    public void Add(ResourceHandle handle)
    {
        WeakEntry entry = new WeakEntry(this, handle);
        // Hashtable.Add throws if an equal entry is already registered.
        entries.Add(entry, entry);
        Purge();
    }
    
    public ResourceHandle Find(ResourceHandle handle)
    {
        WeakEntry entry = new WeakEntry(this, handle);
        entry = (WeakEntry)entries[entry];
        Purge();
        if (entry == null)
        {
            return null;
        }
        try
        {
            // An InvalidOperationException while reading the target is treated as not found.
            return (ResourceHandle)entry.Target;
        }
        catch (System.InvalidOperationException)
        {
            return null;
        }
    }
    
    internal void Expire(WeakEntry entry)
    {
        expired.Enqueue(entry);
    }
    
    private void Purge()
    {
        while (expired.Count > 0)
        {
            WeakEntry entry = (WeakEntry)expired.Dequeue();
            entry.IsCollected = true;
            entries.Remove(entry);
        }
    }
}
