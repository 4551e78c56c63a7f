/*
 * Holds default settings for a service entry, plus a CompositeFilter. The filter resolves input
 * through a fixed rule sequence and converts between one sequence of ColorPair items and two
 * parallel sequences.
 */
using System.Collections.Generic;
using System.Linq;

internal static class ServiceDefaults
{
	public static string DefaultTitle = StringTable.H;

	public static string[] DefaultKeywords = new string[] { StringTable.G };

	public static string[] DefaultTags = new string[] { StringTable.q, StringTable.c };

	public static IResolver Filter = new ServiceDefaults.CompositeFilter();

	public static INode Fallback = PropertyDefaults.PropertyDefault009;

	public static DisplayMode2 Mode = (DisplayMode2)24;

	sealed class CompositeFilter : IResolver, IItemConverter
	{
		public CompositeFilter()
		{
		}

		static readonly IResolver innerResolver = RuleSets.Sequence(new IResolver[]
		{
			QueryExtensions.AsGroup(RuleSets.TransformRule),
			RuleSets.Leaf(PropertyDefaults.PropertyDefault009)
		});

		public INode Apply(TokenReader2 reader)
		{
			return innerResolver.Apply(reader);
		}

		public INode ConvertFromArray(INode[] items)
		{
			// items must hold at least two entries. The two sequences are zipped only when both
			// are SequenceCollection with equal lengths, so [a, b] and [c, d] give [(a, c), (b,
			// d)]; anything else yields null.
			SequenceCollection first = items[0] as SequenceCollection;
			SequenceCollection second = items[1] as SequenceCollection;
			if (first != null && second != null && first.Z().Length == second.Z().Length)
			{
				INode[] pairs = new INode[first.Z().Length];
				for (int i = 0; i < pairs.Length; i++)
				{
					pairs[i] = new ColorPair(first.Z()[i], second.Z()[i]);
				}
				return new SequenceCollection(pairs);
			}
			return null;
		}

		public INode[] ConvertToArray(INode value)
		{
			SequenceCollection sequence = value as SequenceCollection;
			if (sequence != null)
			{
				// Items that are not ColorPair are skipped, so the two returned sequences can be
				// shorter than the input but always match each other in length.
				IEnumerable<ColorPair> enumerable = sequence.Z().OfType<ColorPair>();
				return new INode[]
				{
					new SequenceCollection(enumerable.Select<ColorPair, INode>((ColorPair pair) => pair.First()).ToArray<INode>()),
					new SequenceCollection(enumerable.Select<ColorPair, INode>((ColorPair pair) => pair.Second()).ToArray<INode>())
				};
			}
			return null;
		}
	}
}
