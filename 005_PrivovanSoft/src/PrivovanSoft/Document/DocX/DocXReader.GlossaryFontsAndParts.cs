/*
 * Reads parts of a Word package into the document model held in naj. The main part is found
 * through the package's officeDocument relationship. The font table supplies font substitutes and
 * embedded fonts, and the glossary part supplies named entries whose bodies are parsed into their
 * own block lists. Several fields are shared between the methods: nal is the part whose stream is
 * read, nam is the part whose relationships are resolved, and nap gathers relationship ids when
 * unsupported features are preserved. SetPart resets the state for one part, and ClearAll resets
 * the state for a whole read.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using System.Linq;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
		//
		// Summary:
		//     Reads a glossary document part.
		private void ReadGlossaryDocumentPart()
		{
			XDocument xDocument;
			using (Stream stream = this.nal.GetStream())
			{
				xDocument = XDocument.Load(stream);
				// If the root has no docParts child, the method returns before SetPart runs, so
				// nam and nap keep their earlier contents and the stream is not rewritten.
				XElement xElement = xDocument.Root.Element_withoutNS(XName.Get("docParts", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
				if (xElement == null)
				{
					return;
				}

				// This points relationship lookups at the glossary part and empties nap, so the
				// cleanup below only sees ids gathered while reading this part.
				this.SetPart(this.nal);
				foreach (XElement item in xElement.Elements_withoutNS(XName.Get("docPart", "http://schemas.openxmlformats.org/wordprocessingml/2006/main")))
				{
					XElement xElement2 = item.Element_withoutNS(XName.Get("docPartBody", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
					if (xElement2 == null)
					{
						continue;
					}

					GlossaryDocumentPart glossaryDocumentPart = new GlossaryDocumentPart(this.naj);
					XElement xElement3 = item.Element_withoutNS(XName.Get("docPartPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));

					if (xElement3 != null)
					{
						XElement xElement4 = xElement3.Element_withoutNS(XName.Get("categories", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
						if (xElement4 != null)
						{
							glossaryDocumentPart.Category = xElement4.GetValAttr<string>("name", xmlns.w);
							glossaryDocumentPart.Gallery = xElement4.GetValAttr<string>("gallery", xmlns.w);
						}

						glossaryDocumentPart.Name = xElement3.GetValAttr<string>("name", xmlns.w);
						glossaryDocumentPart.Description = xElement3.GetValAttr<string>("description", xmlns.w);
						glossaryDocumentPart.Guid = xElement3.GetValAttr<string>("id", xmlns.w);
						glossaryDocumentPart.Style = naj.Styles[xElement3.GetValAttr<string>("style", xmlns.w)] as ParagraphStyle;

						XElement xElement5 = xElement3.Element_withoutNS(XName.Get("types", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
						if (xElement5 != null)
						{
							// When a types element is present, the all attribute is read and every
							// w:type value is added as well.
							glossaryDocumentPart.AllTypes = xElement5.GetAttr<bool>(xmlns.w, "all");
							foreach (string item2 in from e in xElement5.Elements()
													 where e.Name.Namespace == xmlns.w && e.Name.LocalName == "type"
													 select e.GetValAttr<string>(xmlns.w))
							{
								glossaryDocumentPart.Types.Add(item2);
							}
						}


						XElement xElement6 = xElement3.Element_withoutNS(XName.Get("behaviors", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
						if (xElement6 != null)
						{
							foreach (string item3 in from e in xElement6.Elements()
													 where e.Name.Namespace == xmlns.w && e.Name.LocalName == "behavior"
													 select e.GetValAttr<string>(xmlns.w))
							{
								glossaryDocumentPart.Behaviors.Add(item3);
							}
						}

					}

					// An unnamed entry gets a name from the current count; with three entries
					// already stored, it becomes "GlossaryDocumentPart 3".
					if (string.IsNullOrEmpty(glossaryDocumentPart.Name))
					{
						glossaryDocumentPart.Name = "GlossaryDocumentPart " + naj.GlossaryParts.Count;
					}

					// This is an indexer assignment, so a later entry with the same name replaces
					// the earlier one.
					naj.GlossaryParts[glossaryDocumentPart.Name] = glossaryDocumentPart;
					// The stack is reset so that it holds only this entry's Blocks before nbt
					// parses the docPartBody with pg.
					this.nbo.Clear();
					this.nbo.Push(glossaryDocumentPart.Blocks);
					this.nbt(new pg(this, xElement2));
				}

				// When preserving, relationships whose ids pass tjx are deleted. The root's
				// children are then removed, and the emptied XML is written back over the part's
				// stream, truncated to zero length first.
				if (this.nai.PreserveUnsupportedFeatures && xDocument.Root != null)
				{
					foreach (string item4 in from e in this.nap
											 where this.tjx(e)
											 select e)
					{
						this.nal.DeleteRelationship(item4);
					}

					xDocument.Root.RemoveNodes();
					stream.SetLength(0L);
					xDocument.Save(stream);
					stream.Flush();
				}
			}
		}

		//
		// Summary:
		//     Reads the embedded font.
		//
		// Parameters:
		//   part:
		//     The package part.
		//
		//   familyName:
		//     Name of the font family.
		//
		//   guid:
		//     The GUID, 36-character string.
		//
		// Returns:
		//     The DocumentFont; null if failed to read the embedded font.
		private DocumentFont ReadEmbeddedFont(PackagePart part, string familyName, string guid)
		{
			try
			{
				byte[] array;
				using (Stream stream = part.GetStream())
				{
					// A MemoryStream is copied whole. Any other stream is read in a loop until the
					// buffer is full or Read returns 0, because one Read call may return fewer
					// bytes than asked.
					if (stream is MemoryStream)
					{
						array = (stream as MemoryStream).ToArray();
					}
					else
					{
						array = new byte[stream.Length];
						int offset = 0;
						int read;
						while (offset < array.Length && (read = stream.Read(array, offset, array.Length - offset)) > 0)
						{
							offset += read;
						}
					}

					byte[] array2 = new byte[16];
					// The "N" format gives 32 hex digits with no hyphens, and each pair becomes
					// one of the 16 key bytes in text order.
					string text = Guid.Parse(guid).ToString("N");
					for (int i = 0; i < array2.Length; i++)
					{
						array2[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
					}

					// Only the first 32 bytes are XORed, and the key is walked backwards and
					// wraps. For example, j=0 uses key index 16-0-1=15, j=15 uses index 0, and
					// j=16 uses index 15 again.
					for (int j = 0; j < 32; j++)
					{
						int num = array2.Length - j % array2.Length - 1;
						array[j] ^= array2[num];
					}

					return PrivateFont.Load(array, false, familyName);
				}
			}
			catch
			{
				// Any failure yields null, which the font table reader skips. This includes a null
				// or malformed guid, font data shorter than 32 bytes, and a load error.
				return null;
			}
		}

		//
		// Summary:
		//     Reads the font table document part.
		//
		// Parameters:
		//   document:
		//     The font table document XML.
		private void ReadFontTableDocumentPart(XDocument document)
		{
			foreach (XElement item in document.Root.Elements().Where((XElement e) => e.Name.Namespace == xmlns.w && e.Name.LocalName == "font"))
			{
				string text = item.GetAttr<string>(xmlns.w, "name");
				XElement xElement = item.Element_withoutNS(XName.Get("altName", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
				if (xElement != null)
				{
					string valAttr = xElement.GetValAttr<string>(xmlns.w);
					if (!string.IsNullOrEmpty(valAttr))
					{
						// Alternate names are comma separated, and empty entries are dropped;
						// "A,,B" registers A and B as substitutes for the font name.
						FontSettings.AddFontSubstitutes(text, valAttr.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries));
					}
				}

				// Each font can embed up to four style variants, each checked independently.
				foreach (string item2 in new string[4] { "embedRegular", "embedBold", "embedItalic", "embedBoldItalic" })
				{
					XElement xElement2 = item.Element_withoutNS(XName.Get(item2, "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
					if (xElement2 == null)
					{
						continue;
					}

					string attr = xElement2.GetAttr<string>(xmlns.r, "id");
					// An id is only followed if nam is set and actually holds that relationship.
					if (string.IsNullOrEmpty(attr) || !(this.nam != null) || !this.nam.RelationshipExists(attr))
					{
						continue;
					}

					PackageRelationship relationship = this.nam.GetRelationship(attr);
					// Only internal targets are loaded. nbt turns the target Uri into the package
					// part that holds the font data.
					if (relationship.TargetMode == TargetMode.Internal)
					{
						DocumentFont documentFont = this.ReadEmbeddedFont(this.nbt(relationship.TargetUri), text, xElement2.GetAttr<string>(xmlns.w, "fontKey"));
						if (documentFont != null)
						{
							// embedItalic sets the first flag and embedBold the second,
							// embedBoldItalic sets both, and the third flag is false in every
							// case.
							switch (item2)
							{
								case "embedRegular":
									naj.EmbeddedFonts.Add(documentFont, false, false, false);
									break;
								case "embedBold":
									naj.EmbeddedFonts.Add(documentFont, false, true, false);
									break;
								case "embedItalic":
									naj.EmbeddedFonts.Add(documentFont, true, false, false);
									break;
								case "embedBoldItalic":
									naj.EmbeddedFonts.Add(documentFont, true, true, false);
									break;
							}
						}
					}

					// The id is recorded even when the target was external or the font failed to
					// load.
					if (this.nai.PreserveUnsupportedFeatures)
					{
						this.nap.Add(attr);
					}
				}
			}
		}

		//
		// Summary:
		//     Assigns new package part.
		//
		// Parameters:
		//   part:
		//     The package part.
		private void SetPart(PackagePart part)
		{
			// Reset together so that cached per-part data cannot carry over to a new part.
			this.nam = part;
			naq.Clear();
			this.nar = null;
			this.nap.Clear();
		}

		//
		// Summary:
		//     Clears all lists with loaded styles, brushes, numberings, etc.
		private void ClearAll()
		{
			this.nat.Clear();
			this.nau.Clear();
			this.nav.Clear();
			this.naw.Clear();
			this.nax.Clear();
			this.nay.Clear();
			this.nbn.Clear();
			this.nbl.Clear();
			this.nbm.Clear();
			this.nbk.Clear();
			// After the clear, nbk is refilled with an Empty entry for each ST_ThemeColor value
			// from 1 to 12, so these keys are always present.
			for (int i = 1; i <= 12; i++)
			{
				this.nbk[(ST_ThemeColor)i] = PrivovanSoft.Document.Color.Empty;
			}

			this.naz = null;
			this.nba = null;
			this.nbb = null;
			this.nbc = null;
			this.nbd = null;
			this.nbe = null;
			this.nbf = null;
			this.nbg = null;
			this.nbh = null;
			this.nal = null;
			this.nam = null;
			this.nan = false;
			this.nbi.Clear();
			this.nbj.Clear();
		}

		private void ReplaceStyleIdsWithNames(XElement a)
		{
			XNamespace w = xmlns.w;
			string localName = "rStyle";
			string namespaceName = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
			XName name = XName.Get(localName, namespaceName);
			XName name2 = XName.Get("pStyle", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
			XName name3 = XName.Get("tblStyle", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
			// The search covers the element itself as well as its descendants, and it matches
			// rStyle, pStyle and tblStyle.
			foreach (XElement item in a.DescendantsAndSelf().Where((XElement e) => e.Name == name || e.Name == name2 || e.Name == name3))
			{
				string valAttr = item.GetValAttr<string>(w);
				if (string.IsNullOrEmpty(valAttr))
				{
					continue;
				}

				// Ids missing from nat are left unchanged. If nat maps "A1" to a style named "X",
				// the val becomes "X".
				if (this.nat.TryGetValue(valAttr, out var value))
				{
					DocXProperty.SetValAttr(item, w, value.Name);
				}
			}
		}

		//
		// Summary:
		//     Reads the package relationship of office document and sets the main package
		//     part.
		//
		// Exceptions:
		//   T:System.IO.IOException:
		private void ReadOfficeDocumentRelationship()
		{
			// Only the package-level relationships are searched, and the first one of
			// officeDocument type is taken.
			PackageRelationship packageRelationship = (from r in nak.GetRelationships()
													   where r.RelationshipType == xmlns.officeDocument
													   select r).FirstOrDefault();
			if (packageRelationship != null)
			{
				// The target is resolved against the relationship's source, so a source of "/" and
				// a target of "word/document.xml" give "/word/document.xml".
				Uri partUri = PackUriHelper.ResolvePartUri(packageRelationship.SourceUri, packageRelationship.TargetUri);
				this.nal = this.nak.GetPart(partUri);
				return;
			}

			// A package without this relationship cannot be read, so an IOException is thrown
			// instead of leaving nal unset.
			throw new IOException("The item 'officeDocument' was not found in the document.");
		}
	}
}
