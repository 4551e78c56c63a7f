/*
 * Wraps the dictionary stored under Symbol.dB in a document's root dictionary and exposes three
 * typed lists built over it: BytePayload items, Certificate properties and RevocationOcsp
 * relations. GetMetadata finds that dictionary; the read path (GetOrCreateResult) returns null
 * when it is absent, while GetNativeHandle creates and stores an empty one. Merge and ImportFrom
 * fill the three lists from a ReadOnlyCollections, skipping certificates equal to one already
 * present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed partial class BlobCollections : DeferredBase
{
	private readonly Document4 store;

	internal BlobCollections(Document4 document)
	{
		store = document;
		// Each list is given this object as its owner when the collection is constructed.
		hzo = new ByteBlobList(this);
		hzp = new StreamBlobList(this);
		hzq = new RawBlobList(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override TreeNodeBase GetOrCreateResult()
	{
		return GetMetadata(false);
	}

	internal override TreeNodeBase GetNativeHandle()
	{
		return GetMetadata(true);
	}

	public ListBase<BytePayload> Items()
	{
		return hzo;
	}

	public ListBase<Certificate> Properties()
	{
		return hzp;
	}

	public ListBase<RevocationOcsp> Relations()
	{
		return hzq;
	}

	private HashDictionary GetMetadata(bool create)
	{
		HashDictionary dictionary = DictionaryChain.GetResolvedValue(store.GetRootDictionary(), Symbol.dB, true, new ValueKind[1] { ValueKind.Dictionary }) as HashDictionary;
		if (dictionary == null)
		{
			if (!create)
			{
				return null;
			}
			dictionary = HashDictionary.CreateDefault();
			store.GetRootDictionary()[Symbol.dB] = dictionary;
		}
		return dictionary;
	}

	public void ImportFrom(ScriptArray array)
	{
		if (array == null)
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351782146));
		}
		Merge(array.oik().jse());
	}

	public void Merge(ReadOnlyCollections collections)
	{
		if (collections == null)
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351782155));
		}
		// Where is lazy, so each IsNotDuplicate check runs just before that certificate is added
		// and sees the certificates already added by this same call.
		System.Collections.Generic.IEnumerable<Certificate> enumerable = System.Linq.Enumerable.Where<Certificate>(collections.GetPrimaryItems(), IsNotDuplicate);
		foreach (Certificate item in enumerable)
		{
			Properties().Add(item);
		}
		// Payloads and OCSP entries are appended without any duplicate check.
		System.Collections.Generic.IEnumerable<BytePayload> enumerable2 = collections.GetSecondaryItems();
		foreach (BytePayload item2 in enumerable2)
		{
			Items().Add(item2);
		}
		System.Collections.Generic.IEnumerable<RevocationOcsp> enumerable3 = collections.GetTertiaryItems();
		foreach (RevocationOcsp item3 in enumerable3)
		{
			Relations().Add(item3);
		}
	}

	public void RemoveStandardKeys()
	{
		// This uses the non-creating path, so calling it on a document without the dictionary
		// changes nothing.
		HashDictionary dictionary = ((DeferredBase)this).GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			dictionary.Remove(Symbol.M9);
			dictionary.Remove(Symbol.xL);
			dictionary.Remove(Symbol.ug);
		}
	}

	public override string ToString()
	{
		return EmbeddedStrings.GetString(-1351782168) + Properties().Count + EmbeddedStrings.GetString(-1351781611) + Items().Count + EmbeddedStrings.GetString(-1351781628) + Relations().Count;
	}

	private bool IsNotDuplicate(Certificate certificate)
	{
		// This is a linear scan with Equals for every incoming certificate, so merging n
		// certificates into m existing ones takes about n·m comparisons.
		return !System.Linq.Enumerable.Any<Certificate>(Properties(), item => item.Equals(certificate));
	}
}
