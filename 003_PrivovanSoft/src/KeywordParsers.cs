/*
 * Parses text at a cursor into a SequenceToken of match items. A leading FlagOptions.b gives a
 * single start marker and FlagOptions.n gives an empty sequence; otherwise literals, paths,
 * tokens, names and keywords are read until the input ends. Each item reports a Summary, and
 * through IMatchable.Evaluate only literals and named tokens yield text, with names resolved
 * against CallOptions. The static fields expose one shared parser instance together with its
 * default text, resolver and kind.
 */
using PrivovanSoft.Document;
using System;
using System.Collections.Generic;

internal static class KeywordParsers
{
	private sealed class ElementParser : Binding
	{
		private sealed class WrappedToken : IMatchable, INode
		{
			private readonly by token;

			public WrappedToken(by token)
			{
				this.token = token;
			}

			public string Summary()
			{
				return token.Summary();
			}

			public string Evaluate(CallOptions options)
			{
				return string.Empty;
			}
		}

		private sealed class SequenceToken : INode
		{
			private INode[] items;

			public SequenceToken(INode[] items)
			{
				this.items = items;
			}

			public string Summary()
			{
				if (items.Length != 0)
				{
					// Item summaries are joined with a separator from the string table; an empty
					// sequence reports FlagOptions.n, the same text Parse accepts to produce it.
					return RuleBuilder.u((IEnumerable<INode>)items, StringTable.Z(-1806754316));
				}
				return FlagOptions.n;
			}
		}

		private sealed class WrappedReference : IMatchable, INode
		{
			private readonly PathItem reference;

			public WrappedReference(PathItem reference)
			{
				this.reference = reference;
			}

			public string Summary()
			{
				return reference.Summary();
			}

			public string Evaluate(CallOptions options)
			{
				return string.Empty;
			}
		}

		private sealed class LiteralToken : IMatchable, INode
		{
			private readonly string text;

			public LiteralToken(string text)
			{
				this.text = text;
			}

			public string Summary()
			{
				return Convert2.b(text);
			}

			public string Evaluate(CallOptions options)
			{
				return text;
			}
		}

		private sealed class OpeningMarker : IMatchable, INode
		{
			public string Summary()
			{
				return FlagOptions.lh;
			}

			public string Evaluate(CallOptions options)
			{
				return string.Empty;
			}
		}

		private sealed class ClosingMarker : IMatchable, INode
		{
			public string Summary()
			{
				return FlagOptions.oh;
			}

			public string Evaluate(CallOptions options)
			{
				return string.Empty;
			}
		}

		private sealed class MiddleMarker : IMatchable, INode
		{
			public string Summary()
			{
				return FlagOptions.Bh;
			}

			public string Evaluate(CallOptions options)
			{
				return string.Empty;
			}
		}

		private sealed class StartMarker : IMatchable, INode
		{
			public string Summary()
			{
				return FlagOptions.b;
			}

			public string Evaluate(CallOptions options)
			{
				return string.Empty;
			}
		}

		private sealed class SeparatorMarker : IMatchable, INode
		{
			public string Summary()
			{
				return FlagOptions.Z9;
			}

			public string Evaluate(CallOptions options)
			{
				return string.Empty;
			}
		}

		private sealed class NamedToken : IMatchable, INode
		{
			private readonly string name;

			public NamedToken(string name)
			{
				this.name = name;
			}

			public string Summary()
			{
				return Convert2.kis(CommonStrings.e, name);
			}

			public string Evaluate(CallOptions options)
			{
				// Resolves the stored name to the closest match from CallOptions and falls back to
				// an empty string when there is none.
				return options.FindClosestMatch(name) ?? string.Empty;
			}
		}

		/// <summary>
		/// Every nested item type implements this; the markers and the wrapped tokens and
		/// references evaluate to an empty string.
		/// </summary>
		private interface IMatchable : INode
		{
			string Evaluate(CallOptions options);
		}

		/// <summary>
		/// Keywords are matched ignoring case. FlagOptions.b has no entry, so a start marker comes
		/// only from the first check in Parse and never from the loop.
		/// </summary>
		private static readonly Dictionary<string, IMatchable> Keywords = new Dictionary<string, IMatchable>(StringComparer.OrdinalIgnoreCase)
		{
			{
				FlagOptions.Bh,
				new MiddleMarker()
			},
			{
				FlagOptions.lh,
				new OpeningMarker()
			},
			{
				FlagOptions.oh,
				new ClosingMarker()
			},
			{
				FlagOptions.Z9,
				new SeparatorMarker()
			}
		};

		public INode Parse(CharCursor cursor)
		{
			INode[] items;
			// The start and empty forms are tried before the general loop; if either matches, the
			// loop never runs and nothing after it is read here.
			if (ParseMatch.u(cursor, FlagOptions.b))
			{
				items = new INode[1]
				{
					new StartMarker()
				};
			}
			else if (ParseMatch.u(cursor, FlagOptions.n))
			{
				items = new INode[0];
			}
			else
			{
				List<INode> list = new List<INode>();
				// Readers are tried in a fixed order (literal, path, token, name, keyword) and the
				// first that succeeds wins; CharReader.u is called after each item before the next
				// attempt.
				while (!cursor.IsAtEnd())
				{
					string literal = StringLiteralReader.ReadStringLiteral(cursor);
					if (literal != null)
					{
						list.Add(new LiteralToken(literal));
						CharReader.u(cursor);
						continue;
					}
					PathItem path = ML.Z(cursor);
					if (path != null)
					{
						list.Add(new WrappedReference(path));
						CharReader.u(cursor);
						continue;
					}
					by? token = mL.ksk(cursor);
					if (token.HasValue)
					{
						list.Add(new WrappedToken(token.Value));
						CharReader.u(cursor);
						continue;
					}
					my named = mL.Z(cursor);
					if (named != null)
					{
						list.Add(new NamedToken(named.Z()));
						CharReader.u(cursor);
						continue;
					}
					WrappedNode2<IMatchable>? keyword = ParseMatch.u(cursor, (IDictionary<string, IMatchable>)Keywords);
					if (keyword.HasValue)
					{
						list.Add(keyword.Value);
						CharReader.u(cursor);
						continue;
					}
					// Text that no reader accepts fails the whole parse and discards the items
					// collected so far.
					return null;
				}
				items = list.ToArray();
			}
			if (items != null)
			{
				return new SequenceToken(items);
			}
			return null;
		}
	}

	public static string DefaultText = ResourceKeys.RA;

	public static Binding DefaultParser = new ElementParser();

	public static INode DefaultResolver = Catalog.lh;

	public static ElementKind3 DefaultKind = ElementKind3.u;
}
