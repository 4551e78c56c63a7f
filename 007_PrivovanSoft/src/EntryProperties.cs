/*
 * Gives typed access to an entry dictionary backed by a stream. The name sits in the dictionary
 * itself, while data, creation and modification times and priority sit in a nested parameters
 * dictionary under Symbol.ty. Getters resolve values afresh on each call and return null when the
 * parameters dictionary or the entry is absent or of another kind. Setters treat null as removal
 * and create the parameters dictionary on first write. Wrap reuses one wrapper per dictionary, and
 * CreateNew builds a wrapper over a new empty stream object.
 */
using System;
using System.IO;

internal sealed class EntryProperties : DeferredBase
{
	private readonly HashDictionary dictionary;

	private EntryProperties(HashDictionary dictionary)
	{
		this.dictionary = dictionary;
	}

	internal override TreeNodeBase GetOrCreateResult()
	{
		return dictionary;
	}

	private HashDictionary GetParameters()
	{
		// Resolution accepts only a dictionary value. A Symbol.ty entry of any other kind
		// therefore reads as null, and a later setter replaces it with a new dictionary.
		return (HashDictionary)DictionaryChain.GetResolvedValue(dictionary, Symbol.ty, true, new ValueKind[] { ValueKind.Dictionary });
	}

	public byte[] Data()
	{
		HashDictionary parameters = GetParameters();
		VisitableNode value = parameters == null ? null : DictionaryChain.GetResolvedValue(parameters, Symbol.O9, true, new ValueKind[] { ValueKind.String });
		StringValue text = value as StringValue;
		if (text == null)
		{
			return null;
		}
		// A copy is returned, so changing the array does not alter the stored string.
		return (byte[])text.jlh().Clone();
	}

	public void Data(byte[] value)
	{
		if (value == null)
		{
			// Removal happens only when the parameters dictionary exists; the dictionary is never
			// created just to clear a key.
			GetParameters()?.Remove(Symbol.O9);
			return;
		}
		// The parameters dictionary is looked up again after it is created, so the new entry goes
		// into the dictionary now stored under Symbol.ty.
		if (GetParameters() == null)
		{
			dictionary[Symbol.ty] = HashDictionary.CreateDefault();
		}
		GetParameters()[Symbol.O9] = StringValue.Z(value, (StringFormat)0);
	}

	public int Size()
	{
		// This is the stream length reported by the object behind dictionary.GetEmpty(), not the
		// length of the Data parameter.
		return dictionary.GetEmpty().GetStreamLength();
	}

	public DateTimeOffset? Created()
	{
		HashDictionary parameters = GetParameters();
		VisitableNode value = parameters == null ? null : DictionaryChain.GetResolvedValue(parameters, Symbol.Cg, true, new ValueKind[] { ValueKind.String });
		StringValue text = value as StringValue;
		if (text == null)
		{
			return null;
		}
		return text.jli();
	}

	public void Created(DateTimeOffset? value)
	{
		if (!value.HasValue)
		{
			GetParameters()?.Remove(Symbol.Cg);
			return;
		}
		if (GetParameters() == null)
		{
			dictionary[Symbol.ty] = HashDictionary.CreateDefault();
		}
		GetParameters()[Symbol.Cg] = StringValue.Z(value.Value);
	}

	public string Name()
	{
		// Unlike the other properties, the name is read from and written to the outer dictionary,
		// not the parameters dictionary.
		Symbol name = DictionaryChain.GetResolvedValue(dictionary, Symbol.bw, true, new ValueKind[] { ValueKind.Name }) as Symbol;
		if (name == null)
		{
			return null;
		}
		return name.GetEmpty();
	}

	public void Name(string value)
	{
		if (value == null)
		{
			dictionary.Remove(Symbol.bw);
			return;
		}
		dictionary[Symbol.bw] = Symbol.FromText(value);
	}

	public DateTimeOffset? Modified()
	{
		HashDictionary parameters = GetParameters();
		VisitableNode value = parameters == null ? null : DictionaryChain.GetResolvedValue(parameters, Symbol.q2, true, new ValueKind[] { ValueKind.String });
		StringValue text = value as StringValue;
		if (text == null)
		{
			return null;
		}
		return text.jli();
	}

	public void Modified(DateTimeOffset? value)
	{
		if (!value.HasValue)
		{
			GetParameters()?.Remove(Symbol.q2);
			return;
		}
		if (GetParameters() == null)
		{
			dictionary[Symbol.ty] = HashDictionary.CreateDefault();
		}
		GetParameters()[Symbol.q2] = StringValue.Z(value.Value);
	}

	public int? Priority()
	{
		HashDictionary parameters = GetParameters();
		VisitableNode value = parameters == null ? null : DictionaryChain.GetResolvedValue(parameters, Symbol.yC, true, new ValueKind[] { ValueKind.Number });
		IntegerValue number = value as IntegerValue;
		if (number == null)
		{
			return null;
		}
		return new int?(number.GetEmpty());
	}

	public void Priority(int? value)
	{
		if (!value.HasValue)
		{
			GetParameters()?.Remove(Symbol.yC);
			return;
		}
		if (GetParameters() == null)
		{
			dictionary[Symbol.ty] = HashDictionary.CreateDefault();
		}
		GetParameters()[Symbol.yC] = IntegerValue.Create(value.Value);
	}

	public Stream OpenRead()
	{
		return dictionary.GetEmpty().OpenStream((StreamMode)0, (StreamAccess)0);
	}

	public Stream OpenWrite(bool compress)
	{
		// The stream is opened before the filter list is cleared. When compress is true, exactly
		// one filter, (FilterType)5, is added; otherwise the content is written with no filters.
		Stream stream = dictionary.GetEmpty().OpenStream((StreamMode)1, (StreamAccess)0);
		dictionary.GetEmpty().GetFilters().Clear();
		if (compress)
		{
			dictionary.GetEmpty().GetFilters().Z((FilterType)5);
		}
		return stream;
	}

	internal static EntryProperties Wrap(HashDictionary dictionary)
	{
		// Repeated calls for the same dictionary return the wrapper held by GetOrCreate instead of
		// building a new one.
		return ElementExtensions2.GetOrCreate<EntryProperties>(dictionary, () => new EntryProperties(dictionary));
	}

	internal static EntryProperties CreateNew()
	{
		PdfStreamObject stream = PdfStreamObject.CreateEmpty();
		stream.GetFrameOrDefault();
		HashDictionary parameters = stream.GetDictionary();
		// The new stream's dictionary gets Symbol.IU set to Symbol.TB before it is wrapped.
		parameters[Symbol.IU] = Symbol.TB;
		return new EntryProperties(parameters);
	}
}
