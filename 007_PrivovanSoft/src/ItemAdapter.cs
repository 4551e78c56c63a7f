/*
 * Exposes string and date properties kept in a dictionary stored under Symbol.Kx on the document's
 * element. Each getter resolves that dictionary, then a string entry under the property's own
 * symbol, converting it to DateTimeOffset for the dates; a missing dictionary or entry gives null.
 * Each setter removes the entry when given null (or an empty string), and otherwise makes sure the
 * dictionary exists through GetNativeHandle before writing the new entry. ClearContent drops the
 * whole dictionary, and with it every property.
 */
using System;

internal sealed class ItemAdapter : DeferredBase
{
	private readonly Document4 document;

	internal ItemAdapter(Document4 document)
	{
		this.document = document;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override TreeNodeBase GetOrCreateResult()
	{
		return (HashDictionary)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(document), Symbol.Kx, true, new ValueKind[1] { ValueKind.Dictionary });
	}

	/// <summary>
	/// Creates a default dictionary, stores it under Kx marked read-only through
	/// WithReadOnly(true), and returns the dictionary.
	/// </summary>
	internal override TreeNodeBase GetNativeHandle()
	{
		HashDictionary dictionary = HashDictionary.CreateDefault();
		ElementExtensions2.AsYhElement(document)[Symbol.Kx] = dictionary.WithReadOnly(true);
		return dictionary;
	}

