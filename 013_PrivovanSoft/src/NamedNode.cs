/// <summary>
/// Wraps one name as an IKey: its path joins the fixed prefix Constants.e with the name, and its
/// segments hold a single NameSegment for that name.
/// </summary>
internal sealed class NamedNode : NamedBase, IKey
{
  private readonly string name;

  public NamedNode(string name)
  {
    this.name = name;
  }

  public string GetValue()
  {
    return this.name;
  }

  public string Prefix
  {
    get
    {
      return Constants.e;
    }
  }

  public IKey[] Segments
  {
    get
    {
      return new IKey[1]{ (IKey) new NameSegment(this.name) };
    }
  }

  public string Path
  {
    get
    {
      return PathJoiner.ipp(this.Prefix, this.name);
    }
  }
}
