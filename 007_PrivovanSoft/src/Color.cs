using System;

/// <summary>Structure that represents color.</summary>
internal struct Color : System.IEquatable<Color>
{
  /// <summary>True if the color was set from an ARGB value.</summary>
  private bool isArgb;
  /// <summary>In this variable stored color.</summary>
  private int argb;
  /// <summary>Black color.</summary>
  public static readonly Color Black = new Color(-16777216);
  /// <summary>Blue color.</summary>
  public static readonly Color Blue = new Color(-16776961);
  /// <summary>Brown color.</summary>
  public static readonly Color Brown = new Color(-5952982);
  /// <summary>Cyan color.</summary>
  public static readonly Color Cyan = new Color(-16711681);
  /// <summary>Navy color.</summary>
  public static readonly Color Navy = new Color(-16777088);
  /// <summary>Teal color.</summary>
  public static readonly Color Green2 = new Color(-16744320);
  /// <summary>Gray color.</summary>
  public static readonly Color Gray = new Color(-8355712);
  /// <summary>Green color.</summary>
  public static readonly Color Teal = new Color(-16744448);
  /// <summary>Purple color.</summary>
  public static readonly Color Purple = new Color(-8388480);
  /// <summary>Maroon color.</summary>
  public static readonly Color Maroon = new Color(-8388608);
  /// <summary>Olive color.</summary>
  public static readonly Color Olive = new Color(-8355840);
  /// <summary>Gray color.</summary>
  public static readonly Color GrayAlt = new Color(-8355712);
  /// <summary>Lime color.</summary>
  public static readonly Color Lime = new Color(-16711936);
  /// <summary>Silver color.</summary>
  public static readonly Color Silver = new Color(-4144960);
  /// <summary>Magenta color.</summary>
  public static readonly Color Magenta = new Color(-65281);
  /// <summary>Orange color.</summary>
  public static readonly Color Orange = new Color(-23296);
  /// <summary>Pink color.</summary>
  public static readonly Color Amber = new Color(-16181);
  /// <summary>Purple color.</summary>
  public static readonly Color Violet = new Color(-8388480);
  /// <summary>Red color.</summary>
  public static readonly Color Red2 = new Color(-65536);
  /// <summary>White color.</summary>
  public static readonly Color White = new Color(-1);
  /// <summary>Yellow color.</summary>
  public static readonly Color Yellow = new Color(-256);
  /// <summary>Empty color.</summary>
  public static readonly Color Empty = new Color();
  /// <summary>Transparent color.</summary>
  public static readonly Color Transparent = new Color() { isArgb = false, argb = -16777216 };

  /// <summary>Structure that represents color.</summary>
  /// <param name="argb">Argb color value.</param>
  public Color(int argb)
  {
    // Any int is accepted; an alpha of 128 or more makes the packed value negative, so opaque
    // black is -16777216.
    this.isArgb = true;
    this.argb = argb;
  }

  /// <summary>Structure that represents color.</summary>
  /// <param name="a">Alfa, transparency value.</param>
  /// <param name="r">Red color value.</param>
  /// <param name="g">Green color value.</param>
  /// <param name="b">Blue color value.</param>
  public Color(byte a, byte r, byte g, byte b)
    : this((a << 24) + (r << 16) + (g << 8) + b)
  {
  }

  /// <summary>Structure that represents color.</summary>
  /// <param name="r">Red color value.</param>
  /// <param name="g">Green color value.</param>
  /// <param name="b">Blue color value.</param>
  public Color(byte r, byte g, byte b)
    : this(-16777216 /*0xFF000000*/ + (r << 16) + (g << 8) + b)
  {
  }

  /// <summary>Alfa, transparency value.</summary>
  public byte Alpha()
  {
    // The arithmetic shift keeps the sign bits, but the byte cast keeps only the low eight bits,
    // so negative values still give 0–255.
    return (byte) (this.argb >> 24);
  }

  /// <summary>Red value.</summary>
  public byte Red()
  {
    return (byte) (this.argb >> 16);
  }

  /// <summary>Green value.</summary>
  public byte Green()
  {
    return (byte) (this.argb >> 8);
  }

  /// <summary>Blue value.</summary>
  public byte Blue2()
  {
    return (byte) this.argb;
  }

  /// <summary>Returns true if the color was not set from an ARGB value and holds no value.</summary>
  public bool IsNullColor()
  {
    // Only Empty and default instances qualify; Color(0) does not, because that constructor sets
    // isArgb.
    return !this.isArgb && this.argb == 0;
  }

  /// <summary>Returns true if the color was not set from an ARGB value but holds a value.</summary>
  public bool HasColor()
  {
    // Among the shown values, only Transparent qualifies: it keeps isArgb false with a nonzero
    // value.
    return !this.isArgb && this.argb != 0;
  }

  /// <summary>Returns the result of color compare.</summary>
  /// <param name="left">Color for compare.</param>
  /// <param name="right">Color for compare.</param>
  public static bool operator ==(Color left, Color right)
  {
    // Both fields must match, so Transparent and Black differ even though their packed values are
    // equal.
    if (left.argb == right.argb)
      return left.isArgb == right.isArgb;
    return false;
  }

  /// <summary>Returns the result of color compare.</summary>
  /// <param name="left">Color for compare.</param>
  /// <param name="right">Color for compare.</param>
  public static bool operator !=(Color left, Color right)
  {
    return !(left == right);
  }

  /// <summary>Returns the result of color compare.</summary>
  /// <param name="obj">Color for compare.</param>
  public override bool Equals(object obj)
  {
    return obj is Color && this.Equals((Color) obj);
  }

  /// <summary>Returns the result of color compare.</summary>
  /// <param name="obj">Color for compare.</param>
  public bool Equals(Color obj)
  {
    return this == obj;
  }

  /// <summary>Calcs and returns a hash value of the color.</summary>
  public override int GetHashCode()
  {
    // Hashes the same two fields the equality operator compares, so equal colors always get equal
    // hashes.
    return HashCombiner.Combine(new int[] { this.argb.GetHashCode(), this.isArgb.GetHashCode() });
  }
}