	public string ResolveValue()
	{
		// The as-cast keeps a null result from GetOrCreateResult on the null path instead of
		// throwing.
		HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			StringValue value = DictionaryChain.GetResolvedValue(dictionary, Symbol.BA, true, new ValueKind[1] { ValueKind.String }) as StringValue;
			if (value != null)
			{
				return value.ToString();
			}
		}
		return null;
	}

	public void Name(string value)
	{
		// An empty string is treated like null and clears the entry, so an empty name is never
		// stored.
		if (string.IsNullOrEmpty(value))
		{
			HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
			if (dictionary != null)
			{
				dictionary.Remove(Symbol.BA);
			}
		}
		else
		{
			// Creating the dictionary first means that, for example, Name("Report") on a document
			// with no Kx entry stores a new dictionary under Kx and then writes "Report" under BA;
			// Name("") in the same state changes nothing.
			if (GetOrCreateResult() == null)
			{
				GetNativeHandle();
			}
			// The value is written through the element view of this adapter, not of the document.
			ElementExtensions2.AsYhElement(this)[Symbol.BA] = StringValue.FromString(value);
		}
	}

	/// <summary>
	/// Read back from a stored string by ToDateTimeOffset; a missing entry gives null rather than a
	/// default date.
	/// </summary>
	public DateTimeOffset? CreatedAt()
	{
		HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			StringValue value = DictionaryChain.GetResolvedValue(dictionary, Symbol.Cg, true, new ValueKind[1] { ValueKind.String }) as StringValue;
			if (value != null)
			{
				return value.ToDateTimeOffset();
			}
		}
		return null;
	}

	/// <summary>
	/// Dates are stored as strings made by StringValue.FromDate, the form the getter reads back; a
	/// null value removes the entry.
	/// </summary>
	public void CreatedAt(DateTimeOffset? value)
	{
		if (!value.HasValue)
		{
			HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
			if (dictionary != null)
			{
				dictionary.Remove(Symbol.Cg);
			}
		}
		else
		{
			if (GetOrCreateResult() == null)
			{
				GetNativeHandle();
			}
			ElementExtensions2.AsYhElement(this)[Symbol.Cg] = StringValue.FromDate(value.Value);
		}
	}

	/// <summary>
	/// Same pattern as Name, keyed by Symbol.yg.
	/// </summary>
	public string Summary()
	{
		HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			StringValue value = DictionaryChain.GetResolvedValue(dictionary, Symbol.yg, true, new ValueKind[1] { ValueKind.String }) as StringValue;
			if (value != null)
			{
				return value.ToString();
			}
		}
		return null;
	}

	public void Summary(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
			if (dictionary != null)
			{
				dictionary.Remove(Symbol.yg);
			}
		}
		else
		{
			if (GetOrCreateResult() == null)
			{
				GetNativeHandle();
			}
			ElementExtensions2.AsYhElement(this)[Symbol.yg] = StringValue.FromString(value);
		}
	}

	/// <summary>
	/// Same pattern, keyed by Symbol.Sx.
	/// </summary>
	public string Title()
	{
		HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			StringValue value = DictionaryChain.GetResolvedValue(dictionary, Symbol.Sx, true, new ValueKind[1] { ValueKind.String }) as StringValue;
			if (value != null)
			{
				return value.ToString();
			}
		}
		return null;
	}

	public void Title(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
			if (dictionary != null)
			{
				dictionary.Remove(Symbol.Sx);
			}
		}
		else
		{
			if (GetOrCreateResult() == null)
			{
				GetNativeHandle();
			}
			ElementExtensions2.AsYhElement(this)[Symbol.Sx] = StringValue.FromString(value);
		}
	}

	/// <summary>
	/// Same pattern as CreatedAt, keyed by Symbol.q2.
	/// </summary>
	public DateTimeOffset? ModifiedAt()
	{
		HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			StringValue value = DictionaryChain.GetResolvedValue(dictionary, Symbol.q2, true, new ValueKind[1] { ValueKind.String }) as StringValue;
			if (value != null)
			{
				return value.ToDateTimeOffset();
			}
		}
		return null;
	}

	public void ModifiedAt(DateTimeOffset? value)
	{
		if (!value.HasValue)
		{
			HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
			if (dictionary != null)
			{
				dictionary.Remove(Symbol.q2);
			}
		}
		else
		{
			if (GetOrCreateResult() == null)
			{
				GetNativeHandle();
			}
			ElementExtensions2.AsYhElement(this)[Symbol.q2] = StringValue.FromDate(value.Value);
		}
	}

	/// <summary>
	/// Same pattern, keyed by Symbol.yR.
	/// </summary>
	public string Location()
	{
		HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			StringValue value = DictionaryChain.GetResolvedValue(dictionary, Symbol.yR, true, new ValueKind[1] { ValueKind.String }) as StringValue;
			if (value != null)
			{
				return value.ToString();
			}
		}
		return null;
	}

	public void Location(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
			if (dictionary != null)
			{
				dictionary.Remove(Symbol.yR);
			}
		}
		else
		{
			if (GetOrCreateResult() == null)
			{
				GetNativeHandle();
			}
			ElementExtensions2.AsYhElement(this)[Symbol.yR] = StringValue.FromString(value);
		}
	}

	/// <summary>
	/// Same pattern, keyed by Symbol.yw.
	/// </summary>
	public string Category()
	{
		HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			StringValue value = DictionaryChain.GetResolvedValue(dictionary, Symbol.yw, true, new ValueKind[1] { ValueKind.String }) as StringValue;
			if (value != null)
			{
				return value.ToString();
			}
		}
		return null;
	}

	public void Category(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
			if (dictionary != null)
			{
				dictionary.Remove(Symbol.yw);
			}
		}
		else
		{
			if (GetOrCreateResult() == null)
			{
				GetNativeHandle();
			}
			ElementExtensions2.AsYhElement(this)[Symbol.yw] = StringValue.FromString(value);
		}
	}

	/// <summary>
	/// Same pattern, keyed by Symbol.jw.
	/// </summary>
	public string Comment()
	{
		HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
		if (dictionary != null)
		{
			StringValue value = DictionaryChain.GetResolvedValue(dictionary, Symbol.jw, true, new ValueKind[1] { ValueKind.String }) as StringValue;
			if (value != null)
			{
				return value.ToString();
			}
		}
		return null;
	}

	public void Comment(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			HashDictionary dictionary = GetOrCreateResult() as HashDictionary;
			if (dictionary != null)
			{
				dictionary.Remove(Symbol.jw);
			}
		}
		else
		{
			if (GetOrCreateResult() == null)
			{
				GetNativeHandle();
			}
			ElementExtensions2.AsYhElement(this)[Symbol.jw] = StringValue.FromString(value);
		}
	}

	/// <summary>
	/// Removes the Kx entry from the document's element, so every property goes at once.
	/// </summary>
	public void ClearContent()
	{
		ElementExtensions2.AsYhElement(document).Remove(Symbol.Kx);
	}
}
