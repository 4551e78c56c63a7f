/*
 * Recursive-descent parser that turns track-list values into INode trees: bracketed name lists,
 * quoted row strings, sizes, MinMax and FitContent calls, and Repeat groups. Each parser is an
 * extension on TokenReader2 and returns null on failure, so callers can try alternatives with ??.
 * Most parsers that consume input before failing rewind the reader with CharReader.Restore to
 * where they started. ParseExpression is the entry point and chooses between a plain rows/columns
 * pair and a template of quoted rows. The lower methods combine through ParseTrackList and
 * ParseRepeat, which take parser delegates.
 */
using System;
using System.Collections.Generic;

internal static class ExpressionParser2
{
   #region Methods

   /// <summary>
   /// There are three outcomes. The None keyword gives a StringKey. A row list followed by '/' and
   /// a column list gives MergedNode(rows, columns, null). Otherwise a run of quoted template rows,
   /// optionally followed by '/' and columns, gives MergedNode(rows, columns or null, area names).
   /// A row list with no '/' after it, or with nothing valid after the '/', is rejected: the reader
   /// is rewound and null is returned.
   /// </summary>
   public static INode ParseExpression(this TokenReader2 reader)
   {
      int start = reader.Position();
      if (CssValueParser.ReadKeywordMatch(reader, EasingNames.None))
      {
         return new StringKey(EasingNames.None);
      }
      INode rows = ParseTerm(reader) ?? ParseWrappedSequence(reader);
      if (rows != null)
      {
         if (CharReader.SkipSpaces(reader) == '/')
         {
            CharReader.NextNonSpace(reader);
            INode columns = ParseTerm(reader) ?? ParseWrappedSequence(reader);
            if (columns != null)
            {
               CharReader.SkipSpaces(reader);
               return new MergedNode(rows, columns, null);
            }
         }
      }
      else
      {
         // Template branch: each row adds an ArrayDefinition of its leading names, size and
         // trailing names to rowList and its quoted string to areaNames, so both lists share
         // indices.
         List<INode> rowList = new List<INode>();
         INode columns = null;
         List<INode> areaNames = new List<INode>();
         bool found = false;
         while (!reader.IsAtEnd())
         {
            Tuple<StringSequence?, string, INode, StringSequence?> row = ParseTemplateRow(reader);
            if (row == null)
            {
               break;
            }
            found = true;
            CharReader.SkipSpaces(reader);
            // The nullable name lists are boxed to INode, so a missing list becomes a null entry
            // and every row keeps three slots.
            rowList.Add(new ArrayDefinition(new INode[] { (INode)row.Item1, row.Item3, (INode)row.Item4 }, null));
            areaNames.Add(new IdentifierValue(row.Item2));
         }
         if (found)
         {
            // Columns after a template may only use ParseTermOrEnd items, so Repeat groups are not
            // accepted there. If the '/' is not followed by a valid list, the whole expression is
            // undone.
            if (reader.Current() == '/')
            {
               CharReader.NextNonSpace(reader);
               columns = ParseTermOrEnd(reader);
               if (columns == null)
               {
                  CharReader.Restore(reader, start);
                  return null;
               }
            }
            ArrayDefinition rowDefinition = new ArrayDefinition(rowList.ToArray(), null);
            ArrayDefinition nameDefinition = new ArrayDefinition(areaNames.ToArray(), null);
            return new MergedNode(rowDefinition, columns, nameDefinition);
         }
      }
      CharReader.Restore(reader, start);
      return null;
   }

   /// <summary>
   /// A row is optional names, a required string literal, an optional size from
   /// ParseFunctionOrGroup (null when absent), then optional names. The row loop in ParseExpression
   /// stops at the first place where no string literal follows.
   /// </summary>
   private static Tuple<StringSequence?, string, INode, StringSequence?> ParseTemplateRow(this TokenReader2 reader)
   {
      StringSequence? namesBefore = ParseOptionalNameList(reader);
      CharReader.SkipSpaces(reader);
      string areas = StringLiteralReader.Read(reader);
      CharReader.SkipSpaces(reader);
      if (areas != null)
      {
         INode size = ParseFunctionOrGroup(reader);
         CharReader.SkipSpaces(reader);
         StringSequence? namesAfter = ParseOptionalNameList(reader);
         CharReader.SkipSpaces(reader);
         return Tuple.Create(namesBefore, areas, size, namesAfter);
      }
      return null;
   }

   /// <summary>
   /// Requires '[', one or more identifiers and a closing ']'; for example '[a b]' gives a sequence
   /// of a and b. If an identifier cannot be read before ']', or the input ends first, the reader
   /// goes back to '[' and null is returned, so an absent list consumes nothing.
   /// </summary>
   public static StringSequence? ParseOptionalNameList(this TokenReader2 reader)
   {
      int start = reader.Position();
      if (reader.Current() == '[')
      {
         CharReader.NextNonSpace(reader);
         List<string> names = new List<string>();
         while (!reader.IsAtEnd())
         {
            string name = CssValueParser.ReadIdentifier(reader);
            if (name == null)
            {
               break;
            }
            names.Add(name);
            if (CharReader.SkipSpaces(reader) == ']')
            {
               reader.Advance();
               return new StringSequence(names);
            }
         }
      }
      CharReader.Restore(reader, start);
      return null;
   }

