/*
 * Splits formula text into tokens with a character-by-character state machine. Analyse loads the
 * text and resets the token list, then repeatedly reads the character at m_ptr and hands it to the
 * handler for m_state. Each handler either appends the character to m_buffer and advances, or
 * emits a token through EraseBuffer without advancing, so the character is reread in ST_NONE. The
 * loop runs while handlers return 1; -1 marks an unrecognised character or input that ends inside
 * a string or quoted name. The decimal and list separators come from Factory.FormulaCompiler.
 */
using cyvera;
using t=PdfFocus.CommonUtilities;

using System;
using cyvera.Formula;

namespace cyvera.Formula
{
	internal class Lexer
	{
		/// <summary>
		/// Holds the text being scanned. SetSource replaces it and also resets m_ptr, m_length and
		/// the token list.
		/// </summary>
		private string m_source;

		/// <summary>
		/// Index of the next character to read. Only Forward moves it, one step at a time.
		/// </summary>
		private int m_ptr;

		private int m_length;

		/// <summary>
		/// Copied once in the constructor, so a later change in Factory.FormulaCompiler does not
		/// reach an existing Lexer.
		/// </summary>
		private char m_decimalSeparator;

		private char m_listSeparator;

		private Tokens m_tokens;

		/// <summary>
		/// Chooses the handler Analyse calls for the next character. EraseBuffer sets it back to
		/// ST_NONE after each buffered token.
		/// </summary>
		private LexerState m_state;

		/// <summary>
		/// Collects the text of the token being built. String and quoted-name states store the
		/// content without delimiters and with doubled quotes collapsed to one.
		/// </summary>
		private string m_buffer;

		public Tokens Tokens => m_tokens;

		public Lexer()
		{
			m_source = string.Empty;
			m_ptr = 0;
			m_length = 0;
			m_decimalSeparator = Factory.FormulaCompiler.DecimalSeparator;
			m_listSeparator = Factory.FormulaCompiler.ListSeparator;
			m_tokens = new Tokens();
		}

		/// <summary>
		/// Looks ahead by next characters from m_ptr and returns '\0' when out of range. Because of
		/// this, the two-character operator checks at the last character find no follower instead
		/// of throwing.
		/// </summary>
		private char GetNextChar(int next)
		{
			int num = m_ptr + next;
			if (num >= 0 && num < m_length)
			{
				return m_source[num];
			}
			return '\0';
		}

		private bool IsCharacterExhausted()
		{
			return m_ptr >= m_length;
		}

		public void SetSource(string source)
		{
			m_source = source;
			m_ptr = 0;
			m_length = source.Length;
			m_tokens = new Tokens();
		}

		private void Forward()
		{
			m_ptr++;
		}

		/// <summary>
		/// Does not advance m_ptr. When a handler ends a token on a character that does not belong
		/// to it, that character is therefore read again by Stat_None on the next pass.
		/// </summary>
		private void EraseBuffer(TokenType type, string text)
		{
			m_tokens.AddToken(type, text);
			m_buffer = string.Empty;
			m_state = LexerState.ST_NONE;
		}

		private void EraseBuffer(TokenType type)
		{
			EraseBuffer(type, m_buffer);
		}

		/// <summary>
		/// Used for one-character tokens: the token text is the source character itself, and the
		/// pointer then moves past it.
		/// </summary>
		private void AppendCurrentChar(TokenType type)
		{
			m_tokens.AddToken(type, GetNextChar(0).ToString());
			Forward();
		}

		/// <summary>
		/// Flushes a pending buffer as the token its state implies. An unterminated string or
		/// quoted name returns -1, and ST_NONE returns 1 with nothing added.
		/// </summary>
		private int HandleEOF()
		{
			int result = 1;
			switch (m_state)
			{
			case LexerState.ST_IDENT:
				EraseBuffer(TokenType.t_Ident, m_buffer);
				break;
			case LexerState.ST_RANGE:
				EraseBuffer(TokenType.t_Range, m_buffer);
				break;
			case LexerState.ST_3DRANGE:
				EraseBuffer(TokenType.t_Range3D, m_buffer);
				break;
			case LexerState.ST_STRING:
				result = -1;
				break;
			case LexerState.ST_NAME3D:
				result = -1;
				break;
			case LexerState.ST_NUM:
				EraseBuffer(TokenType.t_Number, m_buffer);
				break;
			}
			return result;
		}

