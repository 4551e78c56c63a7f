/*
 * Value-type key made of two strings, compared part by part with Convert2.Z and hashed through its
 * combined text form.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;

internal struct ResourceKey : uy, INode, System.IEquatable<ResourceKey>
{
    private readonly string first;
    private readonly string second;
    public ResourceKey(string first, string second)
    {
        this.first = first;
        this.second = second;
    }
    public string GetFirstPart()
    {
        return this.first;
    }
    public string GetSecondPart()
    {
        return this.second;
    }
    public string ToKeyString()
    {
        // Joins Convert2.b of each part with a fixed separator; a default instance passes two
        // nulls to Convert2.b.
        return Convert2.b(this.first) + StringTable.Z(-1806754316) + Convert2.b(this.second);
    }
    public bool Equals(ResourceKey other)
    {
        return Convert2.Z(this.GetFirstPart(), other.GetFirstPart()) && Convert2.Z(this.GetSecondPart(), other.GetSecondPart());
    }
    public override bool Equals(object obj)
    {
        ResourceKey other;
        // Any argument that is not a ResourceKey, including null, compares unequal.
        if (obj is ResourceKey)
        {
            other = (ResourceKey)obj;
        }
        else
        {
            return false;
        }
        return this.Equals(other);
    }
    public override int GetHashCode()
    {
        return this.ToKeyString().GetHashCode();
    }
}
