/*
 * Parses either the keyword for none, giving a keyed empty array, or a list of identifier and
 * optional integer pairs, where a missing integer takes the constructor's default value.
 */
using System;
using System.Collections.Generic;

internal sealed class TokenListReader : IResolver
{
	readonly int defaultValue;

	public TokenListReader(int defaultValue)
	{
		this.defaultValue = defaultValue;
	}

	public INode ReadItems(TokenReader2 reader)
	{
		if (!CssValueParser.ReadKeywordMatch(reader, EasingNames.None))
		{
			List<Dy> list = new List<Dy>();
			while (!reader.IsEnd())
			{
				string name = CssValueParser.ReadIdentifier(reader);
				CharReader.PeekSignificantChar(reader);
				int item = NumberExtensions.ParseInt(reader) ?? this.defaultValue;
				CharReader.PeekSignificantChar(reader);
				// A position without an identifier makes the whole result null, dropping the pairs
				// already read; this also ends the loop when the reader cannot advance.
				if (name == null)
				{
					return null;
				}
				list.Add(new Dy(name, item));
			}
			return new NamedCollection<Dy>(list.ToArray(), null);
		}

		return new KeyedHandler<Dy[]>(EasingNames.None, TokenListReader.Empty);
	}
	static readonly Dy[] Empty = Array.Empty<Dy>();
}