		/// <summary>
		/// Decides what the next token starts with. Only an unrecognised character makes it return
		/// anything but 1.
		/// </summary>
		private int Stat_None(char c)
		{
			int result = 1;
			if (char.IsLetter(c))
			{
				m_state = LexerState.ST_IDENT;
				m_buffer = c.ToString();
				Forward();
			}
			else if (char.IsDigit(c) || c == m_decimalSeparator)
			{
				// This test runs before the list-separator test, so a character equal to both
				// separators starts a number.
				m_state = LexerState.ST_NUM;
				m_buffer = c.ToString();
				Forward();
			}
			else if (char.IsWhiteSpace(c))
			{
				Forward();
			}
			else if (c == '"')
			{
				// The opening quote is skipped, so the buffer holds only the string's content.
				m_state = LexerState.ST_STRING;
				m_buffer = string.Empty;
				Forward();
			}
			else if (c == '\'')
			{
				// An apostrophe opens a quoted name, whose closing apostrophe is handled in
				// Analyse's ST_NAME3D case.
				m_state = LexerState.ST_NAME3D;
				m_buffer = string.Empty;
				Forward();
			}
			else if (c == m_listSeparator)
			{
				AppendCurrentChar(TokenType.t_Comma);
			}
			else if (c == '(')
			{
				AppendCurrentChar(TokenType.t_LeftParen);
			}
			else if (c == ')')
			{
				AppendCurrentChar(TokenType.t_RightParen);
			}
			else if (c == '+')
			{
				AppendCurrentChar(TokenType.t_Add);
			}
			else if (c == '-')
			{
				AppendCurrentChar(TokenType.t_Minus);
			}
			else if (c == '/')
			{
				AppendCurrentChar(TokenType.t_Divide);
			}
			else if (c == '*')
			{
				AppendCurrentChar(TokenType.t_Mult);
			}
			else if (c == '^')
			{
				AppendCurrentChar(TokenType.t_Power);
			}
			else if (c == '=')
			{
				AppendCurrentChar(TokenType.t_EQ);
			}
			else if (c == '&')
			{
				AppendCurrentChar(TokenType.t_Concate);
			}
			else if (c == '%')
			{
				AppendCurrentChar(TokenType.t_Percent);
			}
			else if (c == '$')
			{
				// A leading dollar sign starts a range buffer, which Stat_Range then extends.
				m_state = LexerState.ST_RANGE;
				m_buffer = c.ToString();
				Forward();
			}
			else if (c == '>')
			{
				char nextChar = GetNextChar(1);
				if (nextChar == '=')
				{
					// The token text comes from t.ani rather than the source, and the two Forward
					// calls step over both characters.
					EraseBuffer(TokenType.t_GE, t.ani(-1437980563));
					Forward();
					Forward();
				}
				else
				{
					AppendCurrentChar(TokenType.t_GT);
				}
			}
			else if (c == '<')
			{
				char nextChar2 = GetNextChar(1);
				if (nextChar2 == '=')
				{
					EraseBuffer(TokenType.t_LE, t.ani(-1437980572));
					Forward();
					Forward();
				}
				else if (nextChar2 == '>')
				{
					EraseBuffer(TokenType.t_NE, t.ani(-1437980641));
					Forward();
					Forward();
				}
				else
				{
					AppendCurrentChar(TokenType.t_LT);
				}
			}
			else
			{
				// Any other character stops Analyse with -1. Tokens already added stay in
				// m_tokens.
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// Always returns 1. Example "Sheet1!A1": letters and digits build "Sheet1", the
		/// exclamation mark is appended and switches to ST_3DRANGE, Stat_Range adds "A1", and
		/// HandleEOF emits t_Range3D "Sheet1!A1".
		/// </summary>
		private int Stat_Ident(char c)
		{
			if (char.IsLetterOrDigit(c) || c == '_')
			{
				m_buffer += c.ToString();
				Forward();
			}
			else if (c == '$' || c == ':')
			{
				m_buffer += c.ToString();
				Forward();
				m_state = LexerState.ST_RANGE;
			}
			else if (c == '!')
			{
				m_buffer += c.ToString();
				Forward();
				m_state = LexerState.ST_3DRANGE;
			}
			else if (c == '\'')
			{
				// The apostrophe is dropped but the buffer is kept, so the quoted text that
				// follows is appended to the identifier read so far.
				Forward();
				m_state = LexerState.ST_NAME3D;
			}
			else
			{
				EraseBuffer(TokenType.t_Ident);
			}
			return 1;
		}

		/// <summary>
		/// Serves both ST_RANGE and ST_3DRANGE. Letters, digits and any character in the t.ani set
		/// extend the buffer; anything else ends the token.
		/// </summary>
		private int Stat_Range(char c)
		{
			string text = t.ani(-1437717048);
			if (char.IsLetterOrDigit(c) || text.IndexOf(c) >= 0)
			{
				m_buffer += c.ToString();
				Forward();
			}
			else
			{
				if (c == '\'')
				{
					Forward();
					m_state = LexerState.ST_NAME3D;
					return 1;
				}
				// The emitted type depends on which of the two range states led here.
				if (m_state == LexerState.ST_RANGE)
				{
					EraseBuffer(TokenType.t_Range);
					return 1;
				}
				EraseBuffer(TokenType.t_Range3D);
			}
			return 1;
		}

		/// <summary>
		/// Returns 1 after a full scan, or -1 as soon as a handler or HandleEOF reports failure.
		/// Example "A1+2": "A1" becomes t_Ident when '+' arrives, '+' becomes t_Add, and "2" is
		/// flushed by HandleEOF as t_Number.
		/// </summary>
		public int Analyse(string text)
		{
			SetSource(text);
			int returnValue = 1;
			m_state = LexerState.ST_NONE;
			m_buffer = string.Empty;
			do
			{
				// Read before the exhaustion test; past the end it is '\0' and is not used.
				char nextChar = GetNextChar(0);
				if (IsCharacterExhausted())
				{
					returnValue = HandleEOF();
					break;
				}
				switch (m_state)
				{
				case LexerState.ST_NONE:
					returnValue = Stat_None(nextChar);
					break;
				case LexerState.ST_IDENT:
					returnValue = Stat_Ident(nextChar);
					break;
				case LexerState.ST_RANGE:
				case LexerState.ST_3DRANGE:
					returnValue = Stat_Range(nextChar);
					break;
				// Forward runs first, so GetNextChar(0) then sees the character after the
				// apostrophe. A doubled apostrophe adds one apostrophe, for example "It''s" yields
				// "It's".
				case LexerState.ST_NAME3D:
					Forward();
					if (nextChar == '\'')
					{
						if (GetNextChar(0) == '\'')
						{
							m_buffer += nextChar.ToString();
							Forward();
						}
						else
						{
							// A lone apostrophe ends the quoted name without emitting a token. The
							// state becomes ST_3DRANGE, so following range characters extend the
							// same buffer until Stat_Range or HandleEOF emits t_Range3D.
							m_state = LexerState.ST_3DRANGE;
						}
					}
					else
					{
						m_buffer += nextChar.ToString();
					}
					break;
				// Quotes work the same way: the content a""b between delimiters is emitted as
				// t_String with the text a"b.
				case LexerState.ST_STRING:
					Forward();
					if (nextChar == '"')
					{
						if (GetNextChar(0) == '"')
						{
							m_buffer += nextChar.ToString();
							Forward();
						}
						else
						{
							EraseBuffer(TokenType.t_String);
						}
					}
					else
					{
						m_buffer += nextChar.ToString();
					}
					break;
				case LexerState.ST_NUM:
					// More than one decimal separator is accepted into the same number buffer.
					if (char.IsDigit(nextChar) || nextChar == m_decimalSeparator)
					{
						m_buffer += nextChar.ToString();
						Forward();
					}
					else if (nextChar == ':')
					{
						// A colon after digits turns the number into a range, so "1:3" ends up as
						// one t_Range token.
						m_buffer += nextChar.ToString();
						m_state = LexerState.ST_RANGE;
						Forward();
					}
					else
					{
						EraseBuffer(TokenType.t_Number);
					}
					break;
				default:
					throw new Exception(string.Format(t.ani(-1437717051), m_state));
				}
			}
			while (returnValue == 1);
			return returnValue;
		}
	}
}
