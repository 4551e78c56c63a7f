/*
 * Exposes a document's property map, stored under Symbol.g in the root dictionary, and the
 * document's element collection. It exports that collection to a stream or a file and edits
 * entries in the map. LookupPropertyMap finds the map and, only when asked, creates it.
 * GetOrCreateResult and the readers built on it never create the map, while GetNativeHandle and
 * SetLevelCount do. SaveToFile picks the format from the file extension and passes a new file
 * stream to WriteTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class FileExporter : DeferredBase
{
	private readonly Document4 document;

	internal FileExporter(Document4 document)
	{
		this.document = document;
		// The collection stored in the base field u is the payload that GetPayload returns and
		// WriteTo exports.
		this.u = new ElementCollection3(document);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override TreeNodeBase GetOrCreateResult()
	{
		return LookupPropertyMap(false);
	}

	internal override TreeNodeBase GetNativeHandle()
	{
		return LookupPropertyMap(true);
	}

	public ElementCollection3 GetPayload()
	{
		return this.u;
	}

	public bool IsEnabled()
	{
		// When no map is found this returns false. Otherwise it returns the boolean stored under
		// h2, or the supplied default when that key is missing.
		HashDictionary map = ElementExtensions2.AsYhElement(this);
		if (map != null)
		{
			return DictionaryChain.GetValueOrDefault<BooleanValue>(map, Symbol.h2, BooleanValue.Z()).mvf();
		}
		return false;
	}

	public void WriteTo(Stream stream, hN format)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756660));
		}
		// An unknown format throws before anything is written to the stream.
		switch (format)
		{
		case hN.Standard:
			MetadataWriter.WriteStructuredStream(stream, GetPayload());
			break;
		case hN.Xml:
			MetadataWriter.WriteXmlMetadata(stream, GetPayload());
			break;
		case hN.Text:
			MetadataWriter.WriteTextMetadata(stream, GetPayload());
			break;
		default:
			throw new ArgumentException(EmbeddedStrings.GetString(-1351756669));
		}
	}

	public void SaveToFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756559));
		}
		// Path.GetExtension keeps the leading dot, and ToLower makes the match case-insensitive.
		string extension = Path.GetExtension(path).ToLower();
		if (extension == EmbeddedStrings.GetString(-1352074584))
		{
			// FileMode.Create overwrites any existing file. The finally block closes the stream
			// even when writing throws, which can leave a partly written file.
			FileStream stream = new FileStream(path, FileMode.Create);
			try
			{
				WriteTo(stream, hN.Standard);
			}
			finally
			{
				((IDisposable)stream).Dispose();
			}
		}
		else if (extension == EmbeddedStrings.GetString(-1351756572))
		{
			FileStream stream = new FileStream(path, FileMode.Create);
			try
			{
				WriteTo(stream, hN.Xml);
			}
			finally
			{
				((IDisposable)stream).Dispose();
			}
		}
		else if (extension == EmbeddedStrings.GetString(-1351756008))
		{
			FileStream stream = new FileStream(path, FileMode.Create);
			try
			{
				WriteTo(stream, hN.Text);
			}
			finally
			{
				((IDisposable)stream).Dispose();
			}
		}
		else
		{
			// An unrecognised extension throws without creating or touching a file.
			throw new ArgumentException(EmbeddedStrings.GetString(-1351756020));
		}
	}

	internal HashDictionary LookupPropertyMap(bool create)
	{
		// Only a dictionary value counts, so a value of another kind under g reads as missing and
		// is replaced when create is true.
		HashDictionary map = DictionaryChain.GetResolvedValue(document.GetRootDictionary(), Symbol.g, true, new ValueKind[1] { ValueKind.Dictionary }) as HashDictionary;
		if (map == null)
		{
			if (!create)
			{
				return null;
			}
			document.GetRootDictionary()[Symbol.g] = map = HashDictionary.CreateDefault();
			map[Symbol.OT] = NodeList2.GetEmpty();
		}
		else if (!map.ContainsKey(Symbol.OT))
		{
			map[Symbol.OT] = NodeList2.GetEmpty();
		}
		return map;
	}

	internal StringValue GetName()
	{
		if (!(((DeferredBase)this).GetOrCreateResult() is HashDictionary dict))
		{
			return null;
		}
		return DictionaryChain.GetResolvedValue(dict, Symbol.mg, true, new ValueKind[1] { ValueKind.String }) as StringValue;
	}

	/// <summary>
	/// Returns a Registry over the pB dictionary of the property map, and creates that dictionary
	/// when create is true. If there is no property map at all, the pB dictionary is instead placed
	/// in the map that the document's annotations return.
	/// </summary>
	internal Registry GetAttributeSet(bool create)
	{
		if (((DeferredBase)this).GetOrCreateResult() is HashDictionary map)
		{
			if (DictionaryChain.GetResolvedValue(map, Symbol.pB, true, new ValueKind[1] { ValueKind.Dictionary }) is HashDictionary dict)
			{
				return Registry.Create(dict);
			}
			if (create)
			{
				dict = HashDictionary.CreateDefault();
				map[Symbol.pB] = dict;
				return Registry.Create(dict);
			}
		}
		else if (create)
		{
			map = document.GetAnnotations().Z(true);
			HashDictionary attributes = HashDictionary.CreateDefault();
			map[Symbol.pB] = attributes;
			return Registry.Create(attributes);
		}
		return null;
	}

	/// <summary>
	/// A positive level only ever raises the stored lS value. With level zero or below, lS is
	/// recomputed from the signature fields in the payload.
	/// </summary>
	internal void SetLevelCount(int level)
	{
		if (level > 0)
		{
			HashDictionary map = LookupPropertyMap(true);
			// A missing or non-integer stored value is replaced. If the stored value is 2, a level
			// of 1 leaves it at 2, while a level of 3 writes 3.
			if (!(DictionaryChain.GetResolvedValue(map, Symbol.lS, true, new ValueKind[1] { ValueKind.Number }) is IntegerValue current) || current.GetEmpty() < level)
			{
				map[Symbol.lS] = IntegerValue.Create(level);
			}
			return;
		}
		HashDictionary existing = LookupPropertyMap(false);
		if (existing != null)
		{
			// Each field with null contents ORs in 1, and each field with contents ORs in 3. One
			// field of each kind gives 1 | 3 = 3. With no signature fields the result is 0 and lS
			// is removed.
			int flags = Enumerable.Aggregate<SignatureField, int>(Enumerable.OfType<SignatureField>((IEnumerable)GetPayload()), 0, (int accumulated, SignatureField field) => field.GetContents() == null ? (accumulated | 1) : (accumulated | 3));
			if (flags > 0)
			{
				existing[Symbol.lS] = IntegerValue.Create(flags);
				return;
			}
			existing.Remove(Symbol.lS);
		}
	}
}
