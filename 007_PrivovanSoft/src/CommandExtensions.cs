/*
 * Extension helpers for building a node tree: copying name and value entries onto a node, picking
 * a KP mode from a node's name, and keeping a List<NodeBase> in which null entries act as boundary
 * markers. AddNullMarker pushes a marker, AddLimited caps repeats of equal nodes after the last
 * marker, and PopUntilNull drops everything back through the last marker. ApplyStyle builds a node
 * from the scanner's remaining text and attaches it; GetMode maps two settings flags to a
 * CompatibilityMode.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal static class CommandExtensions
{
	public static void AppendEntries(this NodeBase element, List<NamedValue> entries)
	{
		// Each entry becomes a new EntryRecord2 added to the element's collection in list order.
		OwnedItemCollection collection = element.GetEntries();
		for (int i = 0; i < entries.Count; i++)
		{
			NamedValue entry = entries[i];
			EntryRecord2 record = new EntryRecord2(entry.Name(), entry.Value());
			collection.Add(record);
		}
	}

	public static KP? ResolveKind(this NodeBase element, bool last, Stack<KP> templateModes)
	{
		// Names are compared only for elements carrying the HtmlMember flag; checks run in order
		// and the first match decides.
		if ((((ContainerNode3)element).c0FgZ() & ElementFlags2.HtmlMember) == ElementFlags2.HtmlMember)
		{
			string name = element.NamePrefix();
			if (StringUtil.Z(name, KeyNames.nA))
			{
				return KP.InSelect;
			}
			if (KeyNames.Q9.Contains(name))
			{
				return last ? KP.InBody : KP.InCell;
			}
			if (StringUtil.Z(name, KeyNames.z))
			{
				return KP.InRow;
			}
			if (KeyNames.G9.Contains(name))
			{
				return KP.InTableBody;
			}
			if (StringUtil.Z(name, KeyNames.C))
			{
				return KP.InBody;
			}
			if (StringUtil.Z(name, KeyNames.R))
			{
				return KP.InTable;
			}
			if (StringUtil.Z(name, KeyNames.Y))
			{
				return KP.InCaption;
			}
			if (StringUtil.Z(name, KeyNames.w))
			{
				return KP.InColumnGroup;
			}
			// With an empty template stack this check fails and the name falls through to the
			// later checks.
			if (StringUtil.Z(name, KeyNames.i) && templateModes.Count > 0)
			{
				return templateModes.Peek();
			}
			if (StringUtil.Z(name, KeyNames.u))
			{
				return KP.BeforeHead;
			}
			if (StringUtil.Z(name, KeyNames.y))
			{
				return last ? KP.InBody : KP.InHead;
			}
			if (StringUtil.Z(name, KeyNames.jA))
			{
				return KP.InFrameset;
			}
		}
		// With no match, the last element maps to InBody and any other gives null.
		if (last)
		{
			return KP.InBody;
		}
		return null;
	}

	public static int ToInt(this Handle handle)
	{
		// The value passes through a byte cast, so the result lies in 0 to 255.
		return (byte)handle;
	}

	public static void RemoveAndAppend(this NodeBase element, List<NamedValue> entries)
	{
		// Walking backwards keeps RemoveAt from shifting entries not yet visited; the caller's
		// list is changed in place.
		for (int i = entries.Count - 1; i >= 0; i--)
		{
			if (element.ClassName(entries[i].Name()))
			{
				entries.RemoveAt(i);
			}
		}
		AppendEntries(element, entries);
	}

	public static void AddLimited(this List<NodeBase> list, NodeBase element)
	{
		int matches = 0;
		// Scans back only to the nearest null marker; on the third equal node found, that one is
		// removed, so at most three equal nodes follow the marker. Example: [null, A, A, A] plus A
		// removes index 1 and ends as [null, A, A, A].
		for (int i = list.Count - 1; i >= 0; i--)
		{
			NodeBase existing = list[i];
			if (existing == null)
			{
				break;
			}
			// Equal means the same c0Fgu and DisplayName values and entry maps with the same
			// members.
			if (StringUtil.Z(existing.c0Fgu(), element.c0Fgu()) && StringUtil.Z(existing.DisplayName(), element.DisplayName()) && TreeExtensions2.HasSameMembers((INamedNodeMap)existing.GetEntries(), (INamedNodeMap)element.GetEntries()))
			{
				if (++matches == 3)
				{
					list.RemoveAt(i);
					break;
				}
			}
		}
		list.Add(element);
	}

	public static void PopUntilNull(this List<NodeBase> list)
	{
		// The null marker itself is removed too; a list without any marker is emptied completely.
		while (list.Count != 0)
		{
			int index = list.Count - 1;
			NodeBase element = list[index];
			list.RemoveAt(index);
			if (element == null)
			{
				break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void AddNullMarker(this List<NodeBase> list)
	{
		list.Add(null);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void ApplyStyle(this NodeBase parent, SourceScanner scanner)
	{
		ContainerNode3 node;
		// An unflagged scanner yields an aR node over the remaining text; a flagged one goes
		// through SelectorNode.Parse.
		if (!scanner.IsFlagged())
		{
			node = new aR(parent.mvw(), scanner.GetRemainingText());
		}
		else
		{
			node = SelectorNode.Parse(parent.mvw(), scanner.GetRemainingText());
		}
		parent.u(node);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void ApplyStyle(this DocumentContext document, SourceScanner scanner)
	{
		ContainerNode3 node;
		if (!scanner.IsFlagged())
		{
			node = new aR(document, scanner.GetRemainingText());
		}
		else
		{
			node = SelectorNode.Parse(document, scanner.GetRemainingText());
		}
		((ContainerNode3)document).u(node);
	}

	public static CompatibilityMode GetMode(this nP settings)
	{
		// U is checked first, so with both flags set the mode is On.
		if (settings.U())
		{
			return CompatibilityMode.On;
		}
		if (settings.y())
		{
			return CompatibilityMode.Limited;
		}
		return CompatibilityMode.Off;
	}
}
