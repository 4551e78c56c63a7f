/*
 * Builds a record that pairs a message, a node and a set of value kinds, all passed to
 * RecordBase3, with the NodeList2 and position it concerns. The constructor is private, so callers
 * go through the static factories. Each factory picks a different embedded message by numeric key
 * and otherwise passes its arguments straight through.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

internal sealed class BoundCall : RecordBase3, ISerializable
{
	private readonly NodeList2 owner;
	private readonly int position;

	/// <summary>
	/// Hides the base member of the same name and returns the list stored by this record.
	/// </summary>
	public new NodeList2 Owner() => owner;

	public int Position() => position;

	private BoundCall(string message, VisitableNode node, IEnumerable<ValueKind> kinds, NodeList2 owner, int position)
		: base(message, node, kinds)
	{
		this.owner = owner;
		this.position = position;
	}

	internal static BoundCall CreateOrdered(NodeList2 list, int position, VisitableNode node, ValueKind[] kinds)
		=> new BoundCall(EmbeddedStrings.GetString(-1351765516), node, kinds, list, position);

	internal static BoundCall CreateGrouped(NodeList2 list, int position, VisitableNode node, ValueKind[] kinds)
		=> new BoundCall(EmbeddedStrings.GetString(-1351766002), node, kinds, list, position);

	internal static BoundCall CreateSorted(NodeList2 list, int position, VisitableNode node, ValueKind[] kinds)
		=> new BoundCall(EmbeddedStrings.GetString(-1351765923), node, kinds, list, position);

	/// <summary>
	/// Unlike the other factories, this one takes no node and passes VisitableNode.GetEmpty() in
	/// its place.
	/// </summary>
	internal static BoundCall CreateDefault(NodeList2 list, int position, ValueKind[] kinds)
		=> new BoundCall(EmbeddedStrings.GetString(-1351765900), VisitableNode.GetEmpty(), kinds, list, position);

	internal static BoundCall CreateSelected(NodeList2 list, int position, VisitableNode node, ValueKind[] kinds)
		=> new BoundCall(EmbeddedStrings.GetString(-1351765863), node, kinds, list, position);
}
