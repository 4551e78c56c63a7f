/// <summary>
/// Holds five shared registry and table instances in public static fields, set up when the class is
/// first used.
/// </summary>
internal static class StaticCaches
{
    public static HandlerRegistry2 PuzzleStore = new HandlerRegistry2();
    public static TagHandlerRegistry ColumnStore = new TagHandlerRegistry();
    public static TertiaryTable RowStore = new TertiaryTable();
    public static ResolverTable RegionStore = new ResolverTable();
    public static LinkTable LinkStore = new LinkTable();
}
