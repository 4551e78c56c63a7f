/*
 * Struct key built from a namespace and a local name. Two values are equal when StringUtil.Z holds
 * for both namespaces and for both local names. The hash comes from FullName, which joins the two
 * parts with a separator string.
 */
using System;

internal struct QualifiedName : IColorKey, INode, IEquatable<QualifiedName>
{
    private readonly string namespaceName;
    private readonly string localName;
    public QualifiedName(string namespaceName, string localName)
    {
        this.namespaceName = namespaceName;
        this.localName = localName;
    }
    public string Namespace() => namespaceName;
    public string LocalName() => localName;
    [System.Runtime.CompilerServices.SpecialName]
    public string FullName() => $"{StringUtil.b(namespaceName)}{EmbeddedStrings.GetString(-1352011435)}{StringUtil.b(localName)}";
    public bool Equals(QualifiedName other) => StringUtil.Z(this.Namespace(), other.Namespace()) && StringUtil.Z(LocalName(), other.LocalName());

    public override bool Equals(object obj)
    {
        QualifiedName other;
        // Null or an object of any other type gives false.
        if (obj is QualifiedName)
            other = (QualifiedName)obj;
        else
            return false;
        return Equals(other);
    }

    /// <summary>
    /// FullName is rebuilt on every call, so hashing allocates a new string each time.
    /// </summary>
    public override int GetHashCode() => FullName().GetHashCode();
}
