/// <summary>
/// Has the same fields as the root entry, with its own label, a single option set, a descriptor and
/// mode kind 12.
/// </summary>
internal static class StreamStorageInfo {
  public static string  Label = StringResources.R9;
  public static Option       Items = OptionCombiner.Zh;
  public static INamed    Descriptor = ProviderFactory.TA;
  public static ModeKind Kind = (ModeKind)12;
}
