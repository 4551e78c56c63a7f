/// <summary>
/// Holds plain state in two classes: Counter keeps one int, set to 0 at construction through
/// SetCount and returned unchanged by GetOrientation. Options2 stores four values through get/set
/// pairs with no checks, so each stays null or default until set.
/// </summary>
internal sealed class Counter : SegmentChain {
  private int count;

  public Counter()
      : base((LayoutNode5) null, ConfigKind.Chain){
    this.SetCount(0);
  }

  public int GetOrientation() {
    return this.count;
  }

  public void SetCount(int value) {
    this.count = value;
  }
}

internal sealed class Options2 {
  private Rc4KeyLength primary;
  private string label;
  private string title;
  private Endpoint secondary;

  internal Options2() {
  }

  public Rc4KeyLength GetPrimary() {
    return this.primary;
  }

  public void SetPrimary(Rc4KeyLength value) {
    this.primary = value;
  }

  public string GetLabel() {
    return this.label;
  }

  public void SetLabel(string value) {
    this.label = value;
  }

  public string GetTitle() {
    return this.title;
  }

  public void SetTitle(string value) {
    this.title = value;
  }

  public Endpoint GetSecondary() {
    return this.secondary;
  }

  public void SetSecondary(Endpoint value) {
    this.secondary = value;
  }
}
