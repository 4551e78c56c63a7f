/*
 * A ControlBase node fixed to CurveDefaults.eh and ElementFlags.hz, implementing many interfaces
 * but adding no members of its own.
 */
namespace PrivovanSoft.Document;

internal sealed class ApiNode : ControlBase, yU, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode {
    public ApiNode(ContainerContext context, string name = null) : base(context, CurveDefaults.eh, name, ElementFlags.hz) {
    }
}
