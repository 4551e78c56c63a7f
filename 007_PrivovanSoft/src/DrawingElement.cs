/// <summary>
/// Represents a node of kind Drawing that wraps an ExpressionNode. CreateCopy builds a new element
/// on the same document, sharing the same expression and passing jtv()?.kkm() to Z. CreateFragment
/// builds one on the resolver's target with a transformed expression.
/// </summary>
internal sealed class DrawingElement : NodeAxis
{
  private ExpressionNode expression;

  internal DrawingElement(DocumentModel document, ExpressionNode expression)
    : base(document)
  {
    this.expression = expression;
  }

  internal ExpressionNode Context2() => this.expression;

  public override NodeKind CreateRange => NodeKind.Drawing;

  protected override TreeNode2 CreateCopy(bool deep)
  {
    DrawingElement copy = new DrawingElement(((TreeNode2) this).Context2(), this.Context2());
    copy.Z(this.jtv()?.kkm());
    return copy;
  }

  public DrawingElement Ancestors(bool deep) => (DrawingElement) this.CreateCopy(deep);

  internal override bool G8FgU => false;

  internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep) => new DrawingElement(resolver.GetTarget(), this.Context2().Transform(resolver));
}
