/*
 * Serialises parts of a word-processing document into an Open Packaging Conventions package:
 * extended and custom document properties, headers, footers, footnotes, endnotes and custom XML
 * data. Each method follows the same pattern: create a package part, link it with a relationship,
 * parse a fixed XML template, add elements built from the document model, then save the XML into
 * the part's stream. The header, footer and note writers share the instance fields currentPart and
 * elementCounter with WriteBlocks, so both are set before every WriteBlocks call. The note writers
 * briefly insert mark inlines into the model and remove them once the note has been written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document
{
	internal sealed partial class DocumentPartWriter : RtfWriterBase
	{
		private void WriteAppProperties()
		{
			// The built-in properties are read through an indexer, and each one is tested with
			// IsNullOrEmpty, so a property that is missing or blank produces no element at all.
			BuiltInDocumentPropertiesDictionary builtIn = document.Properties.BuiltIn;
			// The new part is attached to the package itself rather than to the main document
			// part, so it hangs off the package's root relationships.
			PackagePart packagePart = package.CreatePart(new Uri(StringTable.Z(-1806840959), UriKind.Relative), StringTable.Z(-1806840855), CompressionOption.Normal);
			package.CreateRelationship(packagePart.Uri, TargetMode.Internal, StringTable.Z(-1806851044));
			XDocument xDocument = XDocument.Parse(StringTable.Z(-1806841059));
			// The template's first node is taken as the root that every property element is added
			// to.
			XElement xElement = xDocument.FirstNode as XElement;
			XNamespace xNamespace = StringTable.Z(-1806852927);
			XElement xElement2 = new XElement(xNamespace + StringTable.Z(-1806841291));
			// Two of the three values returned here are joined with a fixed separator to form the
			// first child element's text.
			CorePropertiesSource.Z(out string bmp, out string emf, out string eps);
			// This element is added before any optional property, so it is always the first child
			// of the root.
			xElement2.Value = bmp + StringTable.Z(-1806754316) + emf;
			xElement.Add((object)xElement2);
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Manager]))
			{
				XElement xElement3 = new XElement(xNamespace + StringTable.Z(-1806848121));
				// FilterXmlChars runs on each user-supplied value before it is assigned to an
				// element, and the same is done for every property below.
				xElement3.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.Manager]);
				xElement.Add((object)xElement3);
			}
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Company]))
			{
				XElement xElement4 = new XElement(xNamespace + StringTable.Z(-1806848007));
				xElement4.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.Company]);
				xElement.Add((object)xElement4);
			}
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.HyperlinkBase]))
			{
				XElement xElement5 = new XElement(xNamespace + StringTable.Z(-1806848021));
				xElement5.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.HyperlinkBase]);
				xElement.Add((object)xElement5);
			}
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Pages]))
			{
				XElement xElement6 = new XElement(xNamespace + StringTable.Z(-1806848041));
				xElement6.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.Pages]);
				xElement.Add((object)xElement6);
			}
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Words]))
			{
				XElement xElement7 = new XElement(xNamespace + StringTable.Z(-1806848053));
				xElement7.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.Words]);
				xElement.Add((object)xElement7);
			}
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Characters]))
			{
				XElement xElement8 = new XElement(xNamespace + StringTable.Z(-1806848205));
				xElement8.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.Characters]);
				xElement.Add((object)xElement8);
			}
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.CharactersWithSpaces]))
			{
				XElement xElement9 = new XElement(xNamespace + StringTable.Z(-1806848239));
				xElement9.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.CharactersWithSpaces]);
				xElement.Add((object)xElement9);
			}
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Lines]))
			{
				XElement xElement10 = new XElement(xNamespace + StringTable.Z(-1806848193));
				xElement10.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.Lines]);
				xElement.Add((object)xElement10);
			}
			if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Paragraphs]))
			{
				XElement xElement11 = new XElement(xNamespace + StringTable.Z(-1806848222));
				xElement11.Value = FilterXmlChars(builtIn[BuiltInDocumentProperty.Paragraphs]);
				xElement.Add((object)xElement11);
			}
			// FileMode.Create gives the part stream a fresh start, and the stream is disposed when
			// the block ends.
			using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
			{
				xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
				stream.Flush();
			}
		}

		private void WriteCustomProperties()
		{
			// Like the extended properties part, this part is related to the package root.
			PackagePart packagePart = package.CreatePart(new Uri(StringTable.Z(-1806841309), UriKind.Relative), StringTable.Z(-1806841336), CompressionOption.Normal);
			package.CreateRelationship(packagePart.Uri, TargetMode.Internal, StringTable.Z(-1806850067));
			XDocument xDocument = XDocument.Parse(StringTable.Z(-1806840386));
			XNamespace xNamespace = StringTable.Z(-1806848138);
			XElement xElement = xDocument.FirstNode as XElement;
			// The counter is pre-incremented before use, so the first custom property gets id 2,
			// the next gets 3, and so on.
			int customPropertyId = 1;
			// Each custom property becomes one element whose typed child is chosen by the runtime
			// type of its value.
			foreach (KeyValuePair<string, object> item in document.Properties.Custom)
			{
				XElement xElement2;
				if (item.Value is int)
				{
					xElement2 = WordNamespaces.Z(StringTable.Z(-1806848359), WordNamespaces.T);
					// Integers are written with the default ToString, with no format provider
					// passed.
					xElement2.Value = ((int)item.Value).ToString();
				}
				else if (item.Value is double)
				{
					xElement2 = WordNamespaces.Z(StringTable.Z(-1806848368), WordNamespaces.T);
					// Doubles go through the numberFormat field, so the decimal separator does not
					// depend on the thread culture.
					xElement2.Value = ((double)item.Value).ToString(numberFormat);
				}
				else if (item.Value is string)
				{
					xElement2 = WordNamespaces.Z(StringTable.Z(-1806848275), WordNamespaces.T);
					// Only string values are passed through FilterXmlChars; numbers, dates and
					// booleans cannot hold characters that need filtering.
					xElement2.Value = FilterXmlChars((string)item.Value);
				}
				else if (item.Value is DateTime)
				{
					xElement2 = WordNamespaces.Z(StringTable.Z(-1806848377), WordNamespaces.T);
					DateTime dateTime = (DateTime)item.Value;
					// Dates are formatted with a fixed pattern and the invariant culture, so the
					// text is the same on every machine.
					xElement2.Value = dateTime.ToString(StringTable.Z(-1806840907), (IFormatProvider)DateTimeFormatInfo.InvariantInfo);
				}
				else
				{
					// A value of any type not handled here is skipped by continue, so it gets no
					// element and uses up no id.
					if (!(item.Value is bool))
					{
						continue;
					}
					// A boolean is written under the same element name as a string, with its text
					// taken from one of two table strings.
					xElement2 = WordNamespaces.Z(StringTable.Z(-1806848275), WordNamespaces.T);
					bool flag = (bool)item.Value;
					xElement2.Value = (flag ? StringTable.Z(-1806729363) : StringTable.Z(-1806729351));
				}
				// The wrapper element is added to the root before its attributes are written, and
				// those attributes are a fixed string, the running id and the property's key.
				XElement xElement3 = new XElement(xNamespace + StringTable.Z(-1806848344));
				xElement3.Add((object)xElement2);
				xElement.Add((object)xElement3);
				ValueConverter.WriteAttributeNoNamespace<string>(xElement3, StringTable.Z(-1806840488), StringTable.Z(-1806840500));
				ValueConverter.WriteAttributeNoNamespace<int>(xElement3, StringTable.Z(-1806840673), ++customPropertyId);
				ValueConverter.WriteAttributeNoNamespace<string>(xElement3, StringTable.Z(-1806740058), item.Key);
			}
			using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
			{
				xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
				stream.Flush();
			}
		}

		private void WriteHeaders()
		{
			// Header i is written to a part whose name carries i + 1, so the first header, at
			// index 0, goes to number 1.
			for (int i = 0; i < headers.Count; i++)
			{
				Uri relationship = new Uri(StringTable.Z(-1806729777) + (i + 1) + StringTable.Z(-1806815917), UriKind.Relative);
				// ResolvePartUri makes the relative name absolute against the main part's URI, so
				// the header sits beside the main part.
				PackagePart packagePart = package.CreatePart(PackUriHelper.ResolvePartUri(mainPart.Uri, relationship), StringTable.Z(-1806840683), CompressionOption.Normal);
				XDocument xDocument = XDocument.Parse(StringTable.Z(-1806840635));
				XElement root = xDocument.FirstNode as XElement;
				ValueConverter.WriteAttribute<string>(root, WordNamespaces.A, StringTable.Z(-1806755987), StringTable.Z(-1806836163));
				// These shared fields are reset for every header, so the counter restarts at 0 in
				// each part and WriteBlocks sees the part that is being written now.
				elementCounter = 0;
				currentPart = packagePart;
				HeaderFooter headerFooter = headers[i];
				WriteBlocks(root, headerFooter.Blocks, true);
				using Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite);
				xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
				stream.Flush();
			}
		}

		private void WriteFooters()
		{
			// This mirrors WriteHeaders with a different name prefix and content type, so footer
			// index 0 also becomes number 1.
			for (int i = 0; i < footers.Count; i++)
			{
				Uri relationship = new Uri(StringTable.Z(-1806729764) + (i + 1) + StringTable.Z(-1806815917), UriKind.Relative);
				PackagePart packagePart = package.CreatePart(PackUriHelper.ResolvePartUri(mainPart.Uri, relationship), StringTable.Z(-1806840112), CompressionOption.Normal);
				XDocument xDocument = XDocument.Parse(StringTable.Z(-1806840320));
				XElement root = xDocument.FirstNode as XElement;
				ValueConverter.WriteAttribute<string>(root, WordNamespaces.A, StringTable.Z(-1806755987), StringTable.Z(-1806836163));
				elementCounter = 0;
				currentPart = packagePart;
				HeaderFooter headerFooter = footers[i];
				WriteBlocks(root, headerFooter.Blocks, true);
				using Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite);
				xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
				stream.Flush();
			}
		}

		private void WriteFootnotes()
		{
			Uri relationship = new Uri(StringTable.Z(-1806843893), UriKind.Relative);
			PackagePart packagePart = package.CreatePart(PackUriHelper.ResolvePartUri(mainPart.Uri, relationship), StringTable.Z(-1806843785), CompressionOption.Normal);
			// Unlike the header and footer parts, the footnotes part is given a relationship from
			// the main part right here.
			mainPart.CreateRelationship(relationship, TargetMode.Internal, StringTable.Z(-1806858754));
			XDocument xDocument = XDocument.Parse(StringTable.Z(-1806842972));
			XElement root = xDocument.FirstNode as XElement;
			ValueConverter.WriteAttribute<string>(root, WordNamespaces.A, StringTable.Z(-1806755987), StringTable.Z(-1806836163));
			currentPart = packagePart;
			// Two separator entries are written first, with ids -1 and 0, each holding the blocks
			// from the document settings. Real footnotes then take ids counting up from 1.
			XElement xElement = WordNamespaces.Z(StringTable.Z(-1806756645));
			root.Add((object)xElement);
			ValueConverter.WriteAttribute<string>(xElement, WordNamespaces.gje, StringTable.Z(-1806740098), StringTable.Z(-1806849396));
			ValueConverter.WriteAttribute<int>(xElement, WordNamespaces.gje, StringTable.Z(-1806739637), -1);
			elementCounter = 0;
			WriteBlocks(xElement, document.Settings.FootnoteSeparator, true);
			XElement xElement2 = WordNamespaces.Z(StringTable.Z(-1806756645));
			root.Add((object)xElement2);
			ValueConverter.WriteAttribute<string>(xElement2, WordNamespaces.gje, StringTable.Z(-1806740098), StringTable.Z(-1806848621));
			ValueConverter.WriteAttribute<int>(xElement2, WordNamespaces.gje, StringTable.Z(-1806739637), 0);
			elementCounter = 0;
			WriteBlocks(xElement2, document.Settings.FootnoteContinuationSeparator, true);
			// Footnote i gets id i + 1, so three footnotes get ids 1, 2 and 3, after the
			// separators.
			for (int i = 0; i < footnotes.Count; i++)
			{
				XElement xElement3;
				root.Add((object)(xElement3 = WordNamespaces.Z(StringTable.Z(-1806756645))));
				ValueConverter.WriteAttribute<int>(xElement3, WordNamespaces.gje, StringTable.Z(-1806739637), i + 1);
				elementCounter = 0;
				Note note = footnotes[i];
				Inline run = null;
				// With no custom mark, a NoteMark special character is put in front of the first
				// paragraph, but only when the note has none anywhere among its descendants.
				if (string.IsNullOrEmpty(note.CustomMark))
				{
					// The filter delegate is built once, kept in DelegateCache, and reused for
					// every later note.
					if (!note.GetChildElements(true, ElementType.SpecialCharacter).Any(DelegateCache.NoteMarkCharacterFilter ?? (DelegateCache.NoteMarkCharacterFilter = new Func<Element, bool>(DelegateCache.Instance.IsNoteMarkElement))))
					{
						if (note.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph paragraph)
						{
							SpecialCharacter specialCharacter = new SpecialCharacter(document, SpecialCharacterType.NoteMark);
							// Cloning the note's character format gives the inserted mark its own
							// format object, separate from the note's.
							specialCharacter.CharacterFormat = note.CharacterFormat.Clone();
							paragraph.Inlines.Insert(0, specialCharacter);
							run = specialCharacter;
						}
					}
				}
				else if (note.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph paragraph2 && !paragraph2.Content.ToString().StartsWith(note.CustomMark))
				{
					Run run2 = new Run(document, note.CustomMark);
					run2.CharacterFormat = note.CharacterFormat.Clone();
					paragraph2.Inlines.Insert(0, (Inline)run2);
					run = run2;
				}
				WriteBlocks(xElement3, note.Blocks, true);
				// After WriteBlocks has written the note, the inline inserted above is removed
				// again, so the model is the same as before the call. When nothing was inserted,
				// run stays null and this line does nothing.
				run?.ParentCollection.Remove(run);
			}
			using Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite);
			xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
			stream.Flush();
		}

		private void WriteEndnotes()
		{
			// This follows WriteFootnotes step for step: separators with ids -1 and 0, then
			// endnotes numbered from 1. It uses its own element name, relationship type and filter
			// delegate.
			Uri relationship = new Uri(StringTable.Z(-1806842458), UriKind.Relative);
			PackagePart packagePart = package.CreatePart(PackUriHelper.ResolvePartUri(mainPart.Uri, relationship), StringTable.Z(-1806842477), CompressionOption.Normal);
			mainPart.CreateRelationship(relationship, TargetMode.Internal, StringTable.Z(-1806858910));
			XDocument xDocument = XDocument.Parse(StringTable.Z(-1806842431));
			XElement root = xDocument.FirstNode as XElement;
			ValueConverter.WriteAttribute<string>(root, WordNamespaces.A, StringTable.Z(-1806755987), StringTable.Z(-1806836163));
			currentPart = packagePart;
			XElement xElement = WordNamespaces.Z(StringTable.Z(-1806858383));
			root.Add((object)xElement);
			ValueConverter.WriteAttribute<string>(xElement, WordNamespaces.gje, StringTable.Z(-1806740098), StringTable.Z(-1806849396));
			ValueConverter.WriteAttribute<int>(xElement, WordNamespaces.gje, StringTable.Z(-1806739637), -1);
			elementCounter = 0;
			WriteBlocks(xElement, document.Settings.EndnoteSeparator, true);
			XElement xElement2 = WordNamespaces.Z(StringTable.Z(-1806858383));
			root.Add((object)xElement2);
			ValueConverter.WriteAttribute<string>(xElement2, WordNamespaces.gje, StringTable.Z(-1806740098), StringTable.Z(-1806848621));
			ValueConverter.WriteAttribute<int>(xElement2, WordNamespaces.gje, StringTable.Z(-1806739637), 0);
			elementCounter = 0;
			WriteBlocks(xElement2, document.Settings.EndnoteContinuationSeparator, true);
			for (int i = 0; i < endnotes.Count; i++)
			{
				XElement xElement3;
				root.Add((object)(xElement3 = WordNamespaces.Z(StringTable.Z(-1806858383))));
				ValueConverter.WriteAttribute<int>(xElement3, WordNamespaces.gje, StringTable.Z(-1806739637), i + 1);
				elementCounter = 0;
				Note note = endnotes[i];
				Inline run = null;
				if (string.IsNullOrEmpty(note.CustomMark))
				{
					// This uses its own cached filter, SpecialNoteMarkFilter, separate from the
					// one used for footnotes.
					if (!note.GetChildElements(true, ElementType.SpecialCharacter).Any(DelegateCache.SpecialNoteMarkFilter ?? (DelegateCache.SpecialNoteMarkFilter = new Func<Element, bool>(DelegateCache.Instance.IsNoteMarkElementAlt))))
					{
						if (note.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph paragraph)
						{
							SpecialCharacter specialCharacter = new SpecialCharacter(document, SpecialCharacterType.NoteMark);
							specialCharacter.CharacterFormat = note.CharacterFormat.Clone();
							paragraph.Inlines.Insert(0, specialCharacter);
							run = specialCharacter;
						}
					}
				}
				else if (note.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph paragraph2 && !paragraph2.Content.ToString().StartsWith(note.CustomMark))
				{
					Run run2 = new Run(document, note.CustomMark);
					run2.CharacterFormat = note.CharacterFormat.Clone();
					paragraph2.Inlines.Insert(0, (Inline)run2);
					run = run2;
				}
				WriteBlocks(xElement3, note.Blocks, true);
				// The temporary mark inserted for this endnote is removed once the endnote has
				// been written.
				run?.ParentCollection.Remove(run);
			}
			using Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite);
			xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
			stream.Flush();
		}

		private void WriteCustomXmlParts()
		{
			// Part names are numbered from the package's part count at this moment. With 10 parts
			// already there, custom XML index 0 becomes number 11 and index 1 becomes 12.
			int count = Enumerable.Count(package.GetParts());
			for (int i = 0; i < document.CustomXmlParts.Count; i++)
			{
				CustomXmlPart customXmlPart = document.CustomXmlParts[i];
				PackagePart packagePart = package.CreatePart(new Uri(StringTable.Z(-1806841915) + (count + i + 1) + StringTable.Z(-1806815917), UriKind.Relative), StringTable.Z(-1806815928), CompressionOption.Normal);
				mainPart.CreateRelationship(packagePart.Uri, TargetMode.Internal, StringTable.Z(-1806859064));
				// When the data array is empty, nothing is written to the part, but the part and
				// its relationship have already been created above.
				if (customXmlPart.Data.Length != 0)
				{
					using Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite);
					stream.Write(customXmlPart.Data, 0, customXmlPart.Data.Length);
					stream.Flush();
				}
				Uri relationship = new Uri(StringTable.Z(-1806842065) + (count + i + 1) + StringTable.Z(-1806815917), UriKind.Relative);
				// The properties part is resolved against the data part's URI, and its
				// relationship comes from the data part, not from the main part.
				PackagePart packagePart2 = package.CreatePart(PackUriHelper.ResolvePartUri(packagePart.Uri, relationship), StringTable.Z(-1806842081), CompressionOption.Normal);
				packagePart.CreateRelationship(relationship, TargetMode.Internal, StringTable.Z(-1806859148));
				using Stream stream2 = packagePart2.GetStream(FileMode.Create, FileAccess.ReadWrite);
				// The item id goes straight into the template text, and a null id becomes an empty
				// string so the parse still works.
				XDocument xDocument = XDocument.Parse(StringTable.Z(-1806842029) + (customXmlPart.Id ?? string.Empty) + StringTable.Z(-1806842119));
				// Schema references are added under the first child of the document root, not
				// under the root itself.
				XElement root = xDocument.Root.FirstNode as XElement;
				foreach (string schema in customXmlPart.Schemas)
				{
					// One attribute element is added for each schema, in the order the schemas are
					// listed, and an empty list adds none.
					ValueConverter.AddAttributeElement<string>(root, WordNamespaces.J, StringTable.Z(-1806850561), StringTable.Z(-1806850577), schema);
				}
				xDocument.Save(stream2, System.Xml.Linq.SaveOptions.None);
				stream2.Flush();
			}
		}
	}
}
