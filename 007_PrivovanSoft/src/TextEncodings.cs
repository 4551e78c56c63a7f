/// <summary>
/// Holds shared Encoding instances and a case-insensitive table from charset names to them, built
/// once by the static initializers. The UTF-8 and UTF-16 fields are constructed directly without
/// byte order marks, while each named field resolves its encoding through GetEncodingOrFallback,
/// which substitutes Utf8NoBom when the runtime cannot supply the name. GetEncodingFromCharset
/// pulls a name=value setting out of a longer string and returns null unless the table knows the
/// value. GetKnownEncoding looks a name up directly and returns Utf8NoBom on a miss. IsUnicode
/// tests an encoding against the two UTF-16 fields.
/// </summary>
internal static class TextEncodings
{
   /// <summary>
   /// Passing false leaves the preamble empty, so writers using this encoding emit no byte order
   /// mark; it is also the fallback for every failed lookup, so it must stay declared above every
   /// field that calls GetEncodingOrFallback.
   /// </summary>
   public static readonly System.Text.Encoding Utf8NoBom = new System.Text.UTF8Encoding(encoderShouldEmitUTF8Identifier: false);

   /// <summary>
   /// UTF-16 big-endian without a byte order mark; IsUnicode recognises only this exact instance,
   /// not other UnicodeEncoding objects with the same settings.
   /// </summary>
   public static readonly System.Text.Encoding BigEndianUnicode = new System.Text.UnicodeEncoding(bigEndian: true, byteOrderMark: false);

   /// <summary>
   /// UTF-16 little-endian without a byte order mark, paired with BigEndianUnicode in IsUnicode and
   /// shared by two keys of the charset table.
   /// </summary>
   public static readonly System.Text.Encoding LittleEndianUnicode = new System.Text.UnicodeEncoding(bigEndian: false, byteOrderMark: false);

