/*
 * A static descriptor for a sequence property: a label, name and key lists, a converter, a default
 * value and a display mode. The converter parses input through a rule sequence. It also splits and
 * joins values, mapping one sequence of pairs to two parallel sequences and back again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class SequenceConverters
{
	public static string Label = StringTable.Name024;

	public static string[] Names = new string[]
	{
		StringTable.Name027
	};

	public static string[] Keys = new string[]
	{
		StringTable.Name025,
		StringTable.Name026
	};

	public static IResolver Converter = new SequenceConverters.SequenceConverter();

	public static INode DefaultValue = PropertyDefaults.PropertyDefault006;

	public static DisplayMode2 Mode = (DisplayMode2)16;

	private sealed class SequenceConverter : IResolver, IItemConverter
	{
		public SequenceConverter()
		{
		}

		/// <summary>
		/// Built once and shared: a grouped node rule followed by a leaf for the default value.
		/// </summary>
		private static readonly IResolver parser = RuleSets.Sequence(new IResolver[]
		{
			QueryExtensions.AsGroup(RuleSets.NodeRuleCE),
			RuleSets.Leaf(PropertyDefaults.PropertyDefault006)
		});

		public INode Convert(TokenReader2 reader)
		{
			return SequenceConverter.parser.Convert(reader);
		}

		public INode ConvertFromArray(INode[] items)
		{
			// Expects at least two items. Items that are not sequences, or sequences of unequal
			// length, give null. For example, lengths 3 and 3 give the pairs (a0,b0), (a1,b1) and
			// (a2,b2), while lengths 3 and 2 give null.
			SequenceCollection first = items[0] as SequenceCollection;
			SequenceCollection second = items[1] as SequenceCollection;
			if (first != null && second != null && first.Items().Length == second.Items().Length)
			{
				INode[] array = new INode[first.Items().Length];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = new PairDefinition(first.Items()[i], second.Items()[i]);
				}
				return new SequenceCollection(array);
			}
			return null;
		}

		public INode[] ConvertToArray(INode value)
		{
			SequenceCollection sequence = value as SequenceCollection;
			INode[] result;
			if (sequence != null)
			{
				// Only PairDefinition items are kept, and any other item is dropped from both
				// outputs, so the two resulting sequences always have equal length.
				IEnumerable<PairDefinition> enumerable = sequence.Items().OfType<PairDefinition>();
				// The selector delegates are created on first use and then reused from static
				// fields.
				IEnumerable<INode> source = enumerable.Select(SelectorCache.firstSelector ?? (SelectorCache.firstSelector = new Func<PairDefinition, INode>(SelectorCache.instance.SelectFirst)));
				IEnumerable<INode> source2 = enumerable.Select(SelectorCache.secondSelector ?? (SelectorCache.secondSelector = new Func<PairDefinition, INode>(SelectorCache.instance.SelectSecond)));
				result = new INode[]
				{
					new SequenceCollection(source.ToArray<INode>()),
					new SequenceCollection(source2.ToArray<INode>())
				};
			}
			else
			{
				// A value that is not a sequence cannot be split, so null is returned.
				result = null;
			}
			return result;
		}

		[Serializable]
		private sealed class SelectorCache
		{
			public static Func<PairDefinition, INode> firstSelector;

			public static Func<PairDefinition, INode> secondSelector;

			public static readonly SelectorCache instance = new SelectorCache();

			internal INode SelectFirst(PairDefinition pair)
			{
				return pair.First();
			}

			internal INode SelectSecond(PairDefinition pair)
			{
				return pair.Second();
			}
		}
	}
}
