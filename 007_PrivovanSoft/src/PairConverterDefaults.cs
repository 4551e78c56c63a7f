/*
 * Static defaults for a four-part value: a label, four further labels, a grouped display mode and
 * no default value. The converter parses through a deferred rule and maps between a ValueGroup and
 * its four parts.
 */
using System;

internal static class PairConverterDefaults
{
	public static string DefaultLabel = StringTable.D9;

	public static IResolver Converter = new PairConverterDefaults.PairConverter();

	public static INode DefaultValue = null;

	public static DisplayMode2 DefaultMode = DisplayMode2.Grouped;

	public static string[] Labels = new string[]
	{
		StringTable.U9,
		StringTable.C9,
		StringTable.b9,
		StringTable.y9
	};

	private sealed class PairConverter : IItemConverter, IResolver
	{
		private static readonly IResolver resolver = QueryExtensions.AsDeferred(RuleSets.NodeRuleBK);

		public INode Resolve(TokenReader2 reader)
		{
			return PairConverter.resolver.Resolve(reader);
		}

		/// <summary>
		/// Only the first four items are read, so a shorter array throws. If any of the four is
		/// null, the result is null instead of a group.
		/// </summary>
		public INode ConvertFromArray(INode[] items)
		{
			INode first = items[0];
			INode second = items[1];
			INode third = items[2];
			INode fourth = items[3];
			if (first == null || second == null || third == null || fourth == null)
			{
				return null;
			}
			return new ValueGroup(new INode[]
			{
				first,
				second,
				third,
				fourth
			});
		}

		/// <summary>
		/// Returns null for anything that is not a ValueGroup.
		/// </summary>
		public INode[] ConvertToArray(INode value)
		{
			ValueGroup cr = value as ValueGroup;
			if (cr == null)
			{
				return null;
			}
			return new INode[]
			{
				cr.Z(),
				cr.u(),
				cr.C(),
				cr.y()
			};
		}
	}
}
