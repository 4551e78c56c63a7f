/*
 * Reads a quoted literal that starts at the cursor's current quote character and returns the
 * unescaped text. It returns null when the cursor is not on a quote or the literal meets a raw
 * newline or form feed. Both readers take a builder from StringBuilderPool.ips and call
 * StringBuilderPool.Z with it on every exit.
 */
using System.Text;

#nullable disable
namespace PrivovanSoft.Document;

internal static class StringLiteralReader
{
  public static string ReadStringLiteral(this CharCursor cursor)
  {
    switch (cursor.CurrentChar())
    {
      case '"':
        return StringLiteralReader.ReadDoubleQuoted(cursor);
      case '\'':
        return StringLiteralReader.ReadSingleQuoted(cursor);
      default:
        return (string) null;
    }
  }

  private static string ReadDoubleQuoted(CharCursor cursor)
  {
    StringBuilder builder = StringBuilderPool.ips();
    while (true)
    {
      char ch1 = cursor.MoveNext();
      switch (ch1)
      {
        case '"':
        case '\uFFFF':
          // One more MoveNext moves the cursor on from the closing character.
          cursor.MoveNext();
          return StringBuilderPool.Z(builder);
        // An unescaped newline or form feed ends the read with null, and the cursor is not
        // advanced further.
        case '\n':
        case '\f':
          StringBuilderPool.Z(builder);
          return (string) null;
        case '\\':
          char ch2 = cursor.MoveNext();
          // When LineBreakHelper.k accepts the character after a backslash, AppendLine adds
          // Environment.NewLine instead of dropping the break.
          if (LineBreakHelper.k(ch2))
          {
            builder.AppendLine();
            continue;
          }
          if (ch2 != '\uFFFF')
          {
            // Steps back onto the escaped character so that EscapeReader.jop reads the whole
            // escape sequence from there.
            cursor.MovePrevious();
            builder.Append(EscapeReader.jop(cursor));
            continue;
          }
          return StringBuilderPool.Z(builder);
        default:
          builder.Append(ch1);
          continue;
      }
    }
  }

  /// <summary>
  /// Mirrors ReadDoubleQuoted with the apostrophe as the closing character, so a double quote
  /// inside is ordinary text.
  /// </summary>
  private static string ReadSingleQuoted(CharCursor cursor)
  {
    StringBuilder builder = StringBuilderPool.ips();
    while (true)
    {
      char ch1 = cursor.MoveNext();
      switch (ch1)
      {
        case '\'':
        case '\uFFFF':
          cursor.MoveNext();
          return StringBuilderPool.Z(builder);
        case '\n':
        case '\f':
          StringBuilderPool.Z(builder);
          return (string) null;
        case '\\':
          char ch2 = cursor.MoveNext();
          if (LineBreakHelper.k(ch2))
          {
            builder.AppendLine();
            continue;
          }
          if (ch2 != '\uFFFF')
          {
            cursor.MovePrevious();
            builder.Append(EscapeReader.jop(cursor));
            continue;
          }
          return StringBuilderPool.Z(builder);
        default:
          builder.Append(ch1);
          continue;
      }
    }
  }
}
