/*
 * Groups BinaryBlob items by an integer bucket id in a Hashtable of ArrayLists, keeping insertion
 * order and allowing duplicates. Items are added under the id returned by their record's Bytes().
 * They are listed or merged by numeric id, or by a name that PacketRegistry turns into an id.
 */
using System.Collections;

internal sealed class ReferenceIndex
{
	private Hashtable buckets = new Hashtable();

	internal ReferenceIndex()
	{
	}

	internal ReferenceIndex(ReferenceIndex other)
	{
		// Hashtable.Clone is shallow, so both indexes share the same ArrayList for each bucket,
		// and adding to an existing bucket in either one shows in both.
		buckets = (Hashtable)other.buckets.Clone();
	}

	public void AddItem(BinaryBlob item)
	{
		// The item must also be a BiffRecord, or the cast throws.
		AddItemToBucket(item, ((BiffRecord)item).Bytes());
	}

	public void AddItemToBucket(BinaryBlob item, int bucket)
	{
		ArrayList arrayList = (ArrayList)buckets[bucket];
		if (arrayList != null)
		{
			arrayList.Add(item);
			return;
		}
		arrayList = new ArrayList();
		arrayList.Add(item);
		buckets[bucket] = arrayList;
	}

	public void ResolveByName(RecordList list, string name)
	{
		int num = PacketRegistry.FindByName(name).Id;
		ResolveByBucket(list, num);
	}

	public void ResolveByBucket(RecordList list, int bucket)
	{
		ArrayList arrayList = (ArrayList)buckets[bucket];
		if (arrayList == null)
		{
			// An unknown bucket adds nothing to the list.
			return;
		}
		foreach (BinaryBlob item in arrayList)
		{
			list.Add(item);
		}
	}

	public void MergeByName(ReferenceIndex other, string name)
	{
		int num = PacketRegistry.FindByName(name).Id;
		MergeByBucket(other, num);
	}

	public void MergeByBucket(ReferenceIndex other, int bucket)
	{
		ArrayList arrayList = (ArrayList)other.buckets[bucket];
		if (arrayList == null)
		{
			return;
		}
		foreach (BinaryBlob item in arrayList)
		{
			// Items are appended after any already in this bucket, keeping the other index's
			// order.
			AddItemToBucket(item, bucket);
		}
	}
}
