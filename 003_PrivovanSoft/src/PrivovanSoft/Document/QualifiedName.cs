/*
 * Holds a primary name and an optional secondary name. They are exposed as child nodes, a NameNode
 * plus a NameSuffix when a secondary name exists, and as one string built by Convert2.kis from
 * CommonStrings.O and the names joined with a separator.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#nullable disable
namespace PrivovanSoft.Document;

internal sealed class QualifiedName : IChildHost, INode
{
  private readonly string primaryName;
  private readonly string secondaryName;

  public QualifiedName(string primaryName, string secondaryName = null)
  {
    this.primaryName = primaryName;
    this.secondaryName = secondaryName;
  }

  [SpecialName]
  public string Category() => CommonStrings.O;

  [SpecialName]
  public INode[] GetChildren()
  {
    List<INode> nodeList = new List<INode>()
    {
      (INode) new NameNode(this.primaryName)
    };
    if (this.secondaryName != null)
      nodeList.Add((INode) new NameSuffix(this.secondaryName));
    return nodeList.ToArray();
  }

  public string GetPrimaryName() => this.primaryName;

  public string GetSecondaryName() => this.secondaryName;

  [SpecialName]
  public string FullName()
  {
    string category = CommonStrings.O;
    List<string> stringList = new List<string>()
    {
      this.primaryName
    };
    // GetChildren adds a suffix for any non-null secondary name, even an empty one, but this test
    // also skips empty strings. So "" produces a NameSuffix child yet adds nothing to the joined
    // name.
    if (!string.IsNullOrEmpty(this.secondaryName))
      stringList.Add(this.secondaryName);
    return Convert2.kis(category, string.Join(StringTable.Z(-1806760902), (IEnumerable<string>) stringList));
  }
}
