using System;

internal sealed class LineElement : NamedItem3, IRule
{
  private readonly string value;
  private readonly StringComparison comparison;

  public LineElement(string name, string value, string scope = null, bool ignoreCase = false)
    : base(name, scope)
  {
    this.value = value;
    this.comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
  }

  public string Kind
  {
    get
    {
      // Text built from the scoped name and the quoted value between fixed fragments.
      return EmbeddedStrings.GetString(-1352013737) + this.GetScopedName() + EmbeddedStrings.GetString(-1352011493) + StringUtil.ToQuotedLiteral(this.value) + EmbeddedStrings.GetString(-1352013745);
    }
  }

  /// <summary>Writes the current condition to the writer.</summary>
  /// <param name="writer">The writer that receives the condition.</param>
  public void WriteTo(ElementWriter writer)
  {
    writer.Append(this.GetScopedName(), EmbeddedStrings.GetString(-1352011493), this.value);
  }

  /// <summary>Returns true if the condition is fulfilled.</summary>
  /// <param name="node">The checked node.</param>
  /// <param name="destination">Style's destination.</param>
  public bool Intersects(IMeasurable node, IMeasurable destination)
  {
    // A null or empty value never matches.
    if (string.IsNullOrEmpty(this.value))
      return false;
    // A missing class name counts as empty; the value is looked up among its whitespace-separated
    // parts using the case rule from the constructor.
    return StringUtil.ContainsString(StringUtil.SplitWhitespace(node.ClassName(this.GetFullName()) ?? string.Empty), this.value, this.comparison);
  }
}