   /// <summary>
   /// When the name cannot be resolved, this field holds Utf8NoBom rather than null, and the same
   /// holds for every field from here down to IBM437, so none of them is ever null.
   /// </summary>
   public static readonly System.Text.Encoding US_ASCII = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086152));

   public static readonly System.Text.Encoding ISO_8859_1 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086165));

   /// <summary>
   /// CreateEncodingMap adds this field under one key only; encoding11 there resolves this same
   /// name again with its own fallback instead of reusing the field.
   /// </summary>
   public static readonly System.Text.Encoding CP1252 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086118));

   public static readonly System.Text.Encoding ISO_8859_15 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086132));

   /// <summary>
   /// The charset table registers this field under the same name it is resolved from and under five
   /// other keys.
   /// </summary>
   public static readonly System.Text.Encoding ISO_8859_2 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086141));

   /// <summary>
   /// Registered in the table under its own lookup name plus two further aliases.
   /// </summary>
   public static readonly System.Text.Encoding CP1250 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086095));

   public static readonly System.Text.Encoding ISO_8859_3 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086052));

   public static readonly System.Text.Encoding ISO_8859_4 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086069));

   public static readonly System.Text.Encoding ISO_8859_5 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086026));

   public static readonly System.Text.Encoding ISO_8859_6 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086043));

   public static readonly System.Text.Encoding ISO_8859_7 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086512));

   public static readonly System.Text.Encoding ISO_8859_8 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086465));

   public static readonly System.Text.Encoding ISO_8859_9 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086486));

   public static readonly System.Text.Encoding ISO_8859_13 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086439));

   public static readonly System.Text.Encoding WINDOWS_1253 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086460));

   public static readonly System.Text.Encoding WINDOWS_1254 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086411));

   public static readonly System.Text.Encoding WINDOWS_1255 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086430));

   public static readonly System.Text.Encoding WINDOWS_1256 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086381));

   /// <summary>
   /// CreateEncodingMap resolves this same name in a separate call for encoding8, so the table
   /// holds the result of that call rather than this field.
   /// </summary>
   public static readonly System.Text.Encoding WINDOWS_1257 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086400));

   public static readonly System.Text.Encoding WINDOWS_1258 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086354));

   public static readonly System.Text.Encoding IBM437 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086367));

   /// <summary>
   /// Must stay below the encoding fields: static initializers run in textual order, and
   /// CreateEncodingMap reads those fields, so moving this line up would store null values in the
   /// table.
   /// </summary>
   private static readonly System.Collections.Generic.Dictionary<string, System.Text.Encoding> encodings = CreateEncodingMap();

   /// <summary>
   /// Compares by reference, because Encoding does not overload ==, so only the two shared UTF-16
   /// instances count and any separately created UnicodeEncoding returns false. Called on null, the
   /// first test passes and the second returns false.
   /// </summary>
   public static bool IsUnicode(this System.Text.Encoding encoding)
   {
      if (encoding != BigEndianUnicode)
      {
         return encoding == LittleEndianUnicode;
      }
      return true;
   }

   /// <summary>
   /// Finds the first case-insensitive occurrence of PropertyKeys.A, expects '=' after skipping
   /// characters for which CharClassifier.p holds, then reads the value, either quoted with double
   /// or single quotes or bare up to ';' or such a character. Returns null when that value is not a
   /// table key, otherwise the table's encoding. A null argument throws NullReferenceException at
   /// the first Length access.
   /// </summary>
   public static System.Text.Encoding GetEncodingFromCharset(string characterSet)
   {
      int num;
      // Collects the extracted value; it stays empty when there is no match, no '=', nothing after
      // '=', or no closing quote.
      string text = string.Empty;
      num = 0;
      int i;
      // Start positions stop 8 characters before the end, so i + 7 always indexes a character
      // inside the string.
      for (i = num; i < characterSet.Length - 7; i++)
      {
         if (characterSet.Substring(i).StartsWith(PropertyKeys.A, System.StringComparison.OrdinalIgnoreCase))
         {
            // num marks the position 7 characters after the match start; since that is at least 7,
            // num > 0 below means a match was found.
            num = i + 7;
            break;
         }
      }
      // With no match num is still 0, this block is skipped and text stays empty.
      if (num > 0 && num < characterSet.Length)
      {
         // Stopping at Length - 1 keeps characterSet[num] in range for the '=' test even when
         // every remaining character satisfies CharClassifier.p.
         while (num < characterSet.Length - 1 && CharClassifier.p(characterSet[num]))
         {
            num++;
         }
         // A match not followed by '=' is dropped and the search restarts on the remainder from
         // num; that remainder is at least 7 characters shorter, so the recursion always ends.
         if (characterSet[num] != '=')
         {
            return GetEncodingFromCharset(characterSet.Substring(num));
         }
         // Steps over '=' and skips the following CharClassifier.p characters; the Length check
         // after the loop covers a string that ends right after '='.
         num++;
         while (num < characterSet.Length && CharClassifier.p(characterSet[num]))
         {
            num++;
         }
         if (num < characterSet.Length)
         {
            // Quoted value: only the text up to the matching closing quote is kept, and without a
            // closing quote text stays empty.
            if (characterSet[num] == '"')
            {
               characterSet = characterSet.Substring(num + 1);
               // IndexOf searches the substring that starts after the opening quote, so num2 is
               // directly the length of the value.
               int num2 = characterSet.IndexOf('"');
               if (num2 != -1)
               {
                  text = characterSet.Substring(0, num2);
               }
            }
            else if (characterSet[num] == '\'')
            {
               // Same rule as the double-quoted case, applied to single quotes.
               characterSet = characterSet.Substring(num + 1);
               int num3 = characterSet.IndexOf('\'');
               if (num3 != -1)
               {
                  text = characterSet.Substring(0, num3);
               }
            }
            else
            {
               // Bare value: everything from num up to the first ';', the first character for
               // which CharClassifier.p holds, or the end. Example: for a remainder abc;x where p
               // is false for a, b and c, num4 counts 3 and text becomes abc.
               characterSet = characterSet.Substring(num);
               int num4 = 0;
               for (i = 0; i < characterSet.Length && !CharClassifier.p(characterSet[i]) && characterSet[i] != ';'; i++)
               {
                  num4++;
               }
               text = characterSet.Substring(0, num4);
            }
         }
      }
      // An unknown value gives null here, unlike GetKnownEncoding, which would fall back to
      // Utf8NoBom, so callers can use null to detect an unrecognised charset.
      if (!IsKnownEncoding(text))
      {
         return null;
      }
      return GetKnownEncoding(text);
   }

   /// <summary>
   /// Matching ignores letter case because the table uses StringComparer.OrdinalIgnoreCase; unlike
   /// GetKnownEncoding there is no null guard, and ContainsKey throws ArgumentNullException for a
   /// null name.
   /// </summary>
   public static bool IsKnownEncoding(string encoding)
   {
      return encodings.ContainsKey(encoding);
   }

   public static System.Text.Encoding GetKnownEncoding(string encoding)
   {
      // The null check must come first because TryGetValue throws on a null key; null and unknown
      // names both return Utf8NoBom, so a miss looks the same as a real UTF-8 entry.
      if (encoding != null && encodings.TryGetValue(encoding, out var value))
      {
         return value;
      }
      return Utf8NoBom;
   }

   /// <summary>
   /// Encoding.GetEncoding throws for names the runtime does not recognise or support; any
   /// exception is caught and the given fallback, or Utf8NoBom when none is given, is returned.
   /// This relies on Utf8NoBom being initialised before the field that calls it.
   /// </summary>
   private static System.Text.Encoding GetEncodingOrFallback(string name, System.Text.Encoding fallback = null)
   {
      try
      {
         return System.Text.Encoding.GetEncoding(name);
      }
      catch (System.Exception)
      {
         return fallback ?? Utf8NoBom;
      }
   }

   /// <summary>
   /// Builds the charset table: the initializer registers aliases for the shared fields, then each
   /// later group resolves one encoding once and adds several alias keys that share that instance.
   /// Adding an existing key, including one that differs only in case, throws ArgumentException,
   /// which inside this static initializer surfaces as TypeInitializationException on first use of
   /// TextEncodings, so each new alias must be unique ignoring case.
   /// </summary>
   private static System.Collections.Generic.Dictionary<string, System.Text.Encoding> CreateEncodingMap()
   {
      // OrdinalIgnoreCase makes IsKnownEncoding, GetKnownEncoding and GetEncodingFromCharset match
      // names regardless of letter case, with no culture-specific rules.
      System.Collections.Generic.Dictionary<string, System.Text.Encoding> dictionary = new System.Collections.Generic.Dictionary<string, System.Text.Encoding>(System.StringComparer.OrdinalIgnoreCase)
      {
         { EmbeddedStrings.GetString(-1352086326), Utf8NoBom },
         { EmbeddedStrings.GetString(-1352086286), Utf8NoBom },
         { EmbeddedStrings.GetString(-1352086298), Utf8NoBom },
         { EmbeddedStrings.GetString(-1352085731), BigEndianUnicode },
         { EmbeddedStrings.GetString(-1352085748), LittleEndianUnicode },
         { EmbeddedStrings.GetString(-1352085759), LittleEndianUnicode },
         { EmbeddedStrings.GetString(-1352085712), ISO_8859_2 },
         { EmbeddedStrings.GetString(-1352085726), ISO_8859_2 },
         { EmbeddedStrings.GetString(-1352085680), ISO_8859_2 },
         { EmbeddedStrings.GetString(-1352085695), ISO_8859_2 },
         { EmbeddedStrings.GetString(-1352085647), ISO_8859_2 },
         { EmbeddedStrings.GetString(-1352086141), ISO_8859_2 },
         { EmbeddedStrings.GetString(-1352085661), CP1250 },
         { EmbeddedStrings.GetString(-1352086095), CP1250 },
         { EmbeddedStrings.GetString(-1352085612), CP1250 },
         { EmbeddedStrings.GetString(-1352085625), ISO_8859_3 },
         { EmbeddedStrings.GetString(-1352086052), ISO_8859_3 },
         { EmbeddedStrings.GetString(-1352085576), ISO_8859_3 },
         { EmbeddedStrings.GetString(-1352085589), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085548), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085567), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085515), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085530), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085990), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352086008), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085955), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085974), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085925), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085941), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085894), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085909), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085867), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085878), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352086354), WINDOWS_1258 },
         { EmbeddedStrings.GetString(-1352086069), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085825), ISO_8859_4 },
         { EmbeddedStrings.GetString(-1352085842), ISO_8859_5 },
         { EmbeddedStrings.GetString(-1352086026), ISO_8859_5 },
         { EmbeddedStrings.GetString(-1352085853), ISO_8859_5 },
         { EmbeddedStrings.GetString(-1352085806), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352085817), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352085771), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352085790), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352087277), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352087293), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352087246), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352087261), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352087219), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352087230), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352086043), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352087177), ISO_8859_6 },
         { EmbeddedStrings.GetString(-1352087194), ISO_8859_7 },
         { EmbeddedStrings.GetString(-1352086512), ISO_8859_7 },
         { EmbeddedStrings.GetString(-1352087141), ISO_8859_7 },
         { EmbeddedStrings.GetString(-1352087158), ISO_8859_8 },
         { EmbeddedStrings.GetString(-1352086465), ISO_8859_8 },
         { EmbeddedStrings.GetString(-1352087105), ISO_8859_8 },
         { EmbeddedStrings.GetString(-1352087122), ISO_8859_9 },
         { EmbeddedStrings.GetString(-1352086486), ISO_8859_9 },
         { EmbeddedStrings.GetString(-1352087133), ISO_8859_9 },
         { EmbeddedStrings.GetString(-1352087086), ISO_8859_13 },
         { EmbeddedStrings.GetString(-1352086439), ISO_8859_13 },
         { EmbeddedStrings.GetString(-1352087097), ISO_8859_13 }
      };
      // The name used to resolve this group's encoding is also added as one of its four keys, so a
      // failed resolution sends all four to Utf8NoBom.
      System.Text.Encoding encoding = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352087050), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352087066), encoding);
      dictionary.Add(EmbeddedStrings.GetString(-1352087532), encoding);
      dictionary.Add(EmbeddedStrings.GetString(-1352087050), encoding);
      dictionary.Add(EmbeddedStrings.GetString(-1352087542), encoding);
      System.Text.Encoding encoding2 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352087496), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352087496), encoding2);
      dictionary.Add(EmbeddedStrings.GetString(-1352087515), encoding2);
      System.Text.Encoding encoding3 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352087473), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352087485), encoding3);
      dictionary.Add(EmbeddedStrings.GetString(-1352087473), encoding3);
      dictionary.Add(EmbeddedStrings.GetString(-1352087431), encoding3);
      dictionary.Add(EmbeddedStrings.GetString(-1352087448), encoding3);
      // The next four groups reuse the WINDOWS_1253 to WINDOWS_1256 fields, each registered under
      // its own lookup name among its aliases.
      dictionary.Add(EmbeddedStrings.GetString(-1352087395), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352086460), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352087413), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352087368), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352087384), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352087333), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352087352), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352087310), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352087317), WINDOWS_1253);
      dictionary.Add(EmbeddedStrings.GetString(-1352086756), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086411), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086774), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086725), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086741), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086694), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086709), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086667), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086678), WINDOWS_1254);
      dictionary.Add(EmbeddedStrings.GetString(-1352086625), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352086430), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352086643), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352086598), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352086614), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352086563), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352086582), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352086540), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352086547), WINDOWS_1255);
      dictionary.Add(EmbeddedStrings.GetString(-1352087010), WINDOWS_1256);
      dictionary.Add(EmbeddedStrings.GetString(-1352087033), WINDOWS_1256);
      dictionary.Add(EmbeddedStrings.GetString(-1352086381), WINDOWS_1256);
      dictionary.Add(EmbeddedStrings.GetString(-1352086986), WINDOWS_1256);
      dictionary.Add(EmbeddedStrings.GetString(-1352087001), WINDOWS_1256);
      dictionary.Add(EmbeddedStrings.GetString(-1352086953), WINDOWS_1256);
      dictionary.Add(EmbeddedStrings.GetString(-1352086970), WINDOWS_1256);
      dictionary.Add(EmbeddedStrings.GetString(-1352086921), WINDOWS_1256);
      // encoding4 is shared by fourteen keys, so a failed resolution sends every one of them to
      // Utf8NoBom.
      System.Text.Encoding encoding4 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086943), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352086898), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352086909), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352086862), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352086880), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352086834), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352086791), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352086943), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352086808), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352092393), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352092414), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352092365), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352092381), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352092334), encoding4);
      dictionary.Add(EmbeddedStrings.GetString(-1352092349), encoding4);
      System.Text.Encoding encoding5 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352092307), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352092262), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092284), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092233), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092250), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092198), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092307), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092209), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092164), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092180), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092641), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092660), encoding5);
      dictionary.Add(EmbeddedStrings.GetString(-1352092618), encoding5);
      System.Text.Encoding encoding6 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352092635), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352092590), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092608), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092565), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092635), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092516), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092533), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092488), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092504), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092453), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092472), encoding6);
      dictionary.Add(EmbeddedStrings.GetString(-1352092430), encoding6);
      System.Text.Encoding encoding7 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352092441), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352091886), encoding7);
      dictionary.Add(EmbeddedStrings.GetString(-1352092441), encoding7);
      dictionary.Add(EmbeddedStrings.GetString(-1352091904), encoding7);
      // Resolves the same name as the WINDOWS_1257 field in a second GetEncodingOrFallback call,
      // so these three keys get the result of this call, not the field.
      System.Text.Encoding encoding8 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086400), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352086400), encoding8);
      dictionary.Add(EmbeddedStrings.GetString(-1352091854), encoding8);
      dictionary.Add(EmbeddedStrings.GetString(-1352091869), encoding8);
      System.Text.Encoding encoding9 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352091821), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352091839), encoding9);
      dictionary.Add(EmbeddedStrings.GetString(-1352091821), encoding9);
      dictionary.Add(EmbeddedStrings.GetString(-1352091793), encoding9);
      dictionary.Add(EmbeddedStrings.GetString(-1352091748), encoding9);
      dictionary.Add(EmbeddedStrings.GetString(-1352091764), encoding9);
      dictionary.Add(EmbeddedStrings.GetString(-1352091718), encoding9);
      System.Text.Encoding encoding10 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352091725), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352091740), encoding10);
      dictionary.Add(EmbeddedStrings.GetString(-1352091690), encoding10);
      dictionary.Add(EmbeddedStrings.GetString(-1352091700), encoding10);
      dictionary.Add(EmbeddedStrings.GetString(-1352091725), encoding10);
      dictionary.Add(EmbeddedStrings.GetString(-1352091709), encoding10);
      // Single-name entries resolve and register the same name in one step.
      dictionary.Add(EmbeddedStrings.GetString(-1352091660), GetEncodingOrFallback(EmbeddedStrings.GetString(-1352091660), null));
      // encoding11 first tries the name the CP1252 field was resolved from; if that fails it uses
      // the encoding resolved for a second name, which itself falls back to Utf8NoBom. The inner
      // call is an argument, so it runs even when the first name succeeds.
      System.Text.Encoding encoding11 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352086118), GetEncodingOrFallback(EmbeddedStrings.GetString(-1352091671), null));
      dictionary.Add(EmbeddedStrings.GetString(-1352092135), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092149), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092102), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092124), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092071), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092085), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092040), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092050), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092002), encoding11);
      dictionary.Add(EmbeddedStrings.GetString(-1352092014), GetEncodingOrFallback(EmbeddedStrings.GetString(-1352092014), null));
      // This key maps to the CP1252 field itself, not to encoding11.
      dictionary.Add(EmbeddedStrings.GetString(-1352092029), CP1252);
      System.Text.Encoding encoding12 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352091979), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352091979), encoding12);
      dictionary.Add(EmbeddedStrings.GetString(-1352091995), encoding12);
      // ISO_8859_15 aliases use the field, starting with the name the field was resolved from.
      dictionary.Add(EmbeddedStrings.GetString(-1352086132), ISO_8859_15);
      dictionary.Add(EmbeddedStrings.GetString(-1352091947), ISO_8859_15);
      dictionary.Add(EmbeddedStrings.GetString(-1352091966), ISO_8859_15);
      dictionary.Add(EmbeddedStrings.GetString(-1352091916), ISO_8859_15);
      dictionary.Add(EmbeddedStrings.GetString(-1352091927), ISO_8859_15);
      // The next three groups each pair the name they resolve with one further alias.
      System.Text.Encoding encoding13 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352093416), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352093434), encoding13);
      dictionary.Add(EmbeddedStrings.GetString(-1352093416), encoding13);
      System.Text.Encoding encoding14 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352093388), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352093406), encoding14);
      dictionary.Add(EmbeddedStrings.GetString(-1352093388), encoding14);
      System.Text.Encoding encoding15 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352093360), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352093360), encoding15);
      dictionary.Add(EmbeddedStrings.GetString(-1352093314), encoding15);
      dictionary.Add(EmbeddedStrings.GetString(-1352093336), GetEncodingOrFallback(EmbeddedStrings.GetString(-1352093336), null));
      // The last two entries each resolve and register one name; after this the table is complete,
      // and nothing in this class modifies it afterwards.
      System.Text.Encoding encoding16 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352093288), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352093288), encoding16);
      System.Text.Encoding encoding17 = GetEncodingOrFallback(EmbeddedStrings.GetString(-1352093299), null);
      dictionary.Add(EmbeddedStrings.GetString(-1352093299), encoding17);
      return dictionary;
   }
}
