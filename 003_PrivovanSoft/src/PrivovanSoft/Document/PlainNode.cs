/*
 * A ControlBase node fixed to CurveDefaults.XA and ElementFlags.nz, with no members of its own.
 */
namespace PrivovanSoft.Document;

internal sealed class PlainNode : ControlBase {
    public PlainNode(ContainerContext context, string name = null) : base(context, CurveDefaults.XA, name, ElementFlags.nz) {
    }
}
