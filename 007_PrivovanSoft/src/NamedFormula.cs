/// <summary>
/// Holds a mutable name, value and index, each with a get and set method pair. The -1 initializer
/// is always overwritten by the constructor.
/// </summary>
internal sealed class NamedFormula
{
  private string name;
  private string value;
  private int index = -1;

  internal NamedFormula(string name, string value, int index)
  {
    this.name = name;
    this.value = value;
    this.index = index;
  }

  public string Name() => this.name;

  public void Name(string value) => this.name = value;

  public string Value() => this.value;

  public void Value(string value) => this.value = value;

  public int Index() => this.index;

  public void Index(int value) => this.index = value;
}
