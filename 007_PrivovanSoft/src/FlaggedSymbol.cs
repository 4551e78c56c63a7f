using SkiaSharp;
using Svg.Skia;

/// <summary>
/// Represents the sequence of Syntax Expressions.
/// </summary>
internal sealed class FlaggedSymbol : Holder
{
  /// <summary>
  /// If the sequence is shown as a entire line or not.
  /// </summary>
  private readonly bool isLinear;

  /// <summary>
  /// Initializes a new instance of the FlaggedSymbol class.
  /// </summary>
  public FlaggedSymbol( string text, bool isLinearSeq = false )
      : base( SymbolKind.Sequence, text )
  {
    // Stored once at construction and never changes.
    this.isLinear = isLinearSeq;
  }

  /// <summary>
  /// If the sequence is shown as a entire line or not.
  /// </summary>
  public bool Owner() => this.isLinear;
}
