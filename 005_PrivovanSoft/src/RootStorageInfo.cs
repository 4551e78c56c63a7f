/*
 * Groups a label, an option set combined from two options, a descriptor and mode kind 8, all
 * assigned during static initialization.
 */
using System.Runtime.CompilerServices;

internal static class RootStorageInfo {
  public static string  Label = StringResources.QA;
  public static Option       Items = OptionCombiner.Z(new Option[2] { OptionCombiner.r, OptionCombiner.ffu });
  public static INamed    Descriptor = ProviderFactory.ih;
  public static ModeKind Kind = (ModeKind)8;
}
