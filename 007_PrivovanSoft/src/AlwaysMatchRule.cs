/// <summary>
/// Singleton rule that matches every pair of nodes, reports zero specificity and writes itself out
/// as the key "*", so it never outranks a more specific rule.
/// </summary>
internal sealed class AlwaysMatchRule: IRule
{
  private AlwaysMatchRule() {}
  public static readonly IRule Instance = new AlwaysMatchRule();
  public PackedVector4 Specificity
  {
    get
    {
      return PackedVector4.Zero;
    }
  }
  public string RuleKey
  {
    get
    {
      return "*";
    }
  }
  public void WriteTo(ElementWriter writer)
  {
    writer.Write(this.RuleKey);
  }
  public bool Matches(IMeasurable doc, IMeasurable node)
  {
    return true;
  }
}
