/// <summary>
/// IsPlaceholder and HasPayload both test C against KeyFirst with StringUtil.u and differ only in
/// whether u is null; IsFullyDefined requires both keys in U and a non-null u.
/// </summary>
internal static class RecordExtensions
{
    public static bool IsPlaceholder(this Config config)
    {
        return StringUtil.u(config.C, ConstantStrings.KeyFirst) && ((StyledNode)config).u == null;
    }

    public static bool HasPayload(this Config config)
    {
        return StringUtil.u(config.C, ConstantStrings.KeyFirst) && ((StyledNode)config).u != null;
    }

    public static bool IsFullyDefined(this Config config)
    {
        ChangeSource source = config.U;
        return source.MCFgZ(ConstantStrings.KeyFirst) && source.MCFgZ(ConstantStrings.KeyNinth) && ((StyledNode)config).u != null;
    }
}
