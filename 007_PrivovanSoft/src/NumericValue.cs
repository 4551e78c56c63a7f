using System;
using System.Globalization;

/// <summary>
/// A PDF number; FromDouble returns an integer value whenever there is no fractional part.
/// </summary>
internal abstract class NumericValue : ReferenceBase
{
    internal static readonly NumericValue Zero = NumericValue.FromDouble(0);

    // numeric value
    protected double Value;

    [System.Runtime.CompilerServices.SpecialName()]

    public sealed override ValueKind GetKind()
    {
        return ValueKind.Number;
    }


    public abstract bool IsInteger();

    public double GetEmpty()
    {
        return this.Value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal override bool CanMerge()
    {
        // Number is PDF primitive object
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal override bool CanSplit()
    {
        return false;
    }

    // Overview:
    //     Determines if two instances of NumericValue represents the same object.
    //     RealValue(1.1).Equals(IntegerValue(1)) returns false.
    //
    // Parameters:
    //   Obj:
    //     Object to test against this instance.
    //
    // Returns:
    //     True.true if the value of obj is NumericValue and its value represents identical
    //     numeric value is the same as this instance; otherwise, false.
    public override bool Equals(object obj)
    {
        if (!(obj is NumericValue))
        {
            return false;
        }
        if (this == obj)
        {
            return true;
        }
        NumericValue other = (NumericValue)obj;
        // Integer-ness is compared too, so a real and an integer never compare equal.
        return (other.IsInteger() == this.IsInteger()) && (other.GetEmpty() == this.GetEmpty());
    }


    // Overview:
    //     Get has coode for instance of NumericValue class.
    //
    // Returns:
    //     True.A 32-bit signed integer that is the hash code for this instance.
    public override int GetHashCode()
    {
        return HashCombiner.Combine(new int[] { this.IsInteger().GetHashCode(), this.GetEmpty().GetHashCode() });
    }

    // Overview:
    //     A utility method.
    internal override void Visit(BitPacker writer)
    {
        writer.WriteNumber(this.GetEmpty());
    }


    internal static void ValidateFinite(double value)
    {
        if (double.IsNaN(value) || value.Equals(double.NegativeInfinity) || value.Equals(double.PositiveInfinity))
        {
            throw new System.ArgumentException(EmbeddedStrings.GetString(-1351774888));
        }
    }

    /// <summary>
    /// Text that cannot be parsed gives zero rather than an exception.
    /// </summary>
    internal static NumericValue ParseInvariant(string text)
    {
        double obj = 0;
        try
        {
        	obj = System.Double.Parse(text, System.Globalization.NumberFormatInfo.InvariantInfo);
        }
        catch
        {
        }
        return NumericValue.FromDouble(obj);
    }

    /// <summary>
    /// NaN and infinities are rejected. 3.0 gives an integer value and 3.5 a RealValue. The (int)
    /// cast of values outside int range is unchecked.
    /// </summary>
    public static NumericValue FromDouble(double value)
    {
        NumericValue.ValidateFinite(value);
        if ((value - (int)value).Equals(0.0))
        {
            return IntegerValue.Create((int)value);
        }
        return new RealValue()
        {
            Value = value
        };
    }
    
    // Overview:
    //     A unique value representing real NumericValue.

    
    private sealed class RealValue : NumericValue
    {
        public RealValue()
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]

        public sealed override bool IsInteger()
        {
            return false;
        }

        public sealed override string ToString()
        {
            return this.GetEmpty().ToString(EmbeddedStrings.GetString(-1351774928), BitPacker.NumberFormat);
        }
    }
}
