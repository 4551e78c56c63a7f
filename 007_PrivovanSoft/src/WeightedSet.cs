/*
 * Immutable value pairing a finite, non-negative total with an optional list of finite,
 * non-negative weights that may not all be zero. The constructor checks every input before it
 * stores anything, then keeps its own copy of the weights, or null when there are none. The
 * accessors turn null into an empty list, so equality, hashing and text output all treat "no
 * weights" as one case. The two factories turn NodeList2 items into doubles through
 * NumericValue.GetEmpty and then reuse the same constructor checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal struct WeightedSet : IEquatable<WeightedSet>
{
    /// <summary>
    /// Never assigned, so this is default(WeightedSet): values null and total 0, which IsEmpty
    /// reports as empty.
    /// </summary>
    internal static readonly WeightedSet Zero;
    private readonly double[] values;
    private readonly double total;
    public WeightedSet(double total, params double[] values)
    {
        NumericValue.ValidateFinite(total);
        if (total < 0.0)
        {
            throw ExceptionFactory.OutOfRangeValue(new object[]
                {
                    total
                });
        }
        // With no weights the total must be exactly zero; for example (5.0) with no values throws,
        // while (0.0) is accepted.
        if (values == null || values.Length == 0)
        {
            if (total != 0.0)
            {
                throw ExceptionFactory.OutOfRangeLimit(new object[]
                {
                    total
                });
            }
        }
        if (values != null && values.Length != 0)
        {
            double[] items = values;
            for (int i = 0; i < items.Length; i++)
            {
                double @double = items[i];
                NumericValue.ValidateFinite(@double);
            }
            // Runs after the finiteness checks, so an all-zero array such as {0, 0} is rejected
            // with its own error.
            if (values.All((double t) => t == 0.0))
            {
                throw ExceptionFactory.ArgumentWithName(new object[]
                {
                    EmbeddedStrings.GetString(-1351745567)
                });
            }
            // Each index maps to itself when its weight is negative and to -1 otherwise, and the
            // -1 entries are then dropped; for {1, -2, 3, -4} this gives 1 and 3, and only the
            // first, 1, is reported.
            IEnumerable<int> negatives = values
                .Select((double t, int i) => t < 0.0 ? i : -1)
                .Where((int i) => i > -1);
            int index = -1;
            if (negatives.Count<int>() > 0)
            {
                index = negatives.First<int>();
            }
            if (index > -1)
            {
                throw ExceptionFactory.ArgumentFormattedWithName(new object[]
                {
                    EmbeddedStrings.GetString(-1351745567),
                    index
                });
            }
            // Copying the array means later changes to the caller's array cannot alter this value.
            this.values = (double[])values.Clone();
        }
        else
        {
            // A null argument and an empty array both end up here, so the two are stored the same
            // way.
            this.values = null;
        }
        this.total = total;
    }
    public readonly IList<double> GetValues()
    {
        return this.values ?? Array.Empty<double>();
    }
    public readonly double GetTotal()
    {
        return this.total;
    }
    internal bool IsEmpty()
    {
        return this.GetValues().Count == 0;
    }
    public override string ToString()
    {
        if (!IsEmpty())
        {
            return (EmbeddedStrings.GetString(-1352013737) + string.Join(
                EmbeddedStrings.GetString(-1352011435), from t in GetValues()
                              select t.ToString()) + EmbeddedStrings.GetString(-1351746375) + GetTotal());
        }
        return EmbeddedStrings.GetString(-1351746027);
    }
    public bool Equals(WeightedSet other)
    {
        // The totals must match exactly, and the weights must match element by element in the same
        // order.
        return GetTotal() == other.GetTotal() && GetValues().SequenceEqual(other.GetValues());
    }
    // Overloadings
    public override bool Equals(object obj)
    {
        if (obj is WeightedSet)
        {
            WeightedSet other = (WeightedSet)obj;
            return Equals(other);
        }
        return false;
    }
    public override int GetHashCode()
    {
        // An empty set hashes to 0 whatever its total, which still fits Equals because equal
        // values always share that hash.
        if (!IsEmpty())
        {
            return HashCombiner.Combine(new int[]
            {
                GetTotal().GetHashCode(),
                HashCombiner.Combine(GetValues().Select((double t) => t.GetHashCode()))
            });
        }
        return 0;
    }
    public static bool operator ==(WeightedSet left, WeightedSet right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(WeightedSet left, WeightedSet right)
    {
        return !left.Equals(right);
    }
    internal static WeightedSet FromSource(NodeList2 source)
    {
        double total = ValueHelpers.Z<NumericValue>(source, 1, NumericValue.Zero).GetEmpty();
        NodeList2 items = (object)ValueHelpers.C(source, 0, true, new ValueKind[]
        {
            ValueKind.Array
        }) as NodeList2;
        // If the cast gives null, no weights reach the constructor, so the total must be zero or
        // the constructor throws.
        return new WeightedSet(total, (items != null) ? Enumerable.Select(Enumerable.Cast<NumericValue>(items), (NumericValue item) => item.GetEmpty()).ToArray<double>() : null);
    }
    internal static WeightedSet FromSourceWithTotal(NodeList2 source, double total)
    {
        // Cast throws InvalidCastException on any element that is not a NumericValue; the caller's
        // total goes through the usual constructor checks.
        return new WeightedSet(total, Enumerable.Select(Enumerable.Cast<NumericValue>(source), (NumericValue item) => item.GetEmpty()).ToArray<double>());
    }
}
