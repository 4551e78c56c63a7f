using System;

/// <summary> Encapsulates a header-field pair. </summary>
internal sealed class EntryRecord2 : EntryItem, IEquatable<EntryItem>
{
    #region fields
    /// <summary> Name of the header. </summary>
    private readonly string name;

    /// <summary> Optional namespace. </summary>
    private readonly string namespaceName;

    /// <summary> Optional suffix. </summary>
    private readonly string suffix;

    /// <summary> Alias of the field. </summary>
    private string alias;

    /// <summary> Owner of this field. </summary>
    private OwnedItemCollection owner;
    #endregion

    #region constructors
    /// <summary> Constructor. </summary>
    /// <param name="name"> Header name. </param>
    public EntryRecord2(string name) : this(name, string.Empty)
    {
    }

    /// <summary> Constructor. </summary>
    /// <param name="name"> Header name. </param>
    /// <param name="alias"> Header alias. </param>
    public EntryRecord2(string name, string alias)
    {
        // Namespace and suffix stay null with this constructor, and the one-argument constructor
        // passes an empty alias.
        this.name = name;
        this.alias = alias;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="namespaceName"> Namespace. </param>
    /// <param name="name"> Header name. </param>
    /// <param name="alias"> Header alias. </param>
    /// <param name="suffix"> Suffix. </param>
    public EntryRecord2(string namespaceName, string name, string alias, string suffix)
    {
        this.namespaceName = namespaceName;
        this.name = name;
        this.alias = alias;
        this.suffix = suffix;
    }
    #endregion

    #region methods
    /// <summary> Gets the owner of this field. </summary>
    /// <returns> The owner, null otherwise. </returns>
    internal OwnedItemCollection Owner()
    {
        return this.owner;
    }

    /// <summary> Sets the owner. </summary>
    /// <param name="value"> The owner. </param>
    internal void Owner(OwnedItemCollection value)
    {
        this.owner = value;
    }

    /// <summary> Gets the namespace of this field. </summary>
    /// <returns> Namespace. </returns>
    public string Namespace()
    {
        return this.namespaceName;
    }

    /// <returns> <code> True </code> if this field has no namespace and its name is the key name.
    /// <code> False </code> otherwise. </returns>
    public bool IsSimpleName()
    {
        // Only a field without a namespace can match, and the name is compared ignoring case.
        return this.namespaceName == null && StringUtil.EqualsIgnoreCase(this.name, PropertyKeys.LookupText062);
    }

    /// <returns> <code> True </code> if this field has an alias.
    /// <code> False </code> otherwise. </returns>
    public bool HasAlias()
    {
        // Null and empty both count as no alias.
        return !string.IsNullOrEmpty(this.alias);
    }

    /// <returns> The namespace, a separator and the name, or only the name
    /// when there is no namespace. </returns>
    public string FullName()
    {
        // Only null means no namespace. An empty namespace still gets the separator in front of
        // the name.
        if (this.namespaceName != null)
        {
            return this.namespaceName + EmbeddedStrings.GetString(-1352013753) + this.name;
        }
        return this.name;
    }

    /// <returns> The alias. <code>Null</code> if no
    /// alias. </returns>
    public string Alias()
    {
        return this.alias;
    }

    /// <summary> Changes the alias of the field. </summary>
    /// <param name="value"> The new alias. </param>
    public void Alias(string value)
    {
        // The old alias is captured first so the owner receives both the new and the old value.
        // The owner is notified even when the value does not change, and not at all when there is
        // no owner.
        string previous = this.alias;
        this.alias = value;
        this.Owner()?.NotifyOwner(this, value, previous);
    }

    /// <summary> Gets the name of this field. </summary>
    /// <returns> Name. </returns>
    public string Name()
    {
        return this.name;
    }

    /// <summary> Gets the suffix of this field. </summary>
    /// <returns> The suffix. </returns>
    public string Suffix()
    {
        return this.suffix;
    }

    /// <summary> Determines equality. </summary>
    /// <param name="other"> Indexing field. </param>
    /// <returns> <code> True </code> if the fields are equal.
    /// <code> False </code> otherwise. </returns>
    public bool Equals(EntryItem other)
    {
        EntryRecord2 record = other as EntryRecord2;
        // When other is not an EntryRecord2 the name is not compared, and only the namespace,
        // suffix and alias are checked, all ordinally.
        return (record == null || StringUtil.EqualsOrdinal(Name(), record.Name())) && StringUtil.EqualsOrdinal(Namespace(), other.U) && StringUtil.EqualsOrdinal(Suffix(), other.y) && StringUtil.EqualsOrdinal(Alias(), other.C);
    }

    /// <summary> Returns the hash code of this field. </summary>
    /// <returns> Hash code. </returns>
    public override int GetHashCode()
    {
        // The name must not be null. A null alias, suffix or namespace hashes like an empty one.
        int result = 31 + this.name.GetHashCode();

        return (((result * 31 + (this.alias ?? string.Empty).GetHashCode()) * 31 +
            (this.suffix ?? string.Empty).GetHashCode()) * 31 +
            (this.namespaceName ?? string.Empty).GetHashCode());
    }
    #endregion
}
