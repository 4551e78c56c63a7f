/*
 * Flattens the section's child nodes, in three passes, into one row sequence. First come the rows
 * of Rt children accepted by MatchesFirstAlt. Next, in child order, come the rows of Rt children
 * that pass the KeyNames.V check, along with row elements held directly. Last come the rows of Rt
 * children accepted by MatchesSecondAlt.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DocumentSection : NodeBase3, jt, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	private IEnumerable<ITableRowElement> GetRows()
	{
		IEnumerable<Rt> leadingGroups = mvv().OfType<Rt>().Where(Predicates.Instance.MatchesFirstAlt);
		IEnumerable<Rt> trailingGroups = mvv().OfType<Rt>().Where(Predicates.Instance.MatchesSecondAlt);
		foreach (Rt leadingGroup in leadingGroups)
		{
			foreach (ITableRowElement leadingRow in leadingGroup.Z)
			{
				yield return leadingRow;
			}
		}
		foreach (CompletionOption child in mvv())
		{
			if (child is Rt bodyGroup)
			{
				// An Rt child whose u fails this comparison adds nothing in this middle pass, and
				// children that are neither Rt nor row elements are ignored.
				if (StringUtil.Z(((IMeasurable)bodyGroup).u, KeyNames.V))
				{
					foreach (ITableRowElement bodyRow in bodyGroup.Z)
					{
						yield return bodyRow;
					}
				}
			}
			else if (child is ITableRowElement directRow)
			{
				yield return directRow;
			}
		}
		foreach (Rt trailingGroup in trailingGroups)
		{
			foreach (ITableRowElement trailingRow in trailingGroup.Z)
			{
				yield return trailingRow;
			}
		}
	}
}
