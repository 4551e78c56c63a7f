using System;

/// <summary>
/// Calls the wrapped resolver four times on the same reader and groups all non-null results, in
/// order, into a ValueGroup.
/// </summary>
internal sealed class DeferredQuery : IResolver
{
  private readonly IResolver inner;

  public DeferredQuery(IResolver inner)
  {
    this.inner = inner;
  }

  public INode Resolve(TokenReader2 reader)
  {
    var i = new INode[4];
    var count = 0;

		int index;
		for (index = 0; index < i.Length; index++)
    {
      // A null result does not advance count, so the next attempt overwrites that slot.
      i[count] = this.inner.Resolve(reader);
      CharReader.PeekSignificantChar(reader);
      if (i[count] != null)
      {
        count++;
      }
    }

    if (count > 0)
    {
		  var k = new INode[count];
      Array.Copy(i, k, count);
      return new ValueGroup(k);
    }

    // Null is returned only when all four attempts resolved to null.
    return null;
  }
}
