/// <summary>
/// Loads and writes custom properties as XML elements of two kinds, one carrying a key and value
/// and one carrying a name and default value. Apply reads a stream from the archive, overwrites
/// only properties already present, then fills each still-null property from the defaults keyed by
/// the property key's extension without its dot. WriteEntry emits the defaults kind, and
/// WriteEntryWithContext emits the key/value kind only when a value differs from its default.
/// </summary>
internal sealed class XmlSettingsSerializer : XmlSerializableNode
{
	public XmlSettingsSerializer()
		: base(EmbeddedStrings.GetString(-1351993697))
	{
	}

	public override void Apply(ArchiveWriter archive)
	{
		System.Xml.XmlTextReader xmlTextReader;
		System.Collections.Hashtable defaults = new System.Collections.Hashtable();
		xmlTextReader = new System.Xml.XmlTextReader(archive.OpenStream(Name()));
		// With no resolver, external references in the document are not fetched.
		xmlTextReader.XmlResolver = null;
		try
		{
			xmlTextReader.MoveToContent();
			while (xmlTextReader.Read())
			{
				if (xmlTextReader.NodeType != System.Xml.XmlNodeType.Element)
				{
					continue;
				}
				string key;
				string value;
				string elementName = xmlTextReader.Name;
				if (elementName == EmbeddedStrings.GetString(-1351993726))
				{
					key = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351993675));
					value = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351993692));
					// Keys absent from customProperties are ignored, so the file cannot add new
					// properties.
					if (archive.customProperties.Contains(key))
					{
						archive.customProperties[key] = value;
					}
				}
				else if (elementName == EmbeddedStrings.GetString(-1352131387))
				{
					string name = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351993646));
					value = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351993692));
					defaults[name] = value;
				}
			}
		}
		finally
		{
			xmlTextReader.Close();
		}
		// Iterates a clone because assigning into a Hashtable while enumerating it would throw.
		System.Collections.Hashtable snapshot = (System.Collections.Hashtable)archive.customProperties.Clone();
		foreach (System.Collections.DictionaryEntry item in snapshot)
		{
			// Values already set, including those read from the file, are never replaced by
			// defaults.
			if (item.Value != null)
			{
				continue;
			}
			string key = DataConvert.GetExtensionWithoutDot((string)item.Key);
			if (defaults.Contains(key))
			{
				archive.customProperties[item.Key] = (string)defaults[key];
				continue;
			}
			// A null property without a matching default stops loading with ConfigException.
			throw new ConfigException(EmbeddedStrings.GetString(-1351993662) + item.Key?.ToString() + EmbeddedStrings.GetString(-1351993616));
		}
	}

	public override System.Collections.Hashtable ToHashtable()
	{
		return new System.Collections.Hashtable
		{
			{
				EmbeddedStrings.GetString(-1351995126),
				EmbeddedStrings.GetString(-1351981978)
			},
			{
				EmbeddedStrings.GetString(-1352029248),
				EmbeddedStrings.GetString(-1352089584)
			}
		};
	}

	public override void WriteXml(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartElement(EmbeddedStrings.GetString(-1351995135));
		// The element is left open, so later writes nest inside it until an end element is
		// written.
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1352029224), EmbeddedStrings.GetString(-1351995083));
	}

	public override void WriteEntry(System.Xml.XmlTextWriter writer, System.Collections.DictionaryEntry entry)
	{
		writer.WriteStartElement(EmbeddedStrings.GetString(-1352131387));
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1351993646), (string)entry.Key);
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1351993692), (string)entry.Value);
		writer.WriteEndElement();
	}

	public override void WriteEntryWithContext(System.Xml.XmlTextWriter writer, System.Collections.DictionaryEntry entry, System.Collections.Hashtable defaults)
	{
		string key;
		string value;
		string defaultKey;
		string defaultValue;
		key = (string)entry.Key;
		value = (string)entry.Value;
		defaultKey = DataConvert.GetExtensionWithoutDot(key);
		// A missing default reads as null, so any non-null value is written and a null value is
		// skipped.
		defaultValue = (string)defaults[defaultKey];
		if (defaultValue != value)
		{
			writer.WriteStartElement(EmbeddedStrings.GetString(-1351993726));
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1351993675), key);
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1351993692), value);
			writer.WriteEndElement();
		}
	}
}
