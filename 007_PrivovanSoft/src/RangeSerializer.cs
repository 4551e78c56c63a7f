/*
 * Parses a comma-separated list of layered specifications, each made of up to seven optional parts
 * given in any order; the entry that supplies the final value ends the list. The parsed result is
 * a CompositeName holding the specs and that value. ConvertToArray splits it into seven per-part
 * sequences plus the value, and ConvertFromArray zips such an array back into specs. Both
 * conversions follow the part order of the CompositeSpec constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class RangeSerializer
{
	public static string ListName = StringTable.G;

	public static IResolver Parser = new RangeSerializer.RangeSerializerImpl();

	public static INode Fallback = null;

	public static DisplayMode2 Precedence = (DisplayMode2)24;

	public static string[] Separators = new string[]
	{
		StringTable.N,
		StringTable.H,
		StringTable.v,
		StringTable.A,
		StringTable.I,
		StringTable.E,
		StringTable.x,
		StringTable.d
	};

	private sealed class RangeSerializerImpl : IItemConverter, IResolver
	{
		public INode ParseRanges(TokenReader2 reader)
		{
			List<CompositeSpec> list = new List<CompositeSpec>();
			INode result = null;
			char c = CharReader.u(reader);
			while (!reader.njy() && result == null)
			{
				// Entries after the first must start with a comma; anything else makes the whole
				// parse return null.
				if (list.Count > 0)
				{
					if (c != ',')
					{
						return null;
					}
					c = CharReader.C(reader);
				}
				BaseSource source = null;
				ColorPair? value = default(ColorPair?);
				AreaReference area = null;
				PairDefinition pair = null;
				INode token = null;
				INode firstSize = null;
				INode secondSize = null;
				int num;
				// Each pass tries every part not yet found, once each. Passes repeat until one
				// leaves reader.njz() unchanged, so parts may come in any order but each slot is
				// filled at most once.
				for (;;)
				{
					num = reader.njz();
					if (source == null)
					{
						source = (F2.jrm(reader) ?? (CssValueParser.ReadKeywordMatch(reader, EasingNames.n) ? new NullDataSource() : null));
						c = CharReader.u(reader);
					}
					if (value == null)
					{
						value = ParserExtensions.TryParseOperandPair(reader);
						c = CharReader.u(reader);
						// A slash starts an area reference only right after an operand pair
						// attempt, and only once per entry.
						if (c == '/' && area == null)
						{
							c = CharReader.C(reader);
							area = ParserExtensions.ParseAreaReference(reader);
							c = CharReader.u(reader);
						}
					}
					if (pair == null)
					{
						pair = F2.jrl(reader);
						c = CharReader.u(reader);
					}
					if (token == null)
					{
						token = CssValueParser.ReadKeywordValue<StyleToken>(reader, ColorTable.P);
						c = CharReader.u(reader);
					}
					if (firstSize == null)
					{
						// Both size slots use the same reader, so the first size token fills
						// firstSize and a later one fills secondSize.
						firstSize = CssValueParser.ReadKeywordValue<SizeToken>(reader, ColorTable.e);
						c = CharReader.u(reader);
					}
					if (secondSize == null)
					{
						secondSize = CssValueParser.ReadKeywordValue<SizeToken>(reader, ColorTable.e);
						c = CharReader.u(reader);
					}
					if (result == null)
					{
						// Once a final value is read, the outer loop ends after this entry is
						// added.
						result = ValueReader.Z(reader);
						c = CharReader.u(reader);
					}
					if (num == reader.njz())
					{
                        break;
                    }
                }
				list.Add(new CompositeSpec(source, (INode)value, area, pair, token, firstSize, secondSize));
			}
			// With no entries, or no final value, the result uses the wrapped default instead of
			// null.
			return new CompositeName(new SequenceCollection(list.OfType<INode>().ToArray<INode>()), result ?? new InnerWrapper(PropertyDefaults.PropertyDefault002));
		}

		INode IResolver.Resolve(TokenReader2 reader)
		{
			return this.ParseRanges(reader);
		}

		public INode ConvertFromArray(INode[] items)
		{
			// Slots are read as 0 head, 1 body, 2 argument, 3 tail, 4 modifier, 5 suffix, 6
			// trailer and 7 the final value, matching ConvertToArray.
			SequenceCollection head = RangeSerializerImpl.ToSequence(items[0]);
			INode trailing = items[7];
			SequenceCollection body = RangeSerializerImpl.ToSequence(items[1]);
			SequenceCollection argument = RangeSerializerImpl.ToSequence(items[2]);
			SequenceCollection tail = RangeSerializerImpl.ToSequence(items[3]);
			SequenceCollection modifier = RangeSerializerImpl.ToSequence(items[4]);
			SequenceCollection suffix = RangeSerializerImpl.ToSequence(items[5]);
			SequenceCollection trailer = RangeSerializerImpl.ToSequence(items[6]);
			INode combined = RangeSerializerImpl.Combine(head, modifier, trailer, body, suffix, tail, argument);
			// Returns null only when there is neither a final value nor any spec.
			if (trailing == null && combined == null)
			{
				return null;
			}
			return new CompositeName(combined, trailing);
		}

		private static SequenceCollection ToSequence(INode node)
		{
			SequenceCollection sequence = node as SequenceCollection;
			if (sequence != null)
			{
				return sequence;
			}
			// A wrapped default, as Project produces for an unused part, counts as an empty
			// sequence; any other non-sequence node counts as missing.
			if (node is InnerWrapper)
			{
				return new SequenceCollection(null);
			}
			return null;
		}

		public INode[] ConvertToArray(INode node)
		{
			CompositeName name = node as CompositeName;
			if (name != null)
			{
				return new INode[]
				{
					RangeSerializerImpl.Project(name, (CompositeSpec spec) => 
					{
                        return spec.GetHead();
                    }, PropertyDefaults.PropertyDefault003),
					RangeSerializerImpl.Project(name, (CompositeSpec spec) => 
					{
                        return spec.GetBody();
                    }, PropertyDefaults.PropertyDefault009),
					RangeSerializerImpl.Project(name, (CompositeSpec spec) => 
					{
                        return spec.GetArgument();
                    }, PropertyDefaults.PropertyDefault010),
					RangeSerializerImpl.Project(name, (CompositeSpec spec) => 
					{
                        return spec.GetTail();
                    }, PropertyDefaults.PropertyDefault006),
					RangeSerializerImpl.Project(name, (CompositeSpec spec) => 
					{
                        return spec.GetModifier();
                    }, PropertyDefaults.PropertyDefault013),
					RangeSerializerImpl.Project(name, (CompositeSpec spec) => 
					{
                        return spec.GetSuffix();
                    }, PropertyDefaults.PropertyDefault011),
					RangeSerializerImpl.Project(name, (CompositeSpec spec) => 
					{
                        return spec.GetTrailer();
                    }, PropertyDefaults.PropertyDefault012),
					name.GetSecond()
				};
			}
			return null;
		}

		private static INode Combine(SequenceCollection head, SequenceCollection modifier, SequenceCollection trailer, SequenceCollection body, SequenceCollection suffix, SequenceCollection tail, SequenceCollection argument)
		{
			int num = RangeSerializerImpl.MaxCount(new SequenceCollection[]
			{
				head,
				modifier,
				trailer,
				body,
				argument,
				tail,
				suffix
			});
			if (num > 0)
			{
				// Shorter slots leave later specs without that part: a head of two items and a
				// body of one give two specs, and the second has a null body.
				INode[] array = new INode[num];
				for (int i = 0; i < num; i++)
				{
					array[i] = new CompositeSpec(RangeSerializerImpl.ItemAt(head, i), RangeSerializerImpl.ItemAt(body, i), RangeSerializerImpl.ItemAt(argument, i), RangeSerializerImpl.ItemAt(tail, i), RangeSerializerImpl.ItemAt(modifier, i), RangeSerializerImpl.ItemAt(suffix, i), RangeSerializerImpl.ItemAt(trailer, i));
				}
				return new SequenceCollection(array);
			}
			return null;
		}

		private static int MaxCount(SequenceCollection[] sequences)
		{
			int num = 0;
			foreach (SequenceCollection current in sequences)
			{
				// A missing slot counts as zero items.
				num = Math.Max(num, current?.fyFgZ() ?? 0);
			}
			return num;
		}

		private static INode ItemAt(SequenceCollection sequence, int index)
		{
			if (sequence != null && index < sequence.Z().Length)
			{
				return sequence.Z()[index];
			}
			return null;
		}

		private static INode Project(CompositeName name, Func<CompositeSpec, INode> selector, INode fallback)
		{
			SequenceCollection sequence = name.GetFirst() as SequenceCollection;
			if (sequence != null)
			{
				// Specs are taken in list order and null parts are kept, so each position still
				// lines up with its spec.
				IEnumerable<INode> source = sequence.Z().OfType<CompositeSpec>().Select(selector);
				if (source.Any((INode item) => 
				{ 
					return item != null; 
				}))
				{
					return new SequenceCollection(source.ToArray<INode>());
				}
			}
			// When no spec has this part, the slot carries the given default instead; ToSequence
			// later reads that default as empty.
			return new InnerWrapper(fallback);
		}
	}
}
