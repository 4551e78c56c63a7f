/*
 * Splits character input into tokens of a CSS-like syntax. ReadToken records the start position,
 * and ReadTokenFrom dispatches on the first character to the Read methods. Each Read method
 * accumulates text in the builder from kno and ends by calling a Create method with the text from
 * knq. Malformed input is reported through RaiseError to the registered handlers and usually
 * yields a token flagged as bad or a Delim token. Escapes are decoded by ReadEscape, and
 * IsValidEscape is the shared test for whether a backslash begins one.
 */
using System;
using System.Text;
sealed class Tokenizer : MA
{
	/// <summary>
	/// Position from knr at the start of the current token; every Create method stamps it onto the
	/// token it returns, so multi-character tokens report where they began.
	/// </summary>
	private SourcePosition tokenStart;
	private EventHandler<Xx> errorHandler;

	public Tokenizer(EventSource source) : base(source)
	{
	}

	/// <summary>
	/// Uses a compare-and-swap loop: the combined delegate is published only if the field still
	/// holds the value it was built from. Otherwise the loop retries with the newer value, so
	/// concurrent adds and removes are not lost.
	/// </summary>
	public void AddErrorHandler(EventHandler<Xx> handler)
	{
		EventHandler<Xx> eventHandler = this.errorHandler;

		EventHandler<Xx> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<Xx> value = (EventHandler<Xx>)Delegate.Combine(eventHandler2, handler);
			eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<Xx>>(ref this.errorHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same retry loop as AddErrorHandler but with Delegate.Remove; removing a handler that was
	/// never added leaves the list unchanged.
	/// </summary>
	public void RemoveErrorHandler(EventHandler<Xx> handler)
	{
		EventHandler<Xx> eventHandler = this.errorHandler;

		EventHandler<Xx> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<Xx> value = (EventHandler<Xx>)Delegate.Remove(eventHandler2, handler);
			eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<Xx>>(ref this.errorHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// The result of C, cast to a char, is dispatched by ReadTokenFrom, which records tokenStart
	/// again before choosing a token kind.
	/// </summary>
	public Holder ReadToken()
	{
		char current = (char)this.C();
		this.tokenStart = this.knr();
		return this.ReadTokenFrom(current);
	}

	/// <summary>
	/// Collects text up to end of input, ';', '{' or '}' by running the tokenizer over it.
	/// Whitespace tokens are appended one character at a time and counted, and any other token
	/// resets the count. As a result, only the whitespace after the last other token is trimmed
	/// before the builder goes back to BuilderPool.
	/// </summary>
	public string ReadVerbatimText(int start)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		this.C(this.u() - start);
		char c = this.knn();

		int num = 0;
		while (!CharClassifier.EqualsAnyOfFour(c, '\uffff', ';', '{', '}'))
		{
			if (this.ReadTokenFrom(c).Owner() == SymbolKind.Whitespace)
			{
				num++;
				stringBuilder.Append(c);
				c = this.C();
			}
			else
			{
				int num2 = this.u() - start;
				this.C(num2++);
				c = this.knn();
				num = 0;
				while (num2 > 0)
				{
					stringBuilder.Append(c);
					num2--;
					c = this.C();
				}
			}
			start = this.u();
		}
		if (num > 0)
		{
			stringBuilder.Remove(stringBuilder.Length - num, num);
		}
		this.knv();
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	/// <summary>
	/// Handlers run on the calling thread with the tokenizer as sender; with none registered, the
	/// error is dropped and tokenizing continues.
	/// </summary>
	internal void RaiseError(S2 error, SourcePosition position)
	{
		if (this.errorHandler != null)
		{
			this.errorHandler(this, new Xx(error, position));
		}
	}
	/// <summary>
	/// Chooses the token kind from the first character. The two-character operators '!=', '$=',
	/// '*=', '^=', '|=' and '~=' become Match tokens and '||' becomes a Column token; otherwise
	/// these punctuation characters give a Delim. A character with no case becomes an identifier
	/// when IsXmlNameStartChar accepts it, and a Delim otherwise.
	/// </summary>
	private Holder ReadTokenFrom(char current)
	{
		this.tokenStart = this.knr();
		switch (current)
		{
			case '\t':
			case '\n':
			case '\f':
			case '\r':
			case ' ':
				return this.CreateWhitespaceToken(current);
			case '!':
				{
					current = (char)this.C();
					if (current == '=')
					{
						return this.CreateMatchToken(KeyCodes.EncodedName02);
					}
					return this.CreateDelimToken(this.y());
				}
			case '"':
				return this.ReadDoubleQuotedString();
			case '#':
				return this.ReadHash();
			case '$':
				{
					current = (char)this.C();
					if (current == '=')
					{
						return this.CreateMatchToken(KeyCodes.EncodedName06);
					}
					return this.CreateDelimToken(this.y());
				}
			case '\'':
				return this.ReadSingleQuotedString();
			case '(':
				return this.CreateLeftParenthesisToken();
			case ')':
				return this.CreateRightParenthesisToken();
			case '*':
				{
					current = (char)this.C();
					if (current == '=')
					{
						return this.CreateMatchToken(KeyCodes.EncodedName07);
					}
					return this.CreateDelimToken(this.y());
				}
			// '+' starts a number only when followed by a digit, or by '.' and a digit, as in '+5'
			// or '+.5'; '+a', or '+' at end of input, gives a Delim.
			case '+':
				{
					char next = (char)this.C();
					if (next != 65535)
					{
						char afterNext = (char)this.C();
						this.C(2);
						if (CharClassifier.IsAsciiDigit(next) || (next == '.' && CharClassifier.IsAsciiDigit(afterNext)))
						{
							return this.ReadNumberStart(current);
						}
					}
					else
					{
						this.knv();
					}
					return this.CreateDelimToken(current);
				}
			case ',':
				return this.CreateCommaToken();
			case '.':
				if (CharClassifier.IsAsciiDigit((char)this.C()))
				{
					return this.ReadNumberStart(this.y());
				}
				return this.CreateDelimToken(this.y());
			// '-' has the most outcomes. '-5' and '-.5' start numbers, and '-a' or '-' plus a
			// backslash escape starts an identifier. '-->' gives a Cdc token, and anything else,
			// including end of input, gives a Delim.
			case '-':
				{
					char next = (char)this.C();
					if (next != 65535)
					{
						char afterNext = (char)this.C();
						this.C(2);
						if (CharClassifier.IsAsciiDigit(next) || (next == '.' && CharClassifier.IsAsciiDigit(afterNext)))
						{
							return this.ReadNumberStart(current);
						}
						if (CharClassifier.IsXmlNameStartChar(next))
						{
							return this.ReadIdentStart(current);
						}
						if (next == '\\' && !CharClassifier.IsNewline(afterNext) && afterNext != '\uffff')
						{
							return this.ReadIdentStart(current);
						}
						if (next == '-' && afterNext == '>')
						{
							this.u(2);
							return this.CreateCdcToken();
						}
					}
					else
					{
						this.knv();
					}
					return this.CreateDelimToken(current);
				}
			case '/':
				{
					current = (char)this.C();
					if (current == '*')
					{
						return this.ReadComment();
					}
					return this.CreateDelimToken(this.y());
				}
			case ':':
				return this.CreateColonToken();
			case ';':
				return this.CreateSemicolonToken();
			// Only the full '<!--' sequence gives a Cdo token; a partial match ends as a Delim
			// token.
			case '<':
				{
					current = (char)this.C();
					if (current == '!')
					{
						current = (char)this.C();
						if (current == '-')
						{
							current = (char)this.C();
							if (current == '-')
							{
								return this.CreateCdoToken();
							}
							current = (char)this.y();
						}
						current = (char)this.y();
					}
					return this.CreateDelimToken(this.y());
				}
			case '@':
				return this.ReadAtKeyword();
			case '[':
				return this.CreateLeftBracketToken();
			// A backslash before a newline raises BadString, and one before end of input raises
			// Unexpected_End_Of_File, both giving a Delim. Otherwise the backslash begins an
			// escaped identifier.
			case '\\':
				{
					current = (char)this.C();
					if (CharClassifier.IsNewline(current))
					{
						this.RaiseError(S2.BadString);
						return this.CreateDelimToken(this.y());
					}
					if (current == '\uffff')
					{
						this.RaiseError(S2.Unexpected_End_Of_File);
						return this.CreateDelimToken(this.y());
					}
					return this.ReadIdentStart(this.y());
				}
			case ']':
				return this.CreateRightBracketToken();
			case '^':
				{
					current = (char)this.C();
					if (current == '=')
					{
						return this.CreateMatchToken(KeyCodes.EncodedName05);
					}
					return this.CreateDelimToken(this.y());
				}
			case '{':
				return this.CreateLeftBraceToken();
			case '0':
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				return this.ReadNumberStart(current);
			// 'u' or 'U' may begin a unicode-range token such as 'U+26' or 'u+4??'; otherwise it
			// is read as an identifier.
			case 'U':
			case 'u':
				return this.ReadUnicodeRangeOrIdent(current);
			case '|':
				{
					current = (char)this.C();
					if (current == '=')
					{
						return this.CreateMatchToken(KeyCodes.EncodedName04);
					}
					if (current == '|')
					{
						return this.CreateColumnToken();
					}
					return this.CreateDelimToken(this.y());
				}
			case '}':
				return this.CreateRightBraceToken();
			case '~':
				{
					current = (char)this.C();
					if (current == '=')
					{
						return this.CreateMatchToken(KeyCodes.EncodedName03);
					}
					return this.CreateDelimToken(this.y());
				}
			case '\uffff':
				return this.CreateEndOfFileToken();
			// Runs of NUL characters are skipped and the first other character is dispatched
			// recursively, so NULs produce no token of their own.
			case '\0':
				do
				{
					current = (char)this.C();
				}
				while (current == '\0');
				return this.ReadTokenFrom(current);
		}
		if (CharClassifier.IsXmlNameStartChar(current))
		{
			return this.ReadIdentStart(current);
		}
		return this.CreateDelimToken(current);
	}
	/// <summary>
	/// Only '+' followed by a hex digit or '?' commits to a range, with the letter and '+' put in
	/// the builder first; other input is read as an identifier.
	/// </summary>
	private Holder ReadUnicodeRangeOrIdent(char current)
	{
		char c = (char)this.C();
		if (c == '+')
		{
			char c2 = (char)this.C();
			if (CharClassifier.IsHexDigit(c2) || c2 == '?')
			{
				this.kno().Append(current).Append(c);
				return this.ReadUnicodeRange(c2);
			}
			this.y();
		}
		return this.ReadIdentStart(this.y());
	}
	/// <summary>
	/// Reads a double-quoted string after its opening quote. A newline or form feed raises
	/// BadString and returns a bad string token, while a closing quote or end of input ends it
	/// normally. A backslash before a newline is kept as Environment.NewLine in the text, and other
	/// escapes are decoded by ReadEscape.
	/// </summary>
	private Holder ReadDoubleQuotedString()
	{
		while (true)
		{
			char current = (char)this.C();
			switch (current)
			{
				case '\n':
				case '\f':
					{
						this.RaiseError(S2.BadString);
						this.knv();
						return this.CreateStringToken(this.knq(), true);
					}
				case '"':
				case '\uffff':
					return this.CreateStringToken(this.knq(), false);
				case '\\':
					{
						current = (char)this.C();
						if (CharClassifier.IsNewline(current))
						{
							this.kno().AppendLine();
							break;
						}
						if (current == '\uffff')
						{
							this.RaiseError(S2.Unexpected_End_Of_File);
							this.knv();
							return this.CreateStringToken(this.knq(), true);
						}
						this.kno().Append(this.ReadEscape(current));
						break;
					}
				default:
					this.kno().Append(current);
					break;
			}
		}
	}

	/// <summary>
	/// Same rules as ReadDoubleQuotedString, except that end of input returns the token flagged as
	/// bad.
	/// </summary>
	private Holder ReadSingleQuotedString()
	{
		while (true)
		{
			char current = (char)this.C();
			switch (current)
			{
				case '\n':
				case '\f':
					{
						this.RaiseError(S2.BadString);
						this.knv();
						return this.CreateStringToken(this.knq(), true);
					}
				case '\'':
					return this.CreateStringToken(this.knq(), false);
				case '\uffff':
					return this.CreateStringToken(this.knq(), true);
				case '\\':
					{
						current = (char)this.C();
						if (CharClassifier.IsNewline(current))
						{
							this.kno().AppendLine();
							break;
						}
						if (current == '\uffff')
						{
							this.RaiseError(S2.Unexpected_End_Of_File);
							this.knv();
							return this.CreateStringToken(this.knq(), true);
						}
						this.kno().Append(this.ReadEscape(current));
						break;
					}
				default:
					this.kno().Append(current);
					break;
			}
		}
	}

	/// <summary>
	/// After '#', a name-start character or a valid escape begins a Hash token. A backslash that
	/// does not start a valid escape raises InvalidCharacter, and any other case yields a Delim
	/// '#'.
	/// </summary>
	private Holder ReadHash()
	{
		char current = (char)this.C();
		if (CharClassifier.IsXmlNameStartChar(current))
		{
			this.kno().Append('#').Append(current);
			return this.ReadHashRest();
		}
		if (this.IsValidEscape(current))
		{
			current = (char)this.C();
			this.kno().Append('#').Append(this.ReadEscape(current));
			return this.ReadHashRest();
		}
		if (current == '\\')
		{
			this.RaiseError(S2.InvalidCharacter);
			this.knv();
			return this.CreateDelimToken('#');
		}
		this.knv();
		return this.CreateDelimToken('#');
	}

	/// <summary>
	/// Extends the hash with name characters and decoded escapes until a character is neither; a
	/// backslash there raises InvalidCharacter before the Hash token is made.
	/// </summary>
	private Holder ReadHashRest()
	{
		char current;
		while (true)
		{
			current = (char)this.C();
			if (CharClassifier.IsXmlNameChar(current))
			{
				this.kno().Append(current);
			}
			else
			{
				if (!this.IsValidEscape(current))
				{
					break;
				}
				current = (char)this.C();
				this.kno().Append(this.ReadEscape(current));
			}
		}
		if (current == '\\')
		{
			this.RaiseError(S2.InvalidCharacter);
			this.knv();
			return this.CreateHashToken(this.knq());
		}
		this.knv();
		return this.CreateHashToken(this.knq());
	}

	private Holder ReadComment()
	{
		char c = (char)this.C();
		this.kno().Append('/').Append('*');
		while (c != '\uffff')
		{
			this.kno().Append(c);
			if (c == '*')
			{
				c = (char)this.C();
				if (c == '/')
				{
					this.kno().Append(c);
					return this.CreateCommentToken(this.knq(), false);
				}
				continue;
			}
			else
			{
				c = (char)this.C();
			}
		}
		this.RaiseError(S2.Unexpected_End_Of_File);
		return this.CreateCommentToken(this.knq(), true);
	}

	/// <summary>
	/// '@' followed by a name-start character, a valid escape, or '-' and either of those begins an
	/// AtKeyword; anything else gives a Delim '@'.
	/// </summary>
	private Holder ReadAtKeyword()
	{
		char c = (char)this.C();
		if (c == '-')
		{
			c = (char)this.C();
			if (CharClassifier.IsXmlNameStartChar(c) || this.IsValidEscape(c))
			{
				this.kno().Append('@').Append('-');
				return this.ReadAtKeywordRest(c);
			}
			this.C(2);
			return this.CreateDelimToken('@');
		}
		else
		{
			if (CharClassifier.IsXmlNameStartChar(c))
			{
				this.kno().Append('@').Append(c);
				return this.ReadAtKeywordRest((char)this.C());
			}
			if (this.IsValidEscape(c))
			{
				c = (char)this.C();
				this.kno().Append('@').Append(this.ReadEscape(c));
				return this.ReadAtKeywordRest((char)this.C());
			}
			this.knv();
		}
		return this.CreateDelimToken('@');
	}

	/// <summary>
	/// Appends name characters and decoded escapes until neither follows, then builds the AtKeyword
	/// token from the accumulated text.
	/// </summary>
	private Holder ReadAtKeywordRest(char current)
	{
		while (true)
		{
			if (CharClassifier.IsXmlNameChar(current))
			{
				this.kno().Append(current);
			}
			else
			{
				if (!this.IsValidEscape(current))
				{
					break;
				}
				current = (char)this.C();
				this.kno().Append(this.ReadEscape(current));
			}
			current = (char)this.C();
		}
		this.knv();
		return this.CreateAtKeywordToken(this.knq());
	}

	/// <summary>
	/// A leading '-' must be followed by a name-start character or a valid escape, or a Delim '-'
	/// is returned. A character that cannot start an identifier is handed back to ReadTokenFrom, so
	/// this method can return any token kind.
	/// </summary>
	private Holder ReadIdentStart(char current)
	{
		if (current == '-')
		{
			current = (char)this.C();
			if (CharClassifier.IsXmlNameStartChar(current) || this.IsValidEscape(current))
			{
				this.kno().Append('-');
				return this.ReadIdentRest(current);
			}
			this.knv();
			return this.CreateDelimToken('-');
		}
		else
		{
			if (CharClassifier.IsXmlNameStartChar(current))
			{
				this.kno().Append(current);
				return this.ReadIdentRest((char)this.C());
			}
			if (current == '\\' && this.IsValidEscape(current))
			{
				current = (char)this.C();
				this.kno().Append(this.ReadEscape(current));
				return this.ReadIdentRest((char)this.C());
			}
			return this.ReadTokenFrom(current);
		}
	}

	/// <summary>
	/// After the name, a '(' turns the accumulated text into a Function token, or into ReadUrl's
	/// result when it equals CharSets.Text01 ignoring case; the '(' itself is not part of the text.
	/// </summary>
	private Holder ReadIdentRest(char current)
	{
		while (true)
		{
			if (CharClassifier.IsXmlNameChar(current))
			{
				this.kno().Append(current);
			}
			else
			{
				if (!this.IsValidEscape(current))
				{
					break;
				}
				current = (char)this.C();
				this.kno().Append(this.ReadEscape(current));
			}
			current = (char)this.C();
		}
		if (current == '(')
		{
			string text = this.knq();
			if (StringUtil.EqualsIgnoreCase(text, CharSets.Text01))
			{
				return this.ReadUrl();
			}
			return this.CreateFunctionToken(text);
		}
		else
		{
			this.knv();
			return this.CreateIdentToken(this.knq());
		}
	}

	/// <summary>
	/// Handles an optional sign and a leading '.' before handing digits to ReadNumberRest or the
	/// fraction to ReadDecimalRest. For example, '-.5' appends '-', '.' and '5', then continues in
	/// ReadDecimalRest. Characters that are none of these are passed over by the loop.
	/// </summary>
	private Holder ReadNumberStart(char current)
	{
		while (true)
		{
			if (CharClassifier.EqualsEither(current, '+', '-'))
			{
				this.kno().Append(current);
				current = (char)this.C();
				if (current == '.')
				{
					this.kno().Append(current);
					this.kno().Append((char)this.C());
					return this.ReadDecimalRest();
				}
				this.kno().Append(current);
				return this.ReadNumberRest();
			}
			else
			{
				if (current == '.')
				{
					this.kno().Append(current);
					this.kno().Append((char)this.C());
					return this.ReadDecimalRest();
				}
				if (CharClassifier.IsAsciiDigit(current))
				{
					this.kno().Append(current);
					return this.ReadNumberRest();
				}
			}
			current = (char)this.C();
		}
	}

	/// <summary>
	/// Continues the integer part, then picks the token kind by what ends it. A name-start letter
	/// other than 'e'/'E', or an escape, begins a unit, as in Dimension '12px'. '%' gives a
	/// Percentage such as '50%', and '-' tries a dashed unit. A '.' before a digit continues the
	/// fraction, 'e'/'E' tries an exponent, and anything else ends a Number.
	/// </summary>
	private Holder ReadNumberRest()
	{
		char current = (char)this.C();
		while (true)
		{
			if (CharClassifier.IsAsciiDigit(current))
			{
				this.kno().Append(current);
			}
			else
			{
				if (CharClassifier.IsXmlNameStartChar(current) && current != 'e' && current != 'E')
				{
					this.kno().Append(current);
					return this.ReadUnitRest();
				}
				if (!this.IsValidEscape(current))
				{
					break;
				}
				current = (char)this.C();
				this.kno().Append(this.ReadEscape(current));
				return this.ReadUnitRest();
			}
			current = (char)this.C();
		}
		switch (current)
		{
			case '%':
				{
					this.kno().Append('%');
					return this.CreatePercentageToken(this.knq());
				}
			case '-':
				return this.ReadDashedUnit();
			case '.':
				{
					current = (char)this.C();
					if (CharClassifier.IsAsciiDigit(current))
					{
						this.kno().Append('.').Append(current);
						return this.ReadDecimalRest();
					}
					// A '.' not followed by a digit is not taken into the number, so '3.' yields
					// Number '3'.
					this.knv();
					return this.CreateNumberToken(this.knq());
				}
			default:
				{
					if (current != 'E' && current != 'e')
					{
						this.knv();
						return this.CreateNumberToken(this.knq());
					}
					this.kno().Append(current);
					return this.ReadExponent();
				}
		}
	}

	/// <summary>
	/// Fractional digits follow the ReadNumberRest rules, except that a second '.' is never taken
	/// in, so '1.5.2' ends its number at '1.5'.
	/// </summary>
	private Holder ReadDecimalRest()
	{
		char current = (char)this.C();
		while (true)
		{
			if (CharClassifier.IsAsciiDigit(current))
			{
				this.kno().Append(current);
			}
			else
			{
				if (CharClassifier.IsXmlNameStartChar(current) && current != 'e' && current != 'E')
				{
					this.kno().Append(current);
					return this.ReadUnitRest();
				}
				if (!this.IsValidEscape(current))
				{
					break;
				}
				current = (char)this.C();
				this.kno().Append(this.ReadEscape(current));
				return this.ReadUnitRest();
			}
			current = (char)this.C();
		}
		switch (current)
		{
			case '%':
				{
					this.kno().Append(current);
					return this.CreatePercentageToken(this.knq());
				}
			case '-':
				return this.ReadDashedUnit();
			case 'E':
			case 'e':
				{
					this.kno().Append(current);
					return this.ReadExponent();
				}
			default:
				{
					this.knv();
					return this.CreateNumberToken(this.knq());
				}
		}
	}

	/// <summary>
	/// Only ASCII letters and escapes extend a unit, so in '10px2' the Dimension is '10px' and the
	/// digit is not included.
	/// </summary>
	private Holder ReadUnitRest()
	{
		while (true)
		{
			char current = (char)this.C();
			if (CharClassifier.IsAsciiLetter(current))
			{
				this.kno().Append(current);
			}
			else
			{
				if (!this.IsValidEscape(current))
				{
					break;
				}
				current = (char)this.C();
				this.kno().Append(this.ReadEscape(current));
			}
		}
		this.knv();
		return this.CreateDimensionToken(this.knq());
	}

	/// <summary>
	/// Exponent digits end the token as a Number, not a Dimension, so '1e3' is Number '1e3'.
	/// </summary>
	private Holder ReadExponentDigits()
	{
		while (true)
		{
			char current = (char)this.C();
			if (!CharClassifier.IsAsciiDigit(current))
			{
				break;
			}
			this.kno().Append(current);
		}
		this.knv();
		return this.CreateNumberToken(this.knq());
	}

	/// <summary>
	/// knu supplies the first character of the argument. Quotes lead to the quoted readers, ')'
	/// gives an empty URL, and end of input raises Unexpected_End_Of_File with an empty bad URL.
	/// Anything else is read unquoted.
	/// </summary>
	private Holder ReadUrl()
	{
		char current = this.knu();
		switch (current)
		{
			case '\uffff':
				this.RaiseError(S2.Unexpected_End_Of_File);
				return this.CreateUrlToken(string.Empty, true);
			default:
				{
					switch (current)
					{
						case '"':
							return this.ReadDoubleQuotedUrl();
						case '\'':
							return this.ReadSingleQuotedUrl();
						case ')':
							{
								return this.CreateUrlToken(string.Empty, false);
							}
					}
					break;
				}
		}
		return this.ReadUnquotedUrl(current);
	}

	/// <summary>
	/// Inside the quotes, a raw newline raises BadString and switches to ReadBadUrlRest. After the
	/// closing quote, ReadUrlEnd allows nothing but whitespace before ')'. A backslash before end
	/// of input raises Unexpected_End_Of_File and returns a bad URL.
	/// </summary>
	private Holder ReadDoubleQuotedUrl()
	{
		while (true)
		{
			char current = (char)this.C();
			if (CharClassifier.IsNewline(current))
			{
				this.RaiseError(S2.BadString);
				return this.ReadBadUrlRest();
			}
			if ('\uffff' == current)
			{
				return this.CreateUrlToken(this.knq(), false);
			}
			if (current == '"')
			{
				break;
			}
			if (current == '\\')
			{
				current = (char)this.C();
				if (current != '\uffff')
				{
					if (CharClassifier.IsNewline(current))
					{
						this.kno().AppendLine();
						continue;
					}
					this.kno().Append(this.ReadEscape(current));
					continue;
				}
				else
				{
					this.C(2);
					this.RaiseError(S2.Unexpected_End_Of_File);
					return this.CreateUrlToken(this.knq(), true);
				}
			}
			else
			{
				this.kno().Append(current);
			}
		}
		return this.ReadUrlEnd();
	}

	/// <summary>
	/// Same rules as ReadDoubleQuotedUrl, with the single quote as terminator.
	/// </summary>
	private Holder ReadSingleQuotedUrl()
	{
		while (true)
		{
			char current = (char)this.C();
			if (CharClassifier.IsNewline(current))
			{
				this.RaiseError(S2.BadString);
				return this.ReadBadUrlRest();
			}
			if ('\uffff' == current)
			{
				return this.CreateUrlToken(this.knq(), false);
			}
			if (current == '\'')
			{
				break;
			}
			if (current == '\\')
			{
				current = (char)this.C();
				if (current != '\uffff')
				{
					if (CharClassifier.IsNewline(current))
					{
						this.kno().AppendLine();
						continue;
					}
					this.kno().Append(this.ReadEscape(current));
					continue;
				}
				else
				{
					this.C(2);
					this.RaiseError(S2.Unexpected_End_Of_File);
					return this.CreateUrlToken(this.knq(), true);
				}
			}
			else
			{
				this.kno().Append(current);
			}
		}
		return this.ReadUrlEnd();
	}

	/// <summary>
	/// Whitespace hands over to ReadUrlEnd, which accepts only more whitespace before ')'. Quotes,
	/// '(', control characters and a backslash that cannot start an escape raise InvalidCharacter
	/// and divert to ReadBadUrlRest. End of input gives a bad URL without raising an error.
	/// </summary>
	private Holder ReadUnquotedUrl(char current)
	{
		while (true)
		{
			if (CharClassifier.IsAsciiWhitespace(current))
			{
				return this.ReadUrlEnd();
			}
			if (current == ')')
			{
				break;
			}
			if (current == '\uffff')
			{
				return this.CreateUrlToken(this.knq(), true);
			}
			if (CharClassifier.EqualsAnyOfThree(current, '"', '\'', '(') || CharClassifier.IsControl(current))
			{
				this.RaiseError(S2.InvalidCharacter);
				return this.ReadBadUrlRest();
			}
			if (current == '\\')
			{
				if (this.IsValidEscape(current))
				{
					current = (char)this.C();
					this.kno().Append(this.ReadEscape(current));
				}
				else
				{
					this.kno().Append(current);
					this.RaiseError(S2.InvalidCharacter);
					return this.ReadBadUrlRest();
				}
			}
			else
			{
				this.kno().Append(current);
			}
			current = (char)this.C();
		}
		return this.CreateUrlToken(this.knq(), false);
	}

	/// <summary>
	/// Any character other than whitespace before ')' raises InvalidCharacter, and the rest is read
	/// as a bad URL.
	/// </summary>
	private Holder ReadUrlEnd()
	{
		while (true)
		{
			char current = (char)this.C();
			if (current == ')')
			{
				break;
			}
			if (!CharClassifier.IsAsciiWhitespace(current))
			{
				this.RaiseError(S2.InvalidCharacter);
				this.knv();
				return this.ReadBadUrlRest();
			}
		}
		return this.CreateUrlToken(this.knq(), false);
	}

	/// <summary>
	/// Recovers from a malformed URL by scanning for the end of the construct. num2 starts at 1 for
	/// the URL's own '(' and rises with each nested '(', so 'a(b)c)' stops at the second ')', which
	/// is appended. A ';', or a '}' that closes no '{' seen here, ends the scan without being
	/// appended. End of input raises Unexpected_End_Of_File, and every exit returns a bad URL
	/// token.
	/// </summary>
	private Holder ReadBadUrlRest()
	{
		char current = this.knn();
		int num = 0;
		int num2 = 1;
		while (current != '\uffff')
		{
			if (current == ';')
			{
				this.knv();
				return this.CreateUrlToken(this.knq(), true);
			}
			if (current == '}' && --num == -1)
			{
				this.knv();
				return this.CreateUrlToken(this.knq(), true);
			}
			if (current == ')' && --num2 == 0)
			{
				this.kno().Append(current);
				return this.CreateUrlToken(this.knq(), true);
			}
			if (this.IsValidEscape(current))
			{
				current = (char)this.C();
				this.kno().Append(this.ReadEscape(current));
			}
			else
			{
				if (current == '(')
				{
					num2++;
				}
				else if (current == '{')
				{
					num++;
				}
				this.kno().Append(current);
			}
			current = (char)this.C();
		}
		this.RaiseError(S2.Unexpected_End_Of_File);
		return this.CreateUrlToken(this.knq(), true);
	}

	/// <summary>
	/// The builder already holds the letter and '+', and prefixLength counts them, so digitCount
	/// covers only the up to six hex digits. With fewer than six, '?' wildcards may fill the
	/// remaining places, as in 'U+4??'. Only after exactly six digits can a '-' and up to six more
	/// hex digits form an upper bound, as in 'U+000000-10FFFF'.
	/// </summary>
	private Holder ReadUnicodeRange(char current)
	{
		int prefixLength = this.kno().Length;
		for (int i = 0; i < 6; i++)
		{
			if (!CharClassifier.IsHexDigit(current))
			{
				break;
			}
			this.kno().Append(current);
			current = (char)this.C();
		}
		int digitCount = this.kno().Length - prefixLength;
		if (digitCount != 6)
		{
			for (int j = 0; j < 6 - digitCount; j++)
			{
				if (current != '?')
				{
					current = this.y();
					break;
				}
				this.kno().Append(current);
				current = (char)this.C();
			}
		}
		else if (current == '-')
		{
			char c = (char)this.C();
			if (CharClassifier.IsHexDigit(c))
			{
				this.kno().Append(current);
				for (int k = 0; k < 6; k++)
				{
					if (!CharClassifier.IsHexDigit(c))
					{
						c = this.y();
						break;
					}
					this.kno().Append(c);
					c = (char)this.C();
				}
			}
			else
			{
				this.C(2);
			}
		}
		else
		{
			this.knv();
		}
		return this.CreateUnicodeRangeToken(this.knq());
	}
	private Holder CreateMatchToken(string text)
	{
		Holder token = new Holder(SymbolKind.Match, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateColumnToken()
	{
		Holder token = new Holder(SymbolKind.Column, KeyCodes.EncodedName08);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateRightBraceToken()
	{
		Holder token = new Holder(SymbolKind.RightBrace, EmbeddedStrings.GetString(-1352019593));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateLeftBraceToken()
	{
		Holder token = new Holder(SymbolKind.LeftBrace, EmbeddedStrings.GetString(-1352019601));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateRightBracketToken()
	{
		Holder token = new Holder(SymbolKind.RightBracket, EmbeddedStrings.GetString(-1352013745));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateLeftBracketToken()
	{
		Holder token = new Holder(SymbolKind.LeftBracket, EmbeddedStrings.GetString(-1352013737));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateCdoToken()
	{
		Holder token = new Holder(SymbolKind.Cdo, EmbeddedStrings.GetString(-1352019609));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateSemicolonToken()
	{
		Holder token = new Holder(SymbolKind.Semicolon, EmbeddedStrings.GetString(-1352013802));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateColonToken()
	{
		Holder token = new Holder(SymbolKind.Colon, EmbeddedStrings.GetString(-1352013753));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateCdcToken()
	{
		Holder token = new Holder(SymbolKind.Cdc, EmbeddedStrings.GetString(-1352019558));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateCommaToken()
	{
		Holder token = new Holder(SymbolKind.Comma, EmbeddedStrings.GetString(-1352019671));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateRightParenthesisToken()
	{
		Holder token = new Holder(SymbolKind.RightParenthesis, EmbeddedStrings.GetString(-1352013645));
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateLeftParenthesisToken()
	{
		Holder token = new Holder(SymbolKind.LeftParenthesis, EmbeddedStrings.GetString(-1352013637));
		token.SetValue(this.tokenStart);
		return token;
	}

	/// <summary>
	/// String, comment and URL tokens are built as dedicated types that take the isBad flag from
	/// the readers.
	/// </summary>
	private Holder CreateStringToken(string text, bool isBad)
	{
		FlaggedSymbol token = new FlaggedSymbol(text, isBad);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateHashToken(string text)
	{
		Holder token = new Holder(SymbolKind.Hash, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateCommentToken(string text, bool isBad)
	{
		PL token = new PL(text, isBad);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateAtKeywordToken(string text)
	{
		Holder token = new Holder(SymbolKind.AtKeyword, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateIdentToken(string text)
	{
		Holder token = new Holder(SymbolKind.Ident, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateFunctionToken(string text)
	{
		Holder token = new Holder(SymbolKind.Function, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreatePercentageToken(string text)
	{
		Holder token = new Holder(SymbolKind.Percentage, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateDimensionToken(string text)
	{
		Holder token = new Holder(SymbolKind.Dimension, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateUrlToken(string text, bool isBad)
	{
		TextLabel token = new TextLabel(text, isBad);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateUnicodeRangeToken(string text)
	{
		Holder token = new Holder(SymbolKind.UnicodeRange, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	/// <summary>
	/// Each whitespace character becomes its own one-character token; consecutive whitespace is not
	/// merged here.
	/// </summary>
	private Holder CreateWhitespaceToken(char current)
	{
		Holder token = new Holder(SymbolKind.Whitespace, current.ToString());
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateNumberToken(string text)
	{
		Holder token = new Holder(SymbolKind.Number, text);
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateDelimToken(char current)
	{
		Holder token = new Holder(SymbolKind.Delim, current.ToString());
		token.SetValue(this.tokenStart);
		return token;
	}

	private Holder CreateEndOfFileToken()
	{
		Holder token = new Holder(SymbolKind.EOF, string.Empty);
		token.SetValue(this.tokenStart);
		return token;
	}

	/// <summary>
	/// Runs after 'e' or 'E' has been appended. A digit, or a sign and a digit, makes an exponent,
	/// as in '2e5' or '2e-5'. Otherwise the 'e' stays as the start of a unit, so '1em' becomes
	/// Dimension '1em'; for '1e-x', knv runs twice before ReadUnitRest.
	/// </summary>
	private Holder ReadExponent()
	{
		char current = (char)this.C();
		if (CharClassifier.IsAsciiDigit(current))
		{
			this.kno().Append(current);
			return this.ReadExponentDigits();
		}
		if (current == '+' || current == '-')
		{
			char c = current;

			current = (char)this.C();
			if (CharClassifier.IsAsciiDigit(current))
			{
				this.kno().Append(c).Append(current);
				return this.ReadExponentDigits();
			}
			this.knv();
		}
		this.knv();
		return this.ReadUnitRest();
	}

	/// <summary>
	/// '-' after a number continues a unit only before a name-start character or an escape, so
	/// '5-x' gives Dimension '5-x'. Otherwise the Number token ends before the '-'.
	/// </summary>
	private Holder ReadDashedUnit()
	{
		char current = (char)this.C();
		if (CharClassifier.IsXmlNameStartChar(current))
		{
			this.kno().Append('-').Append(current);
			return this.ReadUnitRest();
		}
		if (this.IsValidEscape(current))
		{
			current = (char)this.C();
			this.kno().Append('-').Append(this.ReadEscape(current));
			return this.ReadUnitRest();
		}
		this.C(2);
		return this.CreateNumberToken(this.knq());
	}

	/// <summary>
	/// Takes the character after a backslash. Up to six hex digits form a code point, so '\41 '
	/// gives 'A', and one whitespace character right after the digits ends the escape; any other
	/// following character goes through knv. Six digits keep the value below 0x1000000, so
	/// int.Parse cannot overflow. Values that IsInvalidCodePoint rejects become U+FFFD, and values
	/// above 0xFFFF come back as a surrogate pair. A non-hex character escapes itself, so '\;'
	/// gives ';'.
	/// </summary>
	private string ReadEscape(char current)
	{
		if (CharClassifier.IsHexDigit(current))
		{
			bool flag = true;
			char[] array = new char[6];
			int num = 0;
			while (flag && num < array.Length)
			{
				array[num++] = current;
				current = (char)this.C();
				flag = CharClassifier.IsHexDigit(current);
			}
			if (!CharClassifier.IsAsciiWhitespace(current))
			{
				this.knv();
			}
			int num2 = int.Parse(new string(array, 0, num), System.Globalization.NumberStyles.HexNumber);
			if (!CharClassifier.IsInvalidCodePoint(num2))
			{
				return char.ConvertFromUtf32(num2);
			}
			current = '�';
		}
		return current.ToString();
	}

	/// <summary>
	/// True only for a backslash whose following character, the one C returns here, is neither a
	/// newline nor end of input. knv is called right after that, and non-backslash input returns
	/// false without either call.
	/// </summary>
	private bool IsValidEscape(char current)
	{
		if (current == '\\')
		{
			current = (char)this.C();
			this.knv();
			return current != '\uffff' && !CharClassifier.IsNewline(current);
		}
		return false;
	}

	/// <summary>
	/// Reports at the position knr gives now, not at tokenStart.
	/// </summary>
	private void RaiseError(S2 error)
	{
		this.RaiseError(error, this.knr());
	}
}
