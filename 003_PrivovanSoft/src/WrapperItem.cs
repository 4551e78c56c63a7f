/// <summary>
/// Built only privately, from the value that ampd() returns on a ConfigSource.
/// </summary>
internal sealed class WrapperItem : ToolBase
{
      private WrapperItem(ConfigSource a) : base(a.ampd())
      {
      }
}
