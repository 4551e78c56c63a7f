/*
 * Immutable four-part value kept in top, right, bottom, left order. Arguments returns that order,
 * and ToCssText prints it as a call to CharSets.RectFunction with the parts joined by an embedded
 * separator.
 */
using System.Collections.Generic;
#nullable disable

internal sealed class QuadValue : INode, IAxisLike
{
  private readonly INode top;
  private readonly INode right;
  private readonly INode bottom;
  private readonly INode left;

  public QuadValue(INode top, INode right, INode bottom, INode left)
  {
    this.top = top;
    this.right = right;
    this.bottom = bottom;
    this.left = left;
  }

  public string FunctionName => CharSets.RectFunction;

  /// <summary>
  /// Builds a new array on each access, so changing it does not affect the stored fields.
  /// </summary>
  public INode[] Arguments => new INode[4]
  {
    this.top,
    this.right,
    this.bottom,
    this.left
  };

  public string ToCssText => StringUtil.FormatFunction(this.FunctionName, QueryExtensions.JoinDescriptions<INode>((IEnumerable<INode>) this.Arguments, EmbeddedStrings.GetString(-1352013694)));

  public INode Top() => this.top;

  public INode Right() => this.right;

  public INode Bottom() => this.bottom;

  public INode Left() => this.left;
}
