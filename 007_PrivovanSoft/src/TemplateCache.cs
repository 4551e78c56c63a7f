/*
 * Keeps a map from HandlerFlags to XML template elements and applies a template to a target; the
 * map is loaded once, on first use, from a compressed embedded resource. Lookups for applying fall
 * back to the entry for key 0. HasTemplate does not fall back, so it can report false for a key
 * that TryApplyTemplate still serves.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PrivovanSoft.Common;

internal static class TemplateCache
{
	/// <summary>
	/// With thread safety requested, the load runs once even when several threads reach it first,
	/// and a load that throws is rethrown on every later access.
	/// </summary>
	private static Lazy<ConcurrentDictionary<HandlerFlags, XElement>> templates = new Lazy<ConcurrentDictionary<HandlerFlags, XElement>>(new Func<ConcurrentDictionary<HandlerFlags, XElement>>(TemplateCache.LoadTemplates), true);

	public static bool TryApplyTemplate(HandlerFlags key, ShapeCollection2 target)
	{
		XElement xElement;
		if (!TemplateCache.templates.Value.TryGetValue(key, out xElement) && !TemplateCache.templates.Value.TryGetValue((HandlerFlags)0, out xElement))
		{
			return false;
		}
		FormulaReader reader = new FormulaReader(target);
		XElement xElement2 = xElement.Elements().FirstOrDefault((XElement element) => 
		{
			return element.Name.LocalName == EmbeddedStrings.GetString(-1351920695);
		});
		if (xElement2 != null)
		{
			// Variable overrides from the matching child are loaded before the whole element is
			// read into the target.
			FormulaReader.LoadVariableOverrides(xElement2, target, false);
		}
		reader.ReadDocument(xElement);
		return true;
	}

	public static bool TryApplyTemplateTo(HandlerFlags key, ContextBase target)
	{
		XElement xElement;
		if (!TemplateCache.templates.Value.TryGetValue(key, out xElement) && !TemplateCache.templates.Value.TryGetValue((HandlerFlags)0, out xElement))
		{
			return false;
		}
		XElement xElement2 = xElement.Elements().FirstOrDefault((XElement element) => 
		{
			return element.Name.LocalName == EmbeddedStrings.GetString(-1351920695);
		});
		if (xElement2 != null)
		{
			FormulaReader.LoadVariableOverrides(xElement2, target, true);
		}
		// Returns true even when the template has no override child; in that case nothing is
		// applied.
		return true;
	}

	public static bool HasTemplate(HandlerFlags key)
	{
		return TemplateCache.templates.Value.ContainsKey(key);
	}

	private static ConcurrentDictionary<HandlerFlags, XElement> LoadTemplates()
	{
		ConcurrentDictionary<HandlerFlags, XElement> concurrentDictionary = new ConcurrentDictionary<HandlerFlags, XElement>();
		using (Stream stream = ResourceUtils.GetEmbeddedStream(EmbeddedStrings.GetString(-1351971384)))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (GZipStream gZipStream = new GZipStream(stream, CompressionMode.Decompress))
				{
					// The archive is fully decompressed and the buffer rewound before the XML
					// reader starts at its beginning.
					gZipStream.CopyTo(memoryStream);
				}
				memoryStream.Seek(0L, SeekOrigin.Begin);
				using (XmlReader xmlReader = XmlReader.Create(memoryStream))
				{
					foreach (XElement current in XDocument.Load(xmlReader).Root.Elements())
					{
						HandlerFlags? key = EnumValueLookup.FindValue(current.Name.LocalName);
						// Elements whose names match no flag are skipped; when a name repeats, the
						// later element wins.
						if (key != null)
						{
							concurrentDictionary[key.Value] = current;
						}
					}
				}
				// Flags 201 and 12 borrow the templates of 0 and 224 when the resource has none of
				// their own.
				if (!concurrentDictionary.ContainsKey((HandlerFlags)201) && concurrentDictionary.ContainsKey((HandlerFlags)0))
				{
					concurrentDictionary[(HandlerFlags)201] = concurrentDictionary[(HandlerFlags)0];
				}
				if (!concurrentDictionary.ContainsKey((HandlerFlags)12) && concurrentDictionary.ContainsKey((HandlerFlags)224))
				{
					concurrentDictionary[(HandlerFlags)12] = concurrentDictionary[(HandlerFlags)224];
				}
			}
		}
		return concurrentDictionary;
	}
}
