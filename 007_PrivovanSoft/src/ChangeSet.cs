/*
 * Yields the dxw symbols, among those with accessors in dxx, whose value read from this instance
 * differs from other's, with dxv supplying defaults.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal sealed partial class ChangeSet : IEquatable<ChangeSet>
{
    internal IEnumerable<Symbol> EnumerateChanges(ChangeSet other)
    {
        foreach (Symbol key in dxw)
        {
            if (!dxx.TryGetValue(key, out var accessors))
            {
                continue;
            }
            VisitableNode defaultValue = accessors.Item1(dxv);
            VisitableNode value = accessors.Item1(this);
            VisitableNode otherValue = accessors.Item1(other);
            // A null value here against a non-null one in other is always reported, even if other
            // holds the default.
            if ((value != null || otherValue == null) && object.Equals(value ?? defaultValue, otherValue ?? defaultValue))
            {
                continue;
            }
            yield return key;
        }
    }
}
