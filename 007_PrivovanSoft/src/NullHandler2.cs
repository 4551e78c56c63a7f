/// <summary>Simple object - Type.Missing analog.</summary>
internal sealed class NullHandler2 : VisitableNode
{
  /// <summary>Type of object, always returns Null.</summary>
  public override ValueKind Kind
  {
    get
    {
      return ValueKind.Null;
    }
  }

  /// <summary>Return always false.</summary>
  internal override bool CanMerge
  {
    get
    {
      return false;
    }
  }

  /// <summary>Return always false.</summary>
  internal override bool CanSplit
  {
    get
    {
      return false;
    }
  }

  /// <summary>Value of object, always returns null.</summary>
  internal override ClonableNode Value
  {
    get
    {
      return (ClonableNode) null;
    }
    // Assignments are ignored; the getter always returns null, matching a Kind of Null.
    set
    {
    }
  }

  /// <summary>Similar to Type.Missing.</summary>
  public override string ToString()
  {
    return EmbeddedStrings.GetString(-1351774915);
  }

  /// <summary>Write object's name to output stream writer.</summary>
  /// <param name="writer">Output stream writer.</param>
  internal override void Visit(BitPacker writer)
  {
    // Writes only the shared Dt symbol; nothing specific to this instance is written.
    Symbol.Dt.Visit(writer);
  }
}