   /// <summary>
   /// Tries a strict value or keyword first, then a CharSets.MinMax call of the form name(min,
   /// max). The call is accepted only when at least one argument is a Length2. Otherwise, as on any
   /// syntax mismatch, the reader returns to the identifier and null is returned.
   /// </summary>
   public static INode ParseCallOrPrimary(this TokenReader2 reader)
   {
      INode value = ValueParser2.ReadStrictValueOrKeyword(reader);
      if (value == null)
      {
         int start = reader.Position();
         if (StringUtil.EqualsIgnoreCase(CssValueParser.ReadIdentifier(reader), CharSets.MinMax) && reader.Current() == '(')
         {
            CharReader.NextNonSpace(reader);
            INode minimum = ValueParser2.ReadUnitOrValue(reader, false);
            char next = CharReaderExtensions.SkipWhitespace(reader);
            if (minimum != null && next == ',')
            {
               CharReader.NextNonSpace(reader);
               INode maximum = ValueParser2.ReadUnitOrValue(reader, true);
               next = CharReader.SkipSpaces(reader);
               if (maximum != null && next == ')')
               {
                  if (minimum is Length2 || maximum is Length2)
                  {
                     reader.Advance();
                     return new CallExpression(minimum, maximum);
                  }
               }
            }
         }
         CharReader.Restore(reader, start);
         return null;
      }
      return value;
   }

   /// <summary>
   /// Starts from ReadUnitOrValue with true. It accepts a CharSets.FitContent call with one strict
   /// argument as a WrappedTypeSymbol, and a MinMax call without the Length2 requirement.
   /// </summary>
   public static INode ParseFunctionOrGroup(this TokenReader2 reader)
   {
      INode value = ValueParser2.ReadUnitOrValue(reader, true);
      if (value == null)
      {
         int start = reader.Position();
         string name = CssValueParser.ReadIdentifier(reader);
         if (StringUtil.EqualsIgnoreCase(name, CharSets.FitContent) && reader.Current() == '(')
         {
            CharReader.NextNonSpace(reader);
            INode argument = ValueParser2.ReadStrictValueOrKeyword(reader);
            char next = CharReader.SkipSpaces(reader);
            if (argument != null && next == ')')
            {
               reader.Advance();
               return new WrappedTypeSymbol(argument);
            }
         }
         else if (StringUtil.EqualsIgnoreCase(name, CharSets.MinMax) && reader.Current() == '(')
         {
            CharReader.NextNonSpace(reader);
            INode minimum = ValueParser2.ReadUnitOrValue(reader, false);
            char next = CharReaderExtensions.SkipWhitespace(reader);
            if (minimum != null && next == ',')
            {
               CharReader.NextNonSpace(reader);
               INode maximum = ValueParser2.ReadUnitOrValue(reader, true);
               next = CharReader.SkipSpaces(reader);
               if (maximum != null && next == ')')
               {
                  reader.Advance();
                  return new CallExpression(minimum, maximum);
               }
            }
         }
         CharReader.Restore(reader, start);
         return null;
      }
      return value;
   }

   /// <summary>
   /// The three Repeat forms differ only in their delegates. ParseStarSequence takes a positive
   /// integer count with CallOrPrimary tracks. ParseSequence takes the AutoFill or AutoFit keyword
   /// with the same tracks. ParseAlternatives takes an integer count with FunctionOrGroup tracks.
   /// </summary>
   public static INode ParseStarSequence(this TokenReader2 reader)
   {
      return ParseRepeat(reader, ParseRepeatCount, ParseCallList);
   }

   public static INode ParseSequence(this TokenReader2 reader)
   {
      return ParseRepeat(reader, ParseAutoRepeatKeyword, ParseCallList);
   }

   public static INode ParseAlternatives(this TokenReader2 reader)
   {
      return ParseRepeat(reader, ParseRepeatCount, ParseFunctionList);
   }

   /// <summary>
   /// Consumes the identifier even when it is neither keyword; ParseRepeat rewinds to its own start
   /// when this returns null.
   /// </summary>
   private static INode ParseAutoRepeatKeyword(this TokenReader2 reader)
   {
      string keyword = CssValueParser.ReadIdentifier(reader);
      if (keyword != null)
      {
         if (StringUtil.EqualsIgnoreCase(keyword, EasingNames.AutoFill))
         {
            return new StringKey(EasingNames.AutoFill);
         }
         if (StringUtil.EqualsIgnoreCase(keyword, EasingNames.AutoFit))
         {
            return new StringKey(EasingNames.AutoFit);
         }
      }
      return null;
   }

