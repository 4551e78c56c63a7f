/// <summary>
/// Represents a field of kind Empty, built with width argument 1 and default flags, whose text is
/// always empty.
/// </summary>
internal sealed class EmptyField : FieldBase
{
  public EmptyField()
    : base(FieldKind2.Empty, 1, FieldFlags.Default)
  {
  }

  public override string ToString() => string.Empty;
}
