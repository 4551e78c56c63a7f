/*
 * Maps FontWeight2 keys to XML elements and applies those elements to graphic contexts. The
 * elements are loaded once, on first use, from a gzip-compressed resource. Both apply methods fall
 * back to key 0 when a key is missing, and return false only when neither key is present.
 * HasElement tests the exact key alone, so it can return false for a key that the apply methods
 * still handle through the fallback.
 */
using PrivovanSoft.Common;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

internal static class ElementDefinitionCache
{
	/// <summary>
	/// A thread-safe Lazy runs LoadDefinitions once, even when the first accesses happen at the
	/// same time. If loading throws, the exception is cached and rethrown on later accesses.
	/// </summary>
	private static Lazy<ConcurrentDictionary<FontWeight2, XElement>> definitions = new Lazy<ConcurrentDictionary<FontWeight2, XElement>>(LoadDefinitions, isThreadSafe: true);

	public static bool ApplyElement(FontWeight2 kind, GraphicContext context)
	{
		if (!definitions.Value.TryGetValue(kind, out var value))
		{
			if (!definitions.Value.TryGetValue((FontWeight2)0, out value))
			{
				return false;
			}
		}
		AY applier = new AY(context);
		XElement xElement = value.Elements().FirstOrDefault((XElement X) => X.Name.LocalName == StringDecoder.Z(-1320857575));
		if (xElement != null)
		{
			// The element's first child with the decoded name goes to AY.Z with false before
			// applier.C processes the whole element. The context must be castable to kk, or this
			// line throws.
			AY.Z(xElement, (kk)context, false);
		}
		applier.C(value);
		return true;
	}

	public static bool ApplyElementValue(FontWeight2 kind, kk target)
	{
		if (!definitions.Value.TryGetValue(kind, out var value))
		{
			if (!definitions.Value.TryGetValue((FontWeight2)0, out value))
			{
				return false;
			}
		}
		XElement xElement = value.Elements().FirstOrDefault((XElement X) => X.Name.LocalName == StringDecoder.Z(-1320857575));
		if (xElement != null)
		{
			AY.Z(xElement, target, true);
		}
		return true;
	}

	public static bool HasElement(FontWeight2 kind)
	{
		return definitions.Value.ContainsKey(kind);
	}

	private static ConcurrentDictionary<FontWeight2, XElement> LoadDefinitions()
	{
		ConcurrentDictionary<FontWeight2, XElement> concurrentDictionary = new ConcurrentDictionary<FontWeight2, XElement>();
		using Stream stream = ResourceUtils.Z(StringDecoder.Z(-1320907718));
		using MemoryStream memoryStream = new MemoryStream();
		// The resource is fully decompressed into memory and rewound before XmlReader reads it.
		using (GZipStream gZipStream = new GZipStream(stream, CompressionMode.Decompress))
		{
			gZipStream.CopyTo(memoryStream);
		}
		memoryStream.Seek(0L, SeekOrigin.Begin);
		using (XmlReader reader = XmlReader.Create(memoryStream))
		{
			foreach (XElement item in from x in XDocument.Load(reader).Root.Elements()
				where TY.Z(x.Name.LocalName).HasValue
				select x)
			{
				// Only root children whose name TY.Z turns into a key are kept. A later element
				// with the same key overwrites an earlier one.
				concurrentDictionary[TY.Z(item.Name.LocalName).Value] = item;
			}
		}
		// Key 201 borrows key 0's element and key 12 borrows key 224's, in each case only when the
		// borrowing key is absent and the source key exists.
		if (!concurrentDictionary.ContainsKey((FontWeight2)201) && concurrentDictionary.ContainsKey((FontWeight2)0))
		{
			concurrentDictionary[(FontWeight2)201] = concurrentDictionary[(FontWeight2)0];
		}
		if (!concurrentDictionary.ContainsKey((FontWeight2)12) && concurrentDictionary.ContainsKey((FontWeight2)224))
		{
			concurrentDictionary[(FontWeight2)12] = concurrentDictionary[(FontWeight2)224];
		}
		return concurrentDictionary;
	}
}
