/*
 * Adds no members of its own: it passes its context, CurveDefaults.Z9, an optional name and
 * ElementFlags.None to CopyableNode.
 */
#nullable disable
namespace PrivovanSoft.Document;

internal sealed class ElementWrapper : 
  CopyableNode,
  IBodyElement,
  IIdentifiable,
  CallOptions,
  IElement,
  IBorderable,
  IContainer,
  IExportable,
  IChildCollection,
  IFieldBuilder
{
  public ElementWrapper(ContainerContext context, string name = null)
    : base(context, CurveDefaults.Z9, name, ElementFlags.None)
  {
  }
}
