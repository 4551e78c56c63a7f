
/// <summary>
/// A container node of kind Group with no flags; Clone makes a new group with the same name in the
/// given context and leaves CopyContentTo to copy the content, deep or shallow.
/// </summary>
internal sealed class GroupNode : ContainerNode3
{
  internal GroupNode(DocumentContext context)
    : this(context, string.Empty)
  {
  }

  internal GroupNode(DocumentContext context, string name)
    : base(context, name, ElementKind.Group, ElementFlags2.None)
  {
  }

  public override ContainerNode3 Clone(DocumentContext context, bool deep)
  {
    GroupNode copy = new GroupNode(context, this.GetName());
    this.CopyContentTo((ContainerNode3) copy, context, deep);
    return (ContainerNode3) copy;
  }
}
