/*
 * Presents the TokenArray stored under PropertyKey.ifa as a list of strings, and also keeps a flag
 * under hul and an alignment code under ips. The constructor links the map back to this list, and
 * the other members read or edit it through PropertyAccess.mfh(this).
 */
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 1591
#pragma warning disable 0419
internal sealed class StringList : ListBase<string>, IList, IList<string>
{
	private readonly ChainedHashMap map;

	private StringList(ChainedHashMap m)
	{
		this.map = m;
		this.map.SetSource(this);
	}
	internal override ParentedNode GetBacking()
	{
		return map;
	}
	private protected override int GetCount()
	{
		// A missing entry, or one that is not an array, gives null and so a count of zero.
		TokenArray items = PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.ifa, true, new[] { ValueKind.Array }) as TokenArray;
		if (items == null)
		{
			return 0;
		}
		return items.Count;
	}
	public void SetEnabled(bool value)
	{
		// Creates an empty item array if none exists, so setting the flag also makes the ifa entry
		// present.
		if (!PropertyAccess.mfh(this).ContainsKey(PropertyKey.ifa))
		{
			PropertyAccess.mfh(this)[PropertyKey.ifa] = TokenArray.CreateEmpty();
		}
		PropertyAccess.mfh(this)[PropertyKey.hul] = value ? PropertyKey.iek : PropertyKey.ijg;
	}
	public System.Nullable<Alignment> GetAlignment()
	{
		// Codes 1, 2 and 3 give Page, Column and Margin; any other code, or no numeric entry,
		// gives null.
		AlignmentCode code = PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.ips, true, new[] { ValueKind.Number }) as AlignmentCode;
		if (code != null)
		{
			switch (code.pmw())
			{
				case 1:
					return Alignment.Page;
				case 2:
					return Alignment.Column;
				case 3:
					return Alignment.Margin;
			}
		}
		return null;
	}
	public void SetAlignment(System.Nullable<Alignment> value)
	{
		if (!value.HasValue)
		{
			// Removing the entry makes GetAlignment report null again.
			PropertyAccess.mfh(this).Remove(PropertyKey.ips);
			return;
		}
		if ((value.Value != Alignment.Page) && (value.Value != Alignment.Column) && (value.Value != Alignment.Margin))
		{
			throw new System.NotSupportedException(Messages.qrh(-835460157));
		}
		switch (value.Value)
		{
			case Alignment.Page:
				PropertyAccess.mfh(this)[PropertyKey.ips] = AlignmentCode.pmw(1);
				break;
			case Alignment.Column:
				PropertyAccess.mfh(this)[PropertyKey.ips] = AlignmentCode.pmw(2);
				break;
			case Alignment.Margin:
				PropertyAccess.mfh(this)[PropertyKey.ips] = AlignmentCode.pmw(3);
				break;
		}
	}
	private protected override IEnumerable<string> GetEnumerator2()
	{
		TokenArray items = PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.ifa, true, new[] { ValueKind.Array }) as TokenArray;
		if (items == null)
			yield break;
		// The change counter ymt and the count are captured first; if either changes during
		// iteration, the next step throws.
		int lstChangesCount = ymt;
		int cnt = items.Count;
		for (int index = 0; index < cnt; index++)
		{
			if ((lstChangesCount != ymt) || (cnt != items.Count))
			{
				throw ExceptionFactory.aksj();
			}
			// Non-string items are skipped, so enumeration can yield fewer strings than GetCount
			// reports.
			StringValue a = TagHelpers.mht(items, index, true, new[] { ValueKind.String }) as StringValue;
			if (a != null)
			{
				yield return a.ToString();
			}
		}
	}
	private protected override void RemoveAt7(int index)
	{
		TokenArray items = PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.ifa, true, new[] { ValueKind.Array }) as TokenArray;
		if (items == null)
		{
			// With no item array, every index is out of range.
			throw new System.ArgumentOutOfRangeException(Messages.qrh(-835460468));
		}
		items.RemoveAt(index);
	}
	public void AddItem(ChartElement arguments)
	{
		if (arguments == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835460423));
		}
		// Appends the string from arguments.akev() at the end through the base Insert.
		this.Insert(this.Count, arguments.akev());
	}
}
#pragma warning restore 1591
#pragma warning restore 0419
