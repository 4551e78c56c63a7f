/*
 * An immutable group made of an optional type name, inverse and exclusive flags, and a list of
 * AccessRequest features; it can be compared and written as text. Equals compares the flags, type
 * and feature count, then checks that each of the other group's features has a match here by its
 * two accessor values, so feature order does not matter. Write emits an optional mode word, then
 * the type or the first feature, then every remaining feature after a separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class SelectorGroup : TextItem2, IWritable
{
    #region Fields

    private readonly List<AccessRequest> features;

    private readonly string type;

    private readonly bool isInverse;

    private readonly bool isExclusive;
    #endregion Fields

    #region Constructors

    public SelectorGroup(string type, bool isExclusive, bool isInverse) : this(type, isExclusive, isInverse, Enumerable.Empty<AccessRequest>())
    {
    }

    public SelectorGroup(string type, bool isExclusive, bool isInverse, IEnumerable<AccessRequest> features)
    {
        // Features are copied into a new list, so later changes to the source sequence do not
        // affect this group.
        this.features = new List<AccessRequest>(features);
        this.type = type;
        this.isExclusive = isExclusive;
        this.isInverse = isInverse;
    }

    #endregion Constructors

    #region Properties

    public IEnumerable<AccessRequest> Features => this.features;
    public string Type => this.type;
    public bool IsInverse => this.isInverse;
    public bool IsExclusive => this.isExclusive;
    /// <summary>
    /// Joins each feature's document text with the same separator that Write puts between features.
    /// </summary>
    public string Constraints => string.Join(EmbeddedStrings.GetString(-1352013789), this.Features.Select(feature => DocumentTextExtensions.ToDocumentText(feature)));

    #endregion Properties

    #region Public Methods

    public override bool Equals(object obj)
    {
        if (!(obj is SelectorGroup other) || other.IsInverse != this.IsInverse || other.IsExclusive != this.IsExclusive || !StringUtil.Z(other.Type, this.Type) || other.Features.Count() != this.Features.Count())
        {
            return false;
        }
        using (IEnumerator<AccessRequest> enumerator = other.Features.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AccessRequest item = enumerator.Current;
                // A feature matches when both its axFgZ and axFgu values compare equal through
                // StringUtil.Z; its position in the list is ignored.
                if (!this.Features.Any(feature => StringUtil.Z(feature.axFgZ(), item.axFgZ()) && StringUtil.Z(feature.axFgu(), item.axFgu())))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override int GetHashCode() => base.GetHashCode();

    public void Write(System.IO.TextWriter writer, WriteContext context)
    {
        int start = 0;
        bool hasType = !string.IsNullOrEmpty(this.type);
        bool hasFeatures = this.features.Count > 0;
        if (this.isInverse || this.isExclusive)
        {
            // Inverse wins when both flags are set, so only one mode word is written. A space
            // follows only if a type or a feature comes after it.
            writer.Write(this.isInverse ? EasingNames.ng : EasingNames.gg);
            if (hasType || hasFeatures)
            {
                writer.Write(' ');
            }
        }
        // With a type, every feature is preceded by the separator. Without one, the first feature
        // is written bare and the loop starts at index 1. Example: no type and features f1, f2
        // give f1, then the separator, then f2.
        if (hasType)
        {
            writer.Write(this.type);
        }
        else if (hasFeatures)
        {
            start = 1;
            this.features[0].Write(writer, context);
        }
        for (int i = start; i < this.features.Count; i++)
        {
            writer.Write(EmbeddedStrings.GetString(-1352013789));
            this.features[i].Write(writer, context);
        }
    }

    #endregion Public Methods
}
