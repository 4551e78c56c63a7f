/// <summary>
/// A document node built with the script flag and a fixed key name.
/// </summary>
internal sealed class ScriptElement : DocumentNode
{
  public ScriptElement(DocumentContext context, string name = null) : base(context, KeyNames.zh, name, ElementFlags2.Script)
  {
  }
}
