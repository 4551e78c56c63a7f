/*
 * Reads PDF content streams. ContentStreamReader turns tokens into objects, groups operands up to
 * each operator, and parses inline images between the image-data and end-image operators into a
 * stream object with expanded keys. ParseInlineImage needs the ContentInterpreter passed in, both
 * to resolve named color spaces and to receive the finished image. TypedObjectBase wraps a
 * dictionary, registers itself as its owner and picks a concrete wrapper from the dictionary's
 * type name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class ContentStreamReader : TokenReader
{
   #region Fields

   /// <summary>
   /// Maps both full and abbreviated inline-image keys to the full key. The full names map to
   /// themselves, so a key equal to one of them is swapped for the stored Symbol instance; that
   /// instance is what the ReferenceEquals tests in ExpandAbbreviation compare with.
   /// </summary>
   private static readonly IDictionary<Symbol, Symbol> keyAbbreviations = new Dictionary<Symbol, Symbol>
     {
         { Symbol.BitsPerComponent, Symbol.BitsPerComponent },
         { Symbol.ColorSpace, Symbol.ColorSpace },
         { Symbol.Decode, Symbol.Decode },
         { Symbol.DecodeParms, Symbol.DecodeParms },
         { Symbol.Filter, Symbol.Filter },
         { Symbol.Height, Symbol.Height },
         { Symbol.ImageMask, Symbol.ImageMask },
         { Symbol.Intent, Symbol.Intent },
         { Symbol.Interpolate, Symbol.Interpolate },
         { Symbol.Width, Symbol.Width },
         { Symbol.FromText(EmbeddedStrings.GetString(-1351754779)), Symbol.BitsPerComponent },
         { Symbol.AbbreviatedColorSpace, Symbol.ColorSpace },
         { Symbol.AbbreviatedDecode, Symbol.Decode },
         { Symbol.AbbreviatedDecodeParms, Symbol.DecodeParms },
         { Symbol.AbbreviatedFilter, Symbol.Filter },
         { Symbol.AbbreviatedHeight, Symbol.Height },
         { Symbol.FromText(EmbeddedStrings.GetString(-1351755237)), Symbol.ImageMask },
         { Symbol.AbbreviatedInterpolate, Symbol.Interpolate },
         { Symbol.AbbreviatedWidth, Symbol.Width }
     };
   /// <summary>
   /// Symbol.AbbreviatedInterpolate is also a key here. As a ColorSpace value it expands to
   /// Indexed, while as a dictionary key it expands to Interpolate.
   /// </summary>
   private static readonly IDictionary<Symbol, Symbol> colorSpaceAbbreviations = new Dictionary<Symbol, Symbol>
     {
         { Symbol.FromText(EmbeddedStrings.GetString(-1351755248)), Symbol.DeviceGray },
         { Symbol.FromText(EmbeddedStrings.GetString(-1351755256)), Symbol.DeviceRGB },
         { Symbol.FromText(EmbeddedStrings.GetString(-1351755202)), Symbol.DeviceCMYK },
         { Symbol.AbbreviatedInterpolate, Symbol.Indexed }
     };
   /// <summary>
   /// Used only for values under the Filter key, either a single name or each element of an array.
   /// </summary>
   private static readonly IDictionary<Symbol, Symbol> filterAbbreviations = new Dictionary<Symbol, Symbol>
     {
         { Symbol.AbbreviatedASCIIHex, Symbol.ASCIIHexDecode },
         { Symbol.AbbreviatedASCII85, Symbol.ASCII85Decode },
         { Symbol.FromText(EmbeddedStrings.GetString(-1352109652)), Symbol.LZWDecode },
         { Symbol.AbbreviatedFlate, Symbol.FlateDecode },
         { Symbol.FromText(EmbeddedStrings.GetString(-1351755211)), Symbol.RunLengthDecode },
         { Symbol.FromText(EmbeddedStrings.GetString(-1351755222)), Symbol.CCITTFaxDecode },
         { Symbol.FromText(EmbeddedStrings.GetString(-1351755232)), Symbol.DCTDecode }
     };

   #endregion Fields

   #region Constructors

   public ContentStreamReader(Stream stream) : base(stream) { }

   public ContentStreamReader(byte[] data) : this(new MemoryStream(data)) { }

   #endregion Constructors

   #region Methods

   /// <summary>
   /// Clears operands and collects every object up to the next Symbol whose IsRoot() is true, then
   /// returns that Symbol. At end of input it returns null, and operands holds whatever was read
   /// since the last operator.
   /// </summary>
   public Symbol ReadOperands(List<VisitableNode> operands)
   {
      operands.Clear();
      VisitableNode item;
      while ((item = ReadObject(Size2.Empty)) != null)
      {
         Symbol op = item as Symbol;
         if (op != null && op.IsRoot())
         {
            return op;
         }
         operands.Add(item);
      }
      return null;
   }

   /// <summary>
   /// Filter values are expanded name by name; arrays are expanded element by element into a new
   /// list. A ColorSpace name is looked up first in the abbreviation table and then through the
   /// interpreter's LookupValue. An array definition found there replaces the name: its GetEmpty()
   /// result when that is not null, or else the definition itself after SetLocked(true). Any other
   /// value, including an unknown name, is returned unchanged.
   /// </summary>
   private static VisitableNode ExpandAbbreviation(Symbol key, VisitableNode value, ContentInterpreter interpreter)
   {
      if (object.ReferenceEquals(key, Symbol.Filter))
      {
         Symbol name = value as Symbol;
         if (name != null)
         {
            Symbol fullName;
            if (filterAbbreviations.TryGetValue(name, out fullName))
            {
               return fullName;
            }
         }
         else
         {
            NodeList2 filters = value as NodeList2;
            if (filters != null)
            {
               NodeList2 expanded = NodeList2.GetEmpty();
               for (int i = 0; i < filters.Count; i++)
               {
                  expanded.Add(ExpandAbbreviation(key, filters[i], interpreter));
               }
               return expanded;
            }
         }
      }
      else if (object.ReferenceEquals(key, Symbol.ColorSpace))
      {
         Symbol name = value as Symbol;
         if (name != null)
         {
            Symbol fullName;
            if (colorSpaceAbbreviations.TryGetValue(name, out fullName))
            {
               return fullName;
            }
            TypedValue colorSpace = interpreter.LookupValue(name);
            if (colorSpace != null)
            {
               NodeList2 definition = colorSpace.GetOrCreateResult() as NodeList2;
               if (definition != null)
               {
                  if (((ClonableNode)definition).GetEmpty() == null)
                  {
                     return definition.SetLocked(true);
                  }
                  return ((ClonableNode)definition).GetEmpty();
               }
            }
         }
      }
      return value;
   }

   /// <summary>
   /// Reads name/value pairs until the image-data operator, then one whitespace byte, then the raw
   /// data, which is written into a new stream object. Pairs whose value is the empty node from
   /// ReadObject are dropped. Any object that is neither a non-root name nor the image-data
   /// operator goes to ThrowError.
   /// </summary>
   public ImageResource ParseInlineImage(ContentInterpreter interpreter)
   {
      PdfStreamObject image = PdfStreamObject.CreateEmpty();
      while (true)
      {
         VisitableNode item = ReadObject(Size2.Empty);
         Symbol key = item as Symbol;
         if (key != null && !key.IsRoot())
         {
            VisitableNode value = ReadObject(Size2.Empty);
            if (value == null)
            {
               ThrowError(EmbeddedStrings.GetString(-1351755178));
            }
            if (object.ReferenceEquals(value, VisitableNode.GetEmpty()))
            {
               continue;
            }
            Symbol fullKey;
            if (keyAbbreviations.TryGetValue(key, out fullKey))
            {
               key = fullKey;
            }
            // Keys are normalised before expansion, so abbreviated and full keys land on the same
            // entry; a repeated key overwrites the earlier value.
            image.GetDictionary()[key] = ExpandAbbreviation(key, value, interpreter);
            continue;
         }
         if (key != null && key.Equals(Symbol.ImageDataOperator))
         {
            break;
         }
         ThrowError(EmbeddedStrings.GetString(-1351755197));
      }

      if (!IsWhitespace(ReadRawByte(), true))
      {
         ThrowError(EmbeddedStrings.GetString(-1351755162));
      }

      byte[] data = null;
      int components;
      // The component count comes from the color space. A name goes through TypedValue.FromKind
      // and an array through TypedValue.ParseFrom; either gives 0 when not recognised. With no
      // color space at all the count is 1.
      VisitableNode colorSpace = DictionaryChain.GetResolvedValue(image.GetDictionary(), Symbol.ColorSpace, true, new ValueKind[] { ValueKind.Name, ValueKind.Array });
      Symbol colorSpaceName = colorSpace as Symbol;
      if (colorSpaceName != null)
      {
         TypedValue kind = TypedValue.FromKind(colorSpaceName);
         components = kind != null ? kind.GetComponentCount() : 0;
      }
      else
      {
         NodeList2 colorSpaceArray = colorSpace as NodeList2;
         if (colorSpaceArray != null)
         {
            TypedValue kind = TypedValue.ParseFrom(colorSpaceArray);
            components = kind != null ? kind.GetComponentCount() : 0;
         }
         else
         {
            components = 1;
         }
      }

      // BitsPerComponent defaults to 1 when absent.
      int bitsPerComponent = DictionaryChain.GetValueOrDefault<IntegerValue>(image.GetDictionary(), Symbol.BitsPerComponent, IntegerValue.Create(1)).GetEmpty();
      // The exact data length is known only when there is no Filter, both Width and Height are
      // present and the component count is known. Otherwise the end is found by scanning for the
      // end marker.
      if (!image.GetDictionary().ContainsKey(Symbol.Filter) && image.GetDictionary().ContainsKey(Symbol.Height) && image.GetDictionary().ContainsKey(Symbol.Width) && components > 0)
      {
         int height = Math.Max(1, DictionaryChain.GetValueOrDefault<IntegerValue>(image.GetDictionary(), Symbol.Height, IntegerValue.Zero2).GetEmpty());
         int width = Math.Max(1, DictionaryChain.GetValueOrDefault<IntegerValue>(image.GetDictionary(), Symbol.Width, IntegerValue.Zero2).GetEmpty());
         // The double value is used only to reject sizes over Array.MaxLength; the long value
         // below is the real count. Rows are padded to whole bytes: Width 10, 8 bits and 3
         // components give (240 + 7) / 8 = 30 bytes per row, and Height 5 gives 150 bytes.
         double expectedLength = ((double)width * bitsPerComponent * components + 7) / 8 * height;
         if (expectedLength < 0 || expectedLength > Array.MaxLength)
         {
            ThrowError(EmbeddedStrings.GetString(-1351755083));
         }
         long length = ((long)width * bitsPerComponent * components + 7) / 8 * height;
         MemoryStream received = new MemoryStream();
         // A first byte that is not whitespace is the first data byte. A whitespace byte here is
         // skipped as extra separation after the operator.
         int first = ReadRawByte();
         long start = 0;
         if (!IsWhitespace(first, false))
         {
            received.WriteByte((byte)first);
            start++;
         }
         for (long i = start; i < length; i++)
         {
            int next = ReadRawByte();
            if (next == -1)
            {
               ThrowError(EmbeddedStrings.GetString(-1351755083));
            }
            received.WriteByte((byte)next);
         }
         data = received.ToArray();
         // One extra token is tolerated before the end-image operator; if neither of the next two
         // objects is that operator, parsing fails.
         if (!Symbol.EndImageOperator.Equals(ReadObject(Size2.Empty)) && !Symbol.EndImageOperator.Equals(ReadObject(Size2.Empty)))
         {
            ThrowError(EmbeddedStrings.GetString(-1351755056));
         }
      }
      else
      {
         MemoryStream buffer = new MemoryStream();
         // state follows the end marker: 1 after CR, LF or space, 2 after 'E' (byte 69), 3 after
         // 'I' (byte 73) that follows 'E'. tailLength counts the marker bytes seen, including a
         // leading whitespace. The data ends at a whitespace after 'EI' when that whitespace is a
         // space or the marker was preceded by whitespace; the marker and that byte are then cut
         // off.
         int state = 0;
         int tailLength = 0;
         int current;
         while ((current = ReadRawByte()) != -1)
         {
            buffer.WriteByte((byte)current);
            if (current == 10 || current == 13 || current == 32)
            {
               // For data followed by LF, 'E', 'I', space, tailLength is 3 at the space, so 4
               // bytes are removed and the data ends just before the LF.
               if (state == 3 && (current == 32 || tailLength > 2))
               {
                  buffer.SetLength(buffer.Length - tailLength - 1L);
                  data = buffer.ToArray();
                  break;
               }
               tailLength = 1;
               state = 1;
               continue;
            }
            if (current == 69)
            {
               state = 2;
               tailLength++;
            }
            else if (state == 2 && current == 73)
            {
               state = 3;
               tailLength++;
            }
            else
            {
               state = 0;
               tailLength = 0;
            }
         }
         // Reaching the end of input without an end marker is an error.
         if (data == null)
         {
            ThrowError(EmbeddedStrings.GetString(-1351755017));
         }
         // A missing Height is derived as whole rows. Width 10, 8 bits and 1 component give
         // 10-byte rows, so 55 data bytes give Height 5. When Width is also absent it counts as 1.
         if (!image.GetDictionary().ContainsKey(Symbol.Height))
         {
            long rowLength = ((long)Math.Max(1, DictionaryChain.GetValueOrDefault<IntegerValue>(image.GetDictionary(), Symbol.Width, IntegerValue.Zero2).GetEmpty()) * bitsPerComponent * components + 7) / 8;
            image.GetDictionary()[Symbol.Height] = IntegerValue.Create((int)(data.Length / rowLength));
         }
         else if (!image.GetDictionary().ContainsKey(Symbol.Width))
         {
            // A missing Width with a known Height is derived from the byte count with the formula
            // below, rounded toward zero.
            int height = Math.Max(1, DictionaryChain.GetValueOrDefault<IntegerValue>(image.GetDictionary(), Symbol.Height, IntegerValue.Zero2).GetEmpty());
            image.GetDictionary()[Symbol.Width] = IntegerValue.Create((int)((8L * data.Length - 7L * height) / ((long)bitsPerComponent * components * height)));
         }
      }

      // The collected bytes go through a raw-mode stream opened for writing. The image is then
      // applied to the interpreter's context and wrapped as an ImageResource.
      using (Stream stream = image.OpenStream(StreamMode.Raw, StreamAccess.Write))
      {
         stream.Write(data, 0, data.Length);
      }
      LazyNode.Create(image).ApplyValue(interpreter.GetContext());
      return ImageResource.FromStream(image);
   }

   /// <summary>
   /// Maps one token to an object. Arrays and dictionaries go to ReadArray and ReadDictionary,
   /// numbers parse invariantly, strings keep hex or literal form from hexMode, and names become
   /// raw Symbols. KeywordK and KeywordP become the true and false values, KeywordSmall the empty
   /// node, and any other keyword a Symbol built from its bytes. End of input or an unknown token
   /// kind gives null.
   /// </summary>
   protected override VisitableNode ReadObject(Size2 size)
   {
      if (!ReadNext())
      {
         return null;
      }
      switch (CurrentKind())
      {
         case TokenReader.TokenKind.ArrayStart:
            return ReadArray(size);
         case TokenReader.TokenKind.DictionaryStart:
            return ReadDictionary(size);
         case TokenReader.TokenKind.Number:
            return NumericValue.ParseInvariant(GetBufferText());
         case TokenReader.TokenKind.String:
            return StringValue.Create(GetBufferBytes(), hexMode ? StringFormat.Hex : StringFormat.Literal);
         case TokenReader.TokenKind.Name:
            return Symbol.CreateRaw(GetBufferBytes());
         case TokenReader.TokenKind.Keyword:
            if (GetBufferBytes().SequenceEqual(KeywordK))
            {
               return BooleanValue.GetTrue();
            }
            if (GetBufferBytes().SequenceEqual(KeywordP))
            {
               return BooleanValue.GetFalse();
            }
            if (GetBufferBytes().SequenceEqual(KeywordSmall))
            {
               return VisitableNode.GetEmpty();
            }
            return Symbol.FromBytes(GetBufferBytes());
         default:
            return null;
      }
   }

   #endregion Methods
}

/// <summary>
/// Base for objects backed by a HashDictionary. The constructor registers the new object as the
/// dictionary's owner, and GetOrCreateResult hands back that same dictionary.
/// </summary>
internal abstract class TypedObjectBase : DeferredBase
{
   #region Fields

   private readonly HashDictionary dictionary;

   #endregion Fields

   #region Constructors

   private protected TypedObjectBase(HashDictionary dictionary)
   {
      this.dictionary = dictionary;
      this.dictionary.Owner(this);
   }

   #endregion Constructors

   #region Methods

   public abstract ActionKind GetNodeKind();

   internal override TreeNodeBase GetOrCreateResult()
   {
      return dictionary;
   }

   /// <summary>
   /// Chooses the wrapper from the required Name entry under Symbol.ActionTypeKey. The seven known
   /// type names each map to their own factory, and any other name falls back to GenericAction. The
   /// cast to Symbol relies on the lookup being limited to ValueKind.Name.
   /// </summary>
   internal static TypedObjectBase CreateFromNode(HashDictionary dictionary)
   {
      Symbol subtype = (Symbol)DictionaryChain.GetResolvedRequiredValue(dictionary, Symbol.ActionTypeKey, new ValueKind[] { ValueKind.Name });
      if (Symbol.ActionDictionaryType.Equals(subtype))
      {
         return ActionDictionary.CreateFromNode(dictionary);
      }
      if (Symbol.NameValueType.Equals(subtype))
      {
         return NameValue.CreateFromNode(dictionary);
      }
      if (Symbol.ContentItemType.Equals(subtype))
      {
         return ContentItem2.CreateFromNode(dictionary);
      }
      if (Symbol.GuideShapeType.Equals(subtype))
      {
         return GuideShape.CreateFromNode(dictionary);
      }
      if (Symbol.ProfileContextType.Equals(subtype))
      {
         return ProfileContext.CreateFromNode(dictionary);
      }
      if (Symbol.TextNoteType.Equals(subtype))
      {
         return TextNote.CreateFromNode(dictionary);
      }
      if (Symbol.StreamStringType.Equals(subtype))
      {
         return StreamStringValue.CreateFromNode(dictionary);
      }
      return GenericAction.CreateFromNode(dictionary);
   }

   #endregion Methods
}
