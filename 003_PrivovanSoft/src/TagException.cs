/*
 * An error type that carries the base error data plus the dictionary and key it concerns. It is
 * built only through static factories, which choose its message. GetOwnerTag and GetValueTag
 * return those two values as stored.
 */
using System.Collections.Generic;

internal sealed class TagException : TagErrorBase, System.Runtime.Serialization.ISerializable
{
    private readonly ChainedHashMap _RuleListTree;
    private readonly PropertyKey _RuleListCode;

    private TagException(string errorType, DataValue source, IEnumerable<ValueKind> errors, ChainedHashMap ruleListTree, PropertyKey ruleListCode)
        : base(errorType, source, errors)
    {
        _RuleListTree = ruleListTree;
        _RuleListCode = ruleListCode;
    }

    public ChainedHashMap GetOwnerTag() => _RuleListTree;

    public PropertyKey GetValueTag() => _RuleListCode;

    /// <summary>
    /// Invalid, missing and overflow errors share one message text, so the message alone does not
    /// tell them apart.
    /// </summary>
    internal static TagException CreateInvalid(ChainedHashMap nodeType, PropertyKey ruleListCode, DataValue source, ValueKind[] errors)
        => new TagException(@"The current key name is invalid.", source, errors, nodeType, ruleListCode);
    /// <summary>
    /// A missing value has no offending source of its own, so DataValue.tlo() supplies it.
    /// </summary>
    internal static TagException CreateMissing(ChainedHashMap ruleListTree, PropertyKey ruleListCode, ValueKind[] errors)
        => new TagException(@"The current key name is invalid.", DataValue.tlo(), errors, ruleListTree, ruleListCode);
    internal static TagException CreateOverflow(ChainedHashMap ruleListTree, PropertyKey ruleListCode, DataValue source, ValueKind[] errors)
        => new TagException(@"The current key name is invalid.", source, errors, ruleListTree, ruleListCode);
    internal static TagException CreateDuplicate(ChainedHashMap ruleListTree, PropertyKey ruleListCode, DataValue source, ValueKind[] errors)
        => new TagException(@"The current key name is not supported.", source, errors, ruleListTree, ruleListCode);
    internal static TagException CreateUnsupported(ChainedHashMap ruleListTree, PropertyKey ruleListCode, DataValue source, ValueKind[] errors)
        => new TagException(@"The current rule list is corrupted.", source, errors, ruleListTree, ruleListCode);
}
