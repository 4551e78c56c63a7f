/*
 * A control whose five text properties are not held in fields. Each one is stored through
 * PropertyStore under its own FieldKey, and every setter passes false as the last argument.
 * AttachAll gets the IRecordChild items returned by the kly, DSFgZ and UAFgu chain and hands this
 * item to each one's FFgZ.
 */
#nullable disable

internal sealed class LabelledItem : ControlBase, IRecordLabels, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
  /// <summary>
  /// The base gets the CurveDefaults.b value and element flags 3, and the name may stay null.
  /// </summary>
  public LabelledItem(ContainerContext context, string name = null)
    : base(context, CurveDefaults.b, name, (ElementFlags) 3)
  {
  }

  public string Label() => PropertyStore.Z((ElementNode2) this, FieldKey.y);

  public void Label(string value) => PropertyStore.Z((ElementNode2) this, FieldKey.y, value, false);

  public string Caption() => PropertyStore.Z((ElementNode2) this, FieldKey.A);

  public void Caption(string value) => PropertyStore.Z((ElementNode2) this, FieldKey.A, value, false);

  public string Subtitle() => PropertyStore.Z((ElementNode2) this, FieldKey.u);

  public void Subtitle(string value) => PropertyStore.Z((ElementNode2) this, FieldKey.u, value, false);

  public string Text() => PropertyStore.Z((ElementNode2) this, FieldKey.C);

  public void Text(string value) => PropertyStore.Z((ElementNode2) this, FieldKey.C, value, false);

  public string Title() => PropertyStore.Z((ElementNode2) this, FieldKey.Z);

  public void Title(string value) => PropertyStore.Z((ElementNode2) this, FieldKey.Z, value, false);

  public void AttachAll()
  {
    // An empty sequence changes nothing.
    foreach (IRecordChild child in this.kly().DSFgZ().UAFgu<IRecordChild>())
      child.FFgZ(this);
  }
}
