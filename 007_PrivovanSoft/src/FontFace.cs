/*
 * Describes a font face on top of a FontReader, with an optional FontDescriptor as fallback and an
 * optional name-to-int map. The name getters try the reader's string first, then the descriptor,
 * then an empty string. Weight, stretch and slant come from numeric classes in the reader.
 * GetDescriptor builds and caches a descriptor from those values and the reader's metrics when
 * none was supplied.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal class FontFace {
  private protected FontDescriptor descriptor;
  private readonly FontReader fontSource;
  private readonly IDictionary<string, int> fontMap;
  
  public FontFace(FontReader fontSource, FontDescriptor descriptor, IDictionary<string, int> fontMap) {
    this.descriptor = descriptor;
    this.fontSource = fontSource;
    this.fontMap = fontMap;
  }
  
  /// <summary>
  /// The map is read from the reader's stream only when both IsUseTypoOverride and HasSymbolCMap
  /// are true; otherwise it stays null.
  /// </summary>
  public FontFace(FontReader fontSource, FontDescriptor descriptor) : this(fontSource, descriptor, fontSource.IsUseTypoOverride() && fontSource.HasSymbolCMap() ? FontFace.ReadFontMap(fontSource) : null) {}
  
  public FontFace(FontReader fontSource) : this(fontSource, null) {}
  
  public FontReader GetFontSource() {
    return this.fontSource;
  }
  
  public IDictionary<string, int> GetFontMap() {
    return this.fontMap;
  }
  
  public virtual string GetFamilyName() {
    if (!string.IsNullOrEmpty(this.GetFontSource().PreferredFamily()))
      return this.GetFontSource().PreferredFamily();
    if (this.descriptor != null)
      return this.descriptor.FontFamily();
    return string.Empty;
  }
  public virtual string GetFontFamilyName() {
    if (!string.IsNullOrEmpty(this.GetFontSource().FamilyName()))
      return this.GetFontSource().FamilyName();
    if (this.descriptor != null)
      return this.descriptor.FontFamily();
    return string.Empty;
  }
  
  public virtual string GetFontName() {
    if (!string.IsNullOrEmpty(this.GetFontSource().SubfamilyName()))
      return this.GetFontSource().SubfamilyName();
    if (this.descriptor != null)
      return this.descriptor.FontName();
    return string.Empty;
  }
  
  public virtual string GetFullName() {
    if (!string.IsNullOrEmpty(this.GetFontSource().FullName()))
      return this.GetFontSource().FullName();
    if (this.descriptor != null)
      return this.descriptor.FontName();
    return string.Empty;
  }
  /// <summary>
  /// Width classes 1 to 9 map in order from UltraCondensed to UltraExpanded; any other value falls
  /// back to Normal.
  /// </summary>
  public virtual FontStretch GetStretch() {
    switch (this.GetFontSource().GetWidthClass()) {
      case 1:
      return FontStretch.UltraCondensed;
      case 2:
      return FontStretch.ExtraCondensed;
      case 3:
      return FontStretch.Condensed;
      case 4:
      return FontStretch.SemiCondensed;
      case 5:
      return FontStretch.Normal;
      case 6:
      return FontStretch.SemiExpanded;
      case 7:
      return FontStretch.Expanded;
      case 8:
      return FontStretch.ExtraExpanded;
      case 9:
      return FontStretch.UltraExpanded;
      default:
      return FontStretch.Normal;
    }
  }
  
  /// <summary>
  /// Only exact multiples of 100 from 100 to 900 match. A value such as 550 or 0 falls back to
  /// Normal.
  /// </summary>
  public virtual FontWeight GetWeight() {
    switch (this.GetFontSource().GetWeightClass()) {
      case 100:
      return FontWeight.Thin;
      case 200:
      return FontWeight.ExtraLight;
      case 300:
      return FontWeight.Light;
      case 400:
      return FontWeight.Normal;
      case 500:
      return FontWeight.Medium;
      case 600:
      return FontWeight.SemiBold;
      case 700:
      return FontWeight.Bold;
      case 800:
      return FontWeight.ExtraBold;
      case 900:
      return FontWeight.Black;
      default:
      return FontWeight.Normal;
    }
  }
  
  public virtual FontSlant GetSlant() {
    switch (this.GetFontSource().GetEmbeddingKind()) {
      case 1:
      return FontSlant.Italic;
      case 2:
      return FontSlant.Oblique;
      default:
      return FontSlant.Normal;
    }
  }
  public virtual bool IsVertical() {
    return false;
  }
  /// <summary>
  /// Compares the integer value of GetWeight with 700. A weight class of 750 maps to Normal in
  /// GetWeight, so it gets the same answer as Normal.
  /// </summary>
  public virtual bool IsBold() {
    return (int) this.GetWeight() >= 700;
  }
  
  /// <summary>
  /// Oblique counts as italic, as does Italic itself.
  /// </summary>
  public bool IsItalic() {
    FontSlant normalizedFontStyle = this.GetSlant();
    
    if (normalizedFontStyle != FontSlant.Italic)
      return normalizedFontStyle == FontSlant.Oblique;
    return true;
  }
  
  public virtual bool IsFixedPitch() {
    return this.GetFontSource().IsBold();
  }
  public virtual bool IsCollection() {
    return this.GetFontSource().IsUseTypoOverride();
  }
  public virtual bool IsSynthetic() {
    return this.GetFontSource().HasPanoseSignature();
  }
  public virtual bool HasFeatureTable() {
    return this.GetFontSource().GetCharacterMapByPlatform(3, 0) != null;
  }
  
  /// <summary>
  /// Treats the box as x1, y1, x2, y2, with width and height as the differences. For example,
  /// (-100, -200, 900, 800) gives a 1000 × 1000 rectangle at (-100, -200).
  /// </summary>
  public Rectangle GetBounds() {
    double[] numArray = this.GetFontSource().GetBoundingBox();
    return Rectangle.Create(numArray[0], numArray[1], numArray[2] - numArray[0], numArray[3] - numArray[1]);
  }
  public virtual double GetObliqueAngle() {
    return 0.0;
  }
  /// <summary>
  /// Uses the advance of index 0, or 1.0 when the reader returns null.
  /// </summary>
  public double GetScale() {
    return this.GetFontSource().GetAdvanceByIndex(0) ?? 1.0;
  }
  public virtual FontCategory GetCategory() {
    return FontCategory.TrueType;
  }
  public FontDescriptor GetDescriptor() {
    // Built only once: the first call fills a dictionary and stores the resulting descriptor.
    // Every later call returns the stored one, and so does any call when a descriptor was passed
    // in.
    if (this.descriptor == null) {
      HashDictionary fontDictionary = HashDictionary.CreateDefault();
      
      fontDictionary.GetFrameOrDefault();
      fontDictionary[Symbol.Type] = Symbol.FontDescriptor;
      fontDictionary[Symbol.FontName] = Symbol.FromText(this.GetFontName());
      fontDictionary[Symbol.FontFamily] = StringValue.Create(this.GetFontFamilyName());
      
      // Flag bits are 1 for IsFixedPitch, 2 for IsSynthetic, 4 when HasFeatureTable is true and 32
      // otherwise, 64 for italic and 262144 for bold. A bold italic face with the table gives 4 |
      // 64 | 262144 = 262212.
      int num = 0;
      if (this.IsFixedPitch())
        num |= 1;
      if (this.IsSynthetic())
        num |= 2;
      
      num |= this.HasFeatureTable() ? 4 : 32;
      
      if (this.IsItalic())
        num |= 64;
      
      if (this.IsBold())
        num |= 262144;
      
      fontDictionary[Symbol.Flags] = IntegerValue.Create(num);
      
      double[] numArray = this.GetFontSource().GetBoundingBox();
      // Each bounding-box value is scaled by 1000 and rounded to 2 decimals through a delegate
      // that is created once and cached in ValueConverter.
      fontDictionary[Symbol.FontBBox] = NodeList2.FromItems<NumericValue>(numArray.Select<double, NumericValue>(FontFace.ValueConverter.ConvertDelegate ?? (FontFace.ValueConverter.ConvertDelegate = new Func<double, NumericValue>(FontFace.ValueConverter.Instance.ConvertValue))));
      // Cap height, descent, x-height and stem weight are scaled by 1000 and rounded to 3 decimals
      // away from zero. The italic angle is stored unscaled.
      fontDictionary[Symbol.CapHeight] = NumericValue.FromDouble(System.Math.Round(this.GetFontSource().CapHeight() * 1000.0, 3, System.MidpointRounding.AwayFromZero));
      fontDictionary[Symbol.Descent] = NumericValue.FromDouble(System.Math.Round(this.GetFontSource().Descender() * 1000.0, 3, System.MidpointRounding.AwayFromZero));
      fontDictionary[Symbol.XHeight] = NumericValue.FromDouble(System.Math.Round(this.GetFontSource().XHeight() * 1000.0, 3, System.MidpointRounding.AwayFromZero));
      fontDictionary[Symbol.ItalicAngle] = NumericValue.FromDouble(this.GetFontSource().ItalicAngle());
      fontDictionary[Symbol.StemV] = NumericValue.FromDouble(System.Math.Round(this.GetFontSource().DefaultStemWeight() * 1000.0, 3, System.MidpointRounding.AwayFromZero));
      this.descriptor = FontDescriptor.Create(fontDictionary);
    }
    return this.descriptor;
  }
  /// <summary>
  /// Wraps the family name in the same string on both sides. It then appends weight, slant and
  /// stretch, each with a separator, only when the weight or stretch is not Normal or the slant is
  /// nonzero.
  /// </summary>
  public override string ToString() {
    string str1 = EmbeddedStrings.GetString(-1351881717) + this.GetFontFamilyName() + EmbeddedStrings.GetString(-1351881717);
    string str2 = this.GetWeight() != FontWeight.Normal ? EmbeddedStrings.GetString(-1352011435) + this.GetWeight().ToString() : string.Empty;
    string str3 = (int) this.GetSlant() != 0 ? EmbeddedStrings.GetString(-1352011435) + this.GetSlant().ToString() : string.Empty;
    string str4 = this.GetStretch() != FontStretch.Normal ? EmbeddedStrings.GetString(-1352011435) + this.GetStretch().ToString() : string.Empty;
    return str1 + str2 + str3 + str4;
  }
  
  /// <summary>
  /// The stream is disposed once ReadEntries returns, and the entries are exposed through a
  /// read-only wrapper.
  /// </summary>
  private static IDictionary<string, int> ReadFontMap(FontReader fontSource) {
    using (Stream cffStream = fontSource.BuildStream()) {
      FontMapReader tableDirectory = new FontMapReader(cffStream);
      return new ReadOnlyDictionary<string, int>(tableDirectory.ReadEntries());
    }
  }
  [Serializable]
  private sealed class ValueConverter {
    public static System.Func<double, NumericValue> ConvertDelegate;
    
    public static readonly FontFace.ValueConverter Instance = new FontFace.ValueConverter();
    public ValueConverter() {}
    
    internal NumericValue ConvertValue(double value) {
      return NumericValue.FromDouble(System.Math.Round(value * 1000.0, 2, System.MidpointRounding.AwayFromZero));
    }
  }
}
