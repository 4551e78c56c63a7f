using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Text;
using SkiaSharp;
using Svg.Skia;

/// <summary>
/// Represents an scanner to scan the LaTex expression.
/// </summary>
internal sealed class TextScanner
{
  /// <summary>
  /// the text to be scanned
  /// </summary>
  private string text;

  /// <summary>
  /// the pos of the character which should read next
  /// </summary>
  private int position;

  /// <summary>
  /// Initializes a new instance of the TextScanner class.
  /// </summary>
  /// <param name="source">the text to be scanned.</param>
  public TextScanner( string source )
  {
    this.text = source;
    // Starts at -1 so the first Advance reads index 0; the position is always the last character
    // consumed.
    this.position = -1;
  }

  /// <summary>
  /// the text to be scanned.
  /// </summary>
  public string GetSource()
  {
    return this.text;
  }

  /// <summary>
  /// the pos of the character which should read next.
  /// </summary>
  public int GetPosition()
  {
    return this.position;
  }

  /// <summary>
  /// return true while we have consumed all characters.
  /// </summary>
  public bool IsAtEnd()
  {
    // True when the last character has been consumed; an empty text is at end right away.
    return this.text.Length == this.position + 1;
  }

  /// <summary>
  /// ignore all spaces between two symbols.
  /// </summary>
  public void SkipWhitespace()
  {
    while ( !this.IsAtEnd() && this.PeekChar() == ' ' )
    {
      Advance();
    }
  }

  /// <summary>
  /// read and return the character indicated by ch. 
  /// </summary>
  public char ExpectChar( char ch,
                   bool skipSpaces )
  {
    if ( skipSpaces )
    {
      this.SkipWhitespace();
    }

    // '@' is returned on mismatch or end, so callers cannot tell a real '@' in the text from a
    // failure.
    if ( this.PeekChar() != ch )
      return '@';

    return this.Advance();
  }

  /// <summary>
  /// read the next character in the text and void return.
  /// </summary>
  public char Advance()
  {
    if ( this.IsAtEnd() )
      return '@';

    this.position++;

    return this.text[ this.position ];
  }

  /// <summary>
  /// return the next character.
  /// </summary>
  public char PeekChar()
  {
    if ( !this.IsAtEnd() )
      return this.text[ this.position + 1 ];

    return '@';
  }

  /// <summary>
  /// return the indicated offset (index) of the character in the string. 
	/// For instance, ind=1 return the next character. ind=2 return next 
	/// next character.
  /// </summary>
  public char PeekAhead( int ind )
  {
    // PeekAhead(0) equals PeekChar; offsets past the end give '@'.
    if ( this.position + 1 + ind < this.text.Length )
      return this.text[ this.position + 1 + ind ];

    return '@';
  }

  /// <summary>
  /// return the next part of the string which the symbols is split by char ch
  /// </summary>
  /// <param name="ch">the char signal delimiter</param>
  /// <returns></returns>
  public string ReadUntil( char ch )
  {
    StringBuilder builder = new StringBuilder();

    // The delimiter is not consumed, but trailing spaces after the read part are skipped.
    while ( this.PeekChar() != ch &&
            !this.IsAtEnd() )
    {
      builder.Append( this.Advance() );
    }

    this.SkipWhitespace();

    return builder.ToString();
  }

  /// <summary>
  /// return the next part of the string which the symbols is split by specified array of chars.
  /// </summary>
  public string ReadUntilAny( char[] delimiters )
  {
    ArrayList arr = new ArrayList( delimiters );
    StringBuilder builder = new StringBuilder();

    while ( !this.IsAtEnd() &&
            !arr.Contains( ( object )this.PeekChar() ) )
    {
      builder.Append( this.Advance() );
    }

    this.SkipWhitespace();

    return builder.ToString();
  }

  /// <summary>
  /// scan the next literal string or number.
  /// </summary>
  public string ReadToken( bool skipSpaces )
  {
    bool numbersDisabled = false;
    StringBuilder builder = new StringBuilder();

    char ch = this.PeekChar();
    bool isD = ch == '.';

    if ( char.IsLetter( ch ) )
    {
      // The first character must be a letter; later ones can be letters, digits or underscores,
      // for example "x_1".
      while ( char.IsLetterOrDigit( this.PeekChar() ) ||
               this.PeekChar() == '_' )
      {
        builder.Append( ch );
        this.Advance();
        ch = this.PeekChar();
      }
    }
    else if ( ( char.IsDigit( ch ) |
                 isD ) &
               !numbersDisabled )
    {
      while ( char.IsDigit( ch ) |
               isD )
      {
        builder.Append( ch );
        this.Advance();
        ch = this.PeekChar();

        // Stops on two dots in a row, so "1..2" reads as "1." and the second dot stays.
        if ( ch == '.' &
              isD )
        {
          break;
        }

        isD = ch == '.';
      }
    }
    else if ( ch == '\'' )
    {
      this.Advance();

      for ( ch = this.PeekChar();
            ch != '\'' && !this.IsAtEnd();
            ch = this.PeekChar() )
      {
        builder.Append( ch );
        this.Advance();
      }

      // Consumes the closing quote; the quotes themselves are not part of the result.
      this.Advance();
    }

    if ( skipSpaces )
    {
      this.SkipWhitespace();
    }

    // Returns an empty string when the next character starts no token, without consuming it.
    return builder.ToString();
  }
}
