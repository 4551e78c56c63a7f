/*
 * Immutable non-negative width and height pair whose constructor clamps its inputs. Equality,
 * hashing and the operators compare both dimensions.
 */
using System;

internal struct Size2 : IEquatable<Size2>
{
  private readonly int height;
  private readonly int width;

  /// <summary>
  /// Width is raised to at least 0, and height is clamped to the range 0 to 65535. For example,
  /// (-5, 70000) is stored as (0, 65535).
  /// </summary>
  internal Size2(int width, int height)
  {
    this.width = Math.Max(0, width);
    this.height = Math.Max(0, Math.Min(height, ushort.MaxValue));
  }

  public static readonly Size2 Empty = new Size2(0, 0);

  public readonly int GetHeight() => this.height;

  public readonly int GetWidth() => this.width;

  /// <summary>
  /// Delegates to ==, so Equals and the operators cannot disagree.
  /// </summary>
  public bool Equals(Size2 other) => this == other;

  public override bool Equals(object obj) => obj is Size2 && this.Equals((Size2) obj);

  internal static int CombineHashes(int first, int second) => HashCombiner.Combine(new int[] { first, second });

  public override int GetHashCode() => Size2.CombineHashes(this.GetWidth().GetHashCode(), this.GetHeight().GetHashCode());

  public override string ToString() => string.Format(EmbeddedStrings.GetString(-1351762049), this.GetWidth(), this.GetHeight());

  public static bool operator ==(Size2 left, Size2 right) => left.GetHeight() == right.GetHeight() && left.GetWidth() == right.GetWidth();

  public static bool operator !=(Size2 left, Size2 right) => !(left == right);
}
