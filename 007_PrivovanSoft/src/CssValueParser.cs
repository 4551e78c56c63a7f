/*
 * Extension methods on TokenReader2 that parse CSS identifiers, keywords, function openings and
 * comma-separated value lists. Every identifier read goes through ReadNameStart, which accepts a
 * leading hyphen, a name-start character or an escape, and then ReadNameRest, which collects name
 * characters and decoded escapes. Text builds up in a StringBuilder rented from BuilderPool, and
 * ReturnBuilder hands the builder back and yields its string. Methods that look for one specific
 * match save Position and call Reset when they fail, so the reader stays where it was.
 * ReadIdentifier, ReadDashedIdentifier, ReadKeywordPair and ReadRawText can leave characters
 * consumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
#nullable disable

internal static class CssValueParser
{
  /// <summary>
  /// Case-insensitive set that ReadKnownKeyword checks after lowercasing, with entries loaded from
  /// EmbeddedStrings.
  /// </summary>
  private static readonly HashSet<string> knownKeywords = new HashSet<string>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase)
  {
    EmbeddedStrings.GetString(-1352019568),
    EmbeddedStrings.GetString(-1352019526),
    EmbeddedStrings.GetString(-1352019541),
    EmbeddedStrings.GetString(-1352019502),
    EmbeddedStrings.GetString(-1352019464),
    EmbeddedStrings.GetString(-1352019486),
    EmbeddedStrings.GetString(-1352019945),
    EmbeddedStrings.GetString(-1352019965),
    EmbeddedStrings.GetString(-1352019927),
    EmbeddedStrings.GetString(-1352019895),
    EmbeddedStrings.GetString(-1352019866),
    EmbeddedStrings.GetString(-1352019828),
    EmbeddedStrings.GetString(-1352019781),
    EmbeddedStrings.GetString(-1352019799),
    EmbeddedStrings.GetString(-1352019759),
    EmbeddedStrings.GetString(-1352019719),
    EmbeddedStrings.GetString(-1352019739),
    EmbeddedStrings.GetString(-1352019184),
    EmbeddedStrings.GetString(-1352019143),
    EmbeddedStrings.GetString(-1352019106),
    EmbeddedStrings.GetString(-1352019121),
    EmbeddedStrings.GetString(-1352019082),
    EmbeddedStrings.GetString(-1352019045),
    EmbeddedStrings.GetString(-1352019011),
    EmbeddedStrings.GetString(-1352019036),
    EmbeddedStrings.GetString(-1352014164),
    EmbeddedStrings.GetString(-1352018989),
    EmbeddedStrings.GetString(-1352007694),
    EmbeddedStrings.GetString(-1352019008),
    EmbeddedStrings.GetString(-1352011963),
    EmbeddedStrings.GetString(-1352018960),
    EmbeddedStrings.GetString(-1352019425),
    EmbeddedStrings.GetString(-1352019444),
    EmbeddedStrings.GetString(-1352019398),
    EmbeddedStrings.GetString(-1352019422),
    EmbeddedStrings.GetString(-1352019382),
    EmbeddedStrings.GetString(-1352019335),
    EmbeddedStrings.GetString(-1352019349),
    EmbeddedStrings.GetString(-1352014503),
    EmbeddedStrings.GetString(-1352019300),
    EmbeddedStrings.GetString(-1352019315),
    EmbeddedStrings.GetString(-1352019267),
    EmbeddedStrings.GetString(-1352019285),
    EmbeddedStrings.GetString(-1352019234),
    EmbeddedStrings.GetString(-1352019250),
    EmbeddedStrings.GetString(-1352019207),
    EmbeddedStrings.GetString(-1352019228),
    EmbeddedStrings.GetString(-1352016622),
    EmbeddedStrings.GetString(-1352016580),
    EmbeddedStrings.GetString(-1352016593),
    EmbeddedStrings.GetString(-1352013181),
    EmbeddedStrings.GetString(-1352009606),
    EmbeddedStrings.GetString(-1352016550),
    EmbeddedStrings.GetString(-1352016569),
    EmbeddedStrings.GetString(-1352016523),
    EmbeddedStrings.GetString(-1352016538),
    EmbeddedStrings.GetString(-1352016494),
    EmbeddedStrings.GetString(-1352016512),
    EmbeddedStrings.GetString(-1352016465),
    EmbeddedStrings.GetString(-1352016420),
    EmbeddedStrings.GetString(-1352016429),
    EmbeddedStrings.GetString(-1352016385),
    EmbeddedStrings.GetString(-1352012845),
    EmbeddedStrings.GetString(-1352012893),
    EmbeddedStrings.GetString(-1352013593),
    EmbeddedStrings.GetString(-1352013577),
    EmbeddedStrings.GetString(-1352016401),
    EmbeddedStrings.GetString(-1352016869),
    EmbeddedStrings.GetString(-1352016891),
    EmbeddedStrings.GetString(-1352016849),
    EmbeddedStrings.GetString(-1352016863),
    EmbeddedStrings.GetString(-1352016811),
    EmbeddedStrings.GetString(-1352016825),
    EmbeddedStrings.GetString(-1352016781),
    EmbeddedStrings.GetString(-1352016740),
    EmbeddedStrings.GetString(-1352016760),
    EmbeddedStrings.GetString(-1352016710),
    EmbeddedStrings.GetString(-1352016729),
    EmbeddedStrings.GetString(-1352016686),
    EmbeddedStrings.GetString(-1352016642),
    EmbeddedStrings.GetString(-1352018344),
    EmbeddedStrings.GetString(-1352016660),
    EmbeddedStrings.GetString(-1352009615),
    EmbeddedStrings.GetString(-1352016107),
    EmbeddedStrings.GetString(-1352016074),
    EmbeddedStrings.GetString(-1352016040),
    EmbeddedStrings.GetString(-1352016004),
    EmbeddedStrings.GetString(-1352016021),
    EmbeddedStrings.GetString(-1352015977),
    EmbeddedStrings.GetString(-1352015999),
    EmbeddedStrings.GetString(-1352015963),
    EmbeddedStrings.GetString(-1352015919),
    EmbeddedStrings.GetString(-1352015881),
    EmbeddedStrings.GetString(-1352015899),
    EmbeddedStrings.GetString(-1352009813),
    EmbeddedStrings.GetString(-1352016365),
    EmbeddedStrings.GetString(-1352016381),
    EmbeddedStrings.GetString(-1352016342),
    EmbeddedStrings.GetString(-1352016297),
    EmbeddedStrings.GetString(-1352013169),
    EmbeddedStrings.GetString(-1352016316),
    EmbeddedStrings.GetString(-1352016269)
  };

  /// <summary>
  /// A null result passes through unchanged. Otherwise the identifier is lowercased with invariant
  /// culture.
  /// </summary>
  public static string ReadLowerIdentifier(this TokenReader2 value)
  {
    string rawValue = CssValueParser.ReadIdentifier(value);
    return rawValue == null ? rawValue : rawValue.ToLowerInvariant();
  }

  /// <summary>
  /// A first hyphen is taken here, and ReadNameStart can then take a second one. For "--foo", the
  /// first '-' is appended, ReadNameStart sees '-' followed by 'f' and appends another, giving
  /// "--foo". If no name follows, the first hyphen stays consumed.
  /// </summary>
  public static string ReadDashedIdentifier(this TokenReader2 value)
  {
    char num1 = value.Current();
    StringBuilder result = BuilderPool.RentBuilder();
    if (num1 == '-')
    {
      result.Append('-');
      num1 = value.Next();
    }
    return CssValueParser.ReadNameStart(value, num1, result);
  }

  public static string ReadIdentifier(this TokenReader2 value)
  {
    char num = value.Current();
    return CssValueParser.ReadNameStart(value, num, BuilderPool.RentBuilder());
  }

  /// <summary>
  /// The raw identifier text is looked up, so whether case matters depends on the dictionary's
  /// comparer. A boxed T that already implements INode is returned as it is; otherwise T is wrapped
  /// with the lowercased key. On a miss the reader is reset.
  /// </summary>
  public static INode ReadKeywordValue<T>(
    this TokenReader2 value,
    IDictionary<string, T> knownValues)
    where T : struct
  {
    int position = value.Position();
    string rawValue = CssValueParser.ReadIdentifier(value);
    T msVal;
    if (rawValue != null && knownValues.TryGetValue(rawValue, out msVal))
      return (object) msVal as INode ?? (INode) new KeyedHandler<T>(rawValue.ToLowerInvariant(), msVal);
    CharReader.Reset(value, position);
    return (INode) null;
  }

  /// <summary>
  /// Unlike ReadKeywordValue, this does not restore the position. An identifier that is read but
  /// not known stays consumed, and an empty nullable is returned.
  /// </summary>
  public static KeyedHandler<T>? ReadKeywordPair<T>(
    this TokenReader2 value,
    IDictionary<string, T> knownValues)
  {
    string rawValue = CssValueParser.ReadIdentifier(value);
    T msVal;
    return rawValue != null && knownValues.TryGetValue(rawValue, out msVal) ? new KeyedHandler<T>?(new KeyedHandler<T>(rawValue.ToLowerInvariant(), msVal)) : new KeyedHandler<T>?();
  }

  /// <summary>
  /// The length check uses raw source characters: the name, the '(' and at least one more character
  /// must remain. For expected "rgb", input "RGB(1" has 5 ≥ 3+2, matches case-insensitively and
  /// consumes "RGB(". On any mismatch the reader goes back to the saved position.
  /// </summary>
  public static bool ReadFunctionStart(this TokenReader2 value, string expected)
  {
    if (value.Source().Length - value.Position() >= expected.Length + 2)
    {
      int index = 0;
      char ch = value.Current();
      int position = value.Position();
      while (index < expected.Length)
      {
        // An escape counts only if it decodes to exactly one character, which is then compared
        // like a literal character. A longer decoding ends the match.
        if (ch == '\\' && CssReaderExtensions.IsEscapeSequence(value))
        {
          string escaped = CssReaderExtensions.ReadUnicodeEscape(value);
          if (escaped.Length != 1)
            break;
          ch = escaped[0];
        }
        if (char.ToLowerInvariant(ch) != char.ToLowerInvariant(expected[index]))
          break;
        ++index;
        ch = value.Next();
      }
      // The '(' must come straight after the name, so "rgb (" does not match.
      if (index == expected.Length && ch == '(')
      {
        CharReader.Skip(value);
        return true;
      }
      CharReader.Reset(value, position);
    }
    return false;
  }

  public static bool ReadKeywordMatch(this TokenReader2 value, string expected)
  {
    int position = value.Position();
    string rawValue = CssValueParser.ReadIdentifier(value);
    if (rawValue != null && StringUtil.EqualsIgnoreCase(rawValue, expected))
      return true;
    CharReader.Reset(value, position);
    return false;
  }

  /// <summary>
  /// A non-null result from StringLiteralReader.ReadString is wrapped as IdentifierValue. Otherwise
  /// space-joined identifiers from ReadRawText are wrapped as StringKey, and null means neither was
  /// found.
  /// </summary>
  public static INode ReadValue(this TokenReader2 value)
  {
    string literal = StringLiteralReader.ReadString(value);
    if (literal != null)
      return (INode) new IdentifierValue(literal);
    string rawText = CssValueParser.ReadRawText(value);
    return rawText != null ? (INode) new StringKey(rawText) : (INode) null;
  }

  /// <summary>
  /// After each value, SkipWhitespace returns the next character, which must be ',' unless the
  /// input has ended. A bad separator or a missing value after a comma makes the whole list null.
  /// For example, "'x' 'y'" stops on the quote and yields null, while "'x', 'y'" yields two nodes.
  /// </summary>
  public static INode[] ReadValueList(this TokenReader2 value)
  {
    INode item = value.ReadValue();
    if (item != null)
    {
      List<INode> items = new List<INode>();
      char separator = CharReader.SkipWhitespace(value);
      items.Add(item);
      while (!value.IsAtEnd())
      {
        if (separator != ',')
          return (INode[]) null;
        CharReader.Skip(value);
        item = value.ReadValue();
        if (item == null)
          return (INode[]) null;
        items.Add(item);
        separator = CharReader.SkipWhitespace(value);
      }
      return items.ToArray();
    }
    return (INode[]) null;
  }

  /// <summary>
  /// Takes whitespace and then an identifier, over and over, joining the pieces with single spaces
  /// until something that is not an identifier appears. Whitespace skipped before that stop is not
  /// restored, and an empty result becomes null.
  /// </summary>
  public static string ReadRawText(this TokenReader2 value)
  {
    StringBuilder result = BuilderPool.RentBuilder();
    while (!value.IsAtEnd())
    {
      CharReader.SkipWhitespace(value);
      string str = CssValueParser.ReadIdentifier(value);
      if (str != null)
      {
        if (result.Length > 0)
          result.Append(' ');
        result.Append(str);
      }
      else
        break;
    }
    string msVal = BuilderPool.ReturnBuilder(result);
    return msVal.Length <= 0 ? (string) null : msVal;
  }

  /// <summary>
  /// Accepts EasingNames.Default or any member of knownKeywords and returns it lowercased. Anything
  /// else resets the reader and returns null.
  /// </summary>
  public static string ReadKnownKeyword(this TokenReader2 value)
  {
    int position = value.Position();
    string keyword = CssValueParser.ReadLowerIdentifier(value);
    if (keyword != null && (StringUtil.EqualsIgnoreCase(keyword, EasingNames.Default) || CssValueParser.knownKeywords.Contains(keyword)))
      return keyword;
    CharReader.Reset(value, position);
    return (string) null;
  }

  /// <summary>
  /// c is the reader's current character, and sb may already hold a hyphen added by
  /// ReadDashedIdentifier.
  /// </summary>
  private static string ReadNameStart(TokenReader2 value, char c, StringBuilder sb)
  {
    if (c == '-')
    {
      c = value.Next();
      if (CharClassifier.IsNameStart(c) || CssReaderExtensions.IsEscapeSequence(value))
      {
        sb.Append('-');
        return CssValueParser.ReadNameRest(value, c, sb);
      }
      // Back undoes the Next above, so a hyphen that is not followed by a name start or an escape
      // is left unconsumed.
      value.Back();
    }
    else
    {
      if (CharClassifier.IsNameStart(c))
      {
        sb.Append(c);
        return CssValueParser.ReadNameRest(value, value.Next(), sb);
      }
      if (c == '\\' && CssReaderExtensions.IsEscapeSequence(value))
      {
        sb.Append(CssReaderExtensions.ReadUnicodeEscape(value));
        return CssValueParser.ReadNameRest(value, value.Next(), sb);
      }
    }
    // The builder goes back to the pool even on failure, so the rented instance is not lost. The
    // string it produces is discarded.
    BuilderPool.ReturnBuilder(sb);
    return (string) null;
  }

  /// <summary>
  /// Loops until it meets a character that is neither a name character nor an escape. That
  /// character stays current and is not consumed. Each escape is decoded by ReadUnicodeEscape
  /// before advancing.
  /// </summary>
  private static string ReadNameRest(TokenReader2 value, char c, StringBuilder sb)
  {
    while (true)
    {
      if (CharClassifier.IsNameChar(c))
      {
        sb.Append(c);
      }
      else
      {
        if (!CssReaderExtensions.IsEscapeSequence(value))
          return BuilderPool.ReturnBuilder(sb);
        sb.Append(CssReaderExtensions.ReadUnicodeEscape(value));
      }
      c = value.Next();
    }
  }
}