   /// <summary>
   /// A count of 3 becomes Length2(3, Number).
   /// </summary>
   private static INode ParseRepeatCount(this TokenReader2 reader)
   {
      int? count = NumberExtensions.ParsePositiveInt(reader);
      if (count.HasValue)
      {
         return new Length2(count.Value, Length2.MeasureUnit.Number);
      }
      return null;
   }

   /// <summary>
   /// Matches CharSets.Repeat, '(', count, ',', tracks, ')' and returns BinaryExpression(count,
   /// tracks); a count of 2 gives BinaryExpression(Length2(2), track list). Any mismatch rewinds to
   /// the identifier.
   /// </summary>
   private static INode ParseRepeat(this TokenReader2 reader, Func<TokenReader2, INode> parseCount, Func<TokenReader2, INode> parseTracks)
   {
      int start = reader.Position();
      if (StringUtil.EqualsIgnoreCase(CssValueParser.ReadIdentifier(reader), CharSets.Repeat) && reader.Current() == '(')
      {
         CharReader.NextNonSpace(reader);
         INode count = parseCount(reader);
         char next = CharReaderExtensions.SkipWhitespace(reader);
         if (count != null && next == ',')
         {
            CharReader.NextNonSpace(reader);
            INode tracks = parseTracks(reader);
            next = CharReader.SkipSpaces(reader);
            if (tracks != null && next == ')')
            {
               reader.Advance();
               return new BinaryExpression(count, tracks);
            }
         }
      }
      CharReader.Restore(reader, start);
      return null;
   }

   private static INode ParseCallList(this TokenReader2 reader)
   {
      return ParseTrackList(reader, ParseCallOrPrimary, false);
   }

   private static INode ParseFunctionList(this TokenReader2 reader)
   {
      return ParseTrackList(reader, ParseFunctionOrGroup, false);
   }

   /// <summary>
   /// ParseTerm lets each track be a plain size or an integer Repeat group; ParseTermOrEnd allows
   /// only plain sizes.
   /// </summary>
   public static INode ParseTerm(this TokenReader2 reader)
   {
      return ParseTrackList(reader, r => ParseFunctionOrGroup(r) ?? ParseAlternatives(r), false);
   }

   public static INode ParseTermOrEnd(this TokenReader2 reader)
   {
      return ParseTrackList(reader, r => ParseFunctionOrGroup(r), false);
   }

   /// <summary>
   /// An auto Repeat group with optional fixed tracks before and after it. ParseTrackList is called
   /// with found already true, so it returns a possibly empty ArrayDefinition rather than null.
   /// Leading and trailing are therefore always added, and the result always has three parts.
   /// Without the auto group the reader is rewound and null is returned.
   /// </summary>
   public static INode ParseWrappedSequence(this TokenReader2 reader)
   {
      List<INode> parts = new List<INode>();
      int start = reader.Position();
      INode leading = ParseTrackList(reader, r => ParseCallOrPrimary(r) ?? ParseStarSequence(r), true);
      if (leading != null)
      {
         parts.Add(leading);
      }
      CharReader.SkipSpaces(reader);
      INode autoRepeat = ParseSequence(reader);
      if (autoRepeat == null)
      {
         CharReader.Restore(reader, start);
         return null;
      }
      parts.Add(autoRepeat);
      CharReader.SkipSpaces(reader);
      INode trailing = ParseTrackList(reader, r => ParseCallOrPrimary(r) ?? ParseStarSequence(r), true);
      CharReader.SkipSpaces(reader);
      if (trailing != null)
      {
         parts.Add(trailing);
      }
      return new ArrayDefinition(parts.ToArray(), null);
   }

   /// <summary>
   /// Alternates optional name lists and items until an item fails. Names read just before the
   /// failing item are kept, so '[a] x [b]' yields names a, item x, names b. The list counts only
   /// if at least one item matched or found came in true. Otherwise a run of names alone is dropped
   /// and the reader is rewound.
   /// </summary>
   private static INode ParseTrackList(this TokenReader2 reader, Func<TokenReader2, INode> parseItem, bool found)
   {
      List<INode> items = new List<INode>();
      int start = reader.Position();
      while (!reader.IsAtEnd())
      {
         StringSequence? names = ParseOptionalNameList(reader);
         CharReader.SkipSpaces(reader);
         if (names.HasValue)
         {
            items.Add(names.Value);
         }
         INode item = parseItem(reader);
         CharReader.SkipSpaces(reader);
         if (item == null)
         {
            break;
         }
         found = true;
         items.Add(item);
      }
      if (found)
      {
         return new ArrayDefinition(items.ToArray(), null);
      }
      CharReader.Restore(reader, start);
      return null;
   }

   #endregion Methods
}
