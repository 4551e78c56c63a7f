/// <summary>
/// Static readonly integer limits. Fields initialize in declaration order, so EndBlockCode sees its
/// inputs already set: 256 + 1 + 29 = 286.
/// </summary>
internal static class CodeLimits
{
    internal static readonly int LiteralLimit = 15;
    internal static readonly int LengthLimit = 19;
    internal static readonly int DistanceLimit = 30;
    internal static readonly int ByteRange = 256;
    internal static readonly int MaxDistanceCode = 29;
    internal static readonly int EndBlockCode = CodeLimits.ByteRange + 1 + CodeLimits.MaxDistanceCode;
    internal static readonly int BitLengthLimit = 7;
    internal static readonly int ShortCodeLimit = 16;
    internal static readonly int MediumCodeLimit = 17;
    internal static readonly int LongCodeLimit = 18;
}
