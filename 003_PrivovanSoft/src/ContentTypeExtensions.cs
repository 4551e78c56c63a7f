/// <summary>
/// Three tests on a content node. The first two both pass node.C and eP.Z to Convert2.u and then
/// split on whether the container's u is null. The third needs the style U to pass MCFgZ for both
/// eP.Z and eP.M, and needs a non-null u.
/// </summary>
internal static class ContentTypeExtensions
{
    public static bool IsEmptyContent(this ContentNode2 node)
    {
        return Convert2.u(node.C, eP.Z) && ((IElementContainer)node).u == null;
    }

    public static bool HasContent(this ContentNode2 node)
    {
        return Convert2.u(node.C, eP.Z) && ((IElementContainer)node).u != null;
    }

    public static bool HasDisplayContent(this ContentNode2 node)
    {
        MC mcStyleName = node.U;
        return mcStyleName.MCFgZ(eP.Z) && mcStyleName.MCFgZ(eP.M) && ((IElementContainer)node).u != null;
    }
}
