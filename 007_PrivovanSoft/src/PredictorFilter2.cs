/*
 * Filter object that reports itself as the LZW filter, keeps its settings in the filter's
 * parameter dictionary and supports encoding only. Getters read through GetParameters(false) and
 * fall back to defaults; setters write through GetParameters(true). GetPredictor and SetPredictor
 * use the Symbol.Columns entry, while GetColumns, SetColumns and the ColorSpaceKind pair use the
 * Symbol.Predictor entry. SetBitsPerComponent, SetColors and SetPredictor throw unless
 * GetColumns() already exceeds 1, so SetColumns or SetColorSpaceKind must be called first.
 */
using System;
using System.IO;

internal sealed class PredictorFilter2 : FilterBase2
{
   #region Constructors

   public PredictorFilter2() { }

   #endregion Constructors

   #region Methods

   public override FilterType GetFilterKind()
   {
      return FilterType.Lzw;
   }

   internal override Symbol GetFilterName()
   {
      return Symbol.LZWDecode;
   }

   /// <summary>
   /// Defaults to 8 when the entry is absent.
   /// </summary>
   public int GetBitsPerComponent()
   {
      return DictionaryChain.GetValueOrDefault<IntegerValue>(base.GetParameters(false), Symbol.BitsPerComponent, IntegerValue.Create(8)).GetEmpty();
   }

   /// <summary>
   /// Only 1, 2, 4, 8 or 16 are accepted, and only once GetColumns() is above 1.
   /// </summary>
   public void SetBitsPerComponent(int value)
   {
      if (value != 1 && value != 2 && value != 4 && value != 8 && value != 16)
      {
         throw ExceptionFactory.OutOfRangeVariadic(new object[] { EmbeddedStrings.GetString(-1352025634), value, 1, 2, 4, 8, 16 });
      }
      if (GetColumns() <= 1)
      {
         throw ExceptionFactory.InvalidOperationFormattedThird(new object[] { EmbeddedStrings.GetString(-1352095726), 1 });
      }
      base.GetParameters(true)[Symbol.BitsPerComponent] = IntegerValue.Create(value);
   }

   public int GetColors()
   {
      return DictionaryChain.GetValueOrDefault<IntegerValue>(base.GetParameters(false), Symbol.Colors, IntegerValue.Create(1)).GetEmpty();
   }

   /// <summary>
   /// Must be at least 1; the getter's default is also 1.
   /// </summary>
   public void SetColors(int value)
   {
      if (value < 1)
      {
         throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 1 });
      }
      if (GetColumns() <= 1)
      {
         throw ExceptionFactory.InvalidOperationFormattedThird(new object[] { EmbeddedStrings.GetString(-1352095726), 1 });
      }
      base.GetParameters(true)[Symbol.Colors] = IntegerValue.Create(value);
   }

   /// <summary>
   /// Reads the Symbol.Columns entry, with a default of 1.
   /// </summary>
   public int GetPredictor()
   {
      return DictionaryChain.GetValueOrDefault<IntegerValue>(base.GetParameters(false), Symbol.Columns, IntegerValue.Create(1)).GetEmpty();
   }

   public void SetPredictor(int value)
   {
      if (value < 1)
      {
         throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 1 });
      }
      if (GetColumns() <= 1)
      {
         throw ExceptionFactory.InvalidOperationFormattedThird(new object[] { EmbeddedStrings.GetString(-1352095726), 1 });
      }
      base.GetParameters(true)[Symbol.Columns] = IntegerValue.Create(value);
   }

   /// <summary>
   /// True when the EarlyChange entry is 1, including when it is absent; SetEarlyChange stores 1 or
   /// 0.
   /// </summary>
   public bool GetEarlyChange()
   {
      return DictionaryChain.GetValueOrDefault<IntegerValue>(base.GetParameters(false), Symbol.EarlyChange, IntegerValue.Create(1)).GetEmpty() == 1;
   }

   public void SetEarlyChange(bool value)
   {
      base.GetParameters(true)[Symbol.EarlyChange] = value ? IntegerValue.Create(1) : IntegerValue.Zero2;
   }

   /// <summary>
   /// Reads the Symbol.Predictor entry, default 1; the other setters check this value.
   /// </summary>
   public int GetColumns()
   {
      return DictionaryChain.GetValueOrDefault<IntegerValue>(base.GetParameters(false), Symbol.Predictor, IntegerValue.Create(1)).GetEmpty();
   }

   public void SetColumns(int value)
   {
      if (value < 1)
      {
         throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 1 });
      }
      base.GetParameters(true)[Symbol.Predictor] = IntegerValue.Create(value);
   }

   /// <summary>
   /// Maps the Predictor entry: 1 is None, 2 is Tiff and 10 to 15 are the PNG kinds; any other
   /// number is Unknown.
   /// </summary>
   public ColorSpaceKind GetColorSpaceKind()
   {
      switch (GetColumns())
      {
         case 1:
            return ColorSpaceKind.None;
         case 2:
            return ColorSpaceKind.Tiff;
         case 10:
            return ColorSpaceKind.PngNone;
         case 11:
            return ColorSpaceKind.PngSub;
         case 12:
            return ColorSpaceKind.PngUp;
         case 13:
            return ColorSpaceKind.PngAverage;
         case 14:
            return ColorSpaceKind.PngPaeth;
         case 15:
            return ColorSpaceKind.PngOptimum;
         default:
            return ColorSpaceKind.Unknown;
      }
   }

   /// <summary>
   /// Inverse of GetColorSpaceKind. None, Unknown and any other value store 1, after which
   /// SetBitsPerComponent, SetColors and SetPredictor are refused.
   /// </summary>
   public void SetColorSpaceKind(ColorSpaceKind kind)
   {
      switch (kind)
      {
         case ColorSpaceKind.Tiff:
            SetColumns(2);
            return;
         case ColorSpaceKind.PngNone:
            SetColumns(10);
            return;
         case ColorSpaceKind.PngSub:
            SetColumns(11);
            return;
         case ColorSpaceKind.PngUp:
            SetColumns(12);
            return;
         case ColorSpaceKind.PngAverage:
            SetColumns(13);
            return;
         case ColorSpaceKind.PngPaeth:
            SetColumns(14);
            return;
         case ColorSpaceKind.PngOptimum:
            SetColumns(15);
            return;
         default:
            SetColumns(1);
            return;
      }
   }

   /// <summary>
   /// Runs FilterEncoder over the input into memory, then passes that output to
   /// PredictorFilter.UndoPredictor together with the bits, colors, GetPredictor and GetColumns
   /// values, and returns its result.
   /// </summary>
   private protected override byte[] EncodeData(byte[] data)
   {
      MemoryStream output = new MemoryStream();
      FilterEncoder encoder = new FilterEncoder();
      encoder.Process(data, output);
      return PredictorFilter.UndoPredictor(output.ToArray(), GetBitsPerComponent(), GetColors(), GetPredictor(), GetColumns());
   }

   /// <summary>
   /// Decoding is not available; this always throws NotSupportedException.
   /// </summary>
   private protected override byte[] DecodeData(byte[] data)
   {
      throw new NotSupportedException(EmbeddedStrings.GetString(-1351751673));
   }

   #endregion Methods
}
