/*
 * Walks the child elements under an ElementCursor and turns each one into a document node added to
 * the current container. A stack of containers lets complex fields, opened and closed by separate
 * elements, nest their instruction and result content. While the cursor reports a section element,
 * names are read as run content (text, fields, breaks, symbols, shapes, notes, linked documents).
 * Otherwise they are read as paragraph-level content (bookmarks, ranges, simple fields,
 * hyperlinks, revision and move wrappers, paragraphs, tables). Wrappers recurse with a new cursor
 * over the same container, and the fields activeField, nextId, entriesByName, anchorNames and
 * basePath carry state between elements and calls. Elements left unhandled are kept as
 * DrawingElement copies when options.IsVisible() is true.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

internal sealed partial class XmlStyleLoader : ParserBase
{
	/// <summary>
	/// Reads every element from cursor into target. When revision is non-null, its kkm() value is
	/// passed to Z on each node added at the end of the loop, and recursive calls pass either this
	/// revision or a new BookmarkInfo built from a wrapper element.
	/// </summary>
	private void ReadElements(ElementCursor cursor, LinkCollection target, BookmarkInfo revision)
	{
		// The top of this stack is where new nodes go. A field Begin pushes the field's content,
		// Separate swaps it for the arguments, and End pops. The stack starts with target, and
		// only field handling pushes or pops.
		Stack<LinkCollection> containers = new Stack<LinkCollection>();
		containers.Push(target);
		// Holds a note that was just added inline, so the next text or symbol element sets its
		// name instead of producing a run. The reset at the bottom of the loop clears it, and the
		// inline branch skips that reset, so only the element right after the note sees it.
		ContainerElement2 appendTarget = null;
		// Each path must advance the cursor, either through a branch that calls Advance and
		// continues or through the Advance at the bottom; otherwise this loop would not end.
		while (cursor.GetCurrentElement() != null)
		{
			// The container is taken before any push in this iteration, so a field created by
			// Begin is added to the outer collection, not to its own content.
			LinkCollection current = containers.Peek();
			XElement element = cursor.GetCurrentElement();
			bool skipped = false;
			NodeAxis node = null;
			string name = element.Name.LocalName;
			// A non-null section element selects the run-level set of names; the else branch
			// handles the paragraph-level set.
			if (cursor.GetSectionElement() != null)
			{
				// Setting skipped keeps the element from being preserved by the fallback at the
				// end of the loop.
				if (name == "t")
				{
					node = ReadTextLiteral(element);
					if (appendTarget != null)
					{
						// The text run's Context2() value becomes the inline note's name, and no
						// run is added.
						appendTarget.SetName(((TextRun5)node).Context2());
						node = null;
						skipped = true;
					}
					else
					{
						((TextRun5)node).Style(cursor.GetMainBody().lbe());
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351924784) || name == EmbeddedStrings.GetString(-1351924765) || name == EmbeddedStrings.GetString(-1351924748))
				{
					// These three names are read like "t" but always produce a styled run and
					// never feed appendTarget.
					node = ReadTextLiteral(element);
					((TextRun5)node).Style(cursor.GetMainBody().lbe());
				}
				else if (name == EmbeddedStrings.GetString(-1351924798))
				{
					// A missing char-type attribute is treated as Begin.
					FieldCharType charType = XmlAttributeConverter.ReadAttribute<FieldCharType?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922400)).GetValueOrDefault(FieldCharType.Begin);
					switch (charType)
					{
						case FieldCharType.Begin:
						{
							// The field starts as FieldType.Unknown. ApplyFieldFormula runs later,
							// once its content is complete.
							FieldNode field = new FieldNode(document, FieldType.Unknown);
							field.SetProperties(cursor.GetMainBody().lbe());
							field.Descendants(XmlAttributeConverter.ReadAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922354)));
							field.Siblings(XmlAttributeConverter.ReadAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922366)));
							// The optional settings child is passed to ReadFieldSettings, and its
							// result is set with SetBehavior.
							XElement fieldData = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351922316), XmlNamespaces.DefaultNamespace.NamespaceName));
							if (fieldData != null)
							{
								field.SetBehavior(ReadFieldSettings(field, fieldData));
							}
							// Following elements go into the field's content until a Separate or
							// End element is read.
							containers.Push(field.GetContent());
							node = field;
							break;
						}
						case FieldCharType.Separate:
						{
							// Separate acts only when the top collection belongs to a FieldNode
							// whose Context2() is true; otherwise it is ignored. In both cases no
							// node is added.
							LinkCollection top = containers.Peek();
							if (top.Z() is FieldNode field && field.Context2())
							{
								containers.Pop();
								// The formula is applied once the content is complete, so GetKind
								// below reflects it.
								ApplyFieldFormula(field);
								// For Index, TOC, TOA and Bibliography, the field is replaced. A
								// FlattenedRuns titled with the field's text is added to the top
								// of r, its Context2() is pushed onto r, the field's content and
								// arguments are cleared, and the field is removed from its Z()
								// list.
								if (field.GetKind() == FieldType.Index || field.GetKind() == FieldType.TOC || field.GetKind() == FieldType.TOA || field.GetKind() == FieldType.Bibliography)
								{
									FlattenedRuns runs = new FlattenedRuns(document, field.GetKind());
									runs.SetTitle(field.ToText());
									r.Peek().Add(runs);
									r.Push(runs.Context2());
									field.GetContent().Clear();
									field.GetArguments().Clear();
									((System.Collections.IList)((NodeAxis)field).Z()).Remove(field);
								}
								else
								{
									// For other kinds, result elements go into the arguments until
									// End.
									containers.Push(field.GetArguments());
								}
							}
							skipped = true;
							break;
						}
						case FieldCharType.End:
						{
							// End pops whichever field collection is on top (content if there was
							// no Separate, arguments otherwise) after applying the formula again.
							LinkCollection top = containers.Peek();
							if (top.Z() is FieldNode field)
							{
								if (field.Context2())
								{
									ApplyFieldFormula(field);
									containers.Pop();
									// The flattened kinds also pop r, but only when r's top
									// belongs to a FlattenedRuns.
									if ((field.GetKind() == FieldType.Index || field.GetKind() == FieldType.TOC || field.GetKind() == FieldType.TOA || field.GetKind() == FieldType.Bibliography) && r.Peek().Z() is FlattenedRuns)
									{
										r.Pop();
									}
								}
							}
							else if (r.Peek().Z() is FlattenedRuns)
							{
								r.Pop();
							}
							skipped = true;
							break;
						}
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351917212))
				{
					// Produces a LineBreak of kind Tab carrying the current run style.
					LineBreak tab = new LineBreak(document, BreakKind.Tab);
					tab.Z(cursor.GetMainBody().lbe());
					node = tab;
				}
				else if (name == EmbeddedStrings.GetString(-1351925191))
				{
					// Missing attributes default to Left, Margin and None.
					C8Kind alignment = XmlAttributeConverter.ReadAttribute<C8Kind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922327)).GetValueOrDefault(C8Kind.Left);
					A8Flag relativeTo = XmlAttributeConverter.ReadAttribute<A8Flag?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922279)).GetValueOrDefault(A8Flag.Margin);
					BcKind leader = XmlAttributeConverter.ReadAttribute<BcKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351913600)).GetValueOrDefault(BcKind.None);
					ImageElement positionalTab = new ImageElement(document, alignment, relativeTo, leader);
					positionalTab.Z(cursor.GetMainBody().lbe());
					node = positionalTab;
				}
				else if (name == EmbeddedStrings.GetString(-1352034577))
				{
					// A missing type attribute gives an ordinary Line break.
					BreakKind breakKind = XmlAttributeConverter.ReadAttribute<BreakKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658)).GetValueOrDefault(BreakKind.Line);
					LineBreak lineBreak = new LineBreak(document, breakKind);
					lineBreak.Z(cursor.GetMainBody().lbe());
					node = lineBreak;
				}
				else if (name == EmbeddedStrings.GetString(-1351925245))
				{
					string font = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352019285));
					// The code is parsed as hexadecimal; for example "41" gives 0x41 = 65. If the
					// code is missing or fails to parse, node stays null and skipped stays false,
					// so the element falls to the fallback at the bottom.
					string code = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922298));
					int charCode;
					if (!string.IsNullOrEmpty(code) && int.TryParse(code, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out charCode))
					{
						if (appendTarget != null)
						{
							appendTarget.SetName(new string((char)charCode, 1));
							node = null;
							skipped = true;
						}
						else
						{
							TextRun5 symbol = new TextRun5(document, (char)charCode);
							symbol.Style(cursor.GetMainBody().lbe());
							if (!string.IsNullOrEmpty(font))
							{
								// The font is applied through Style().U only when the attribute is
								// present and non-empty.
								symbol.Style().U(font);
							}
							node = symbol;
						}
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351925130))
				{
					// Always produces a run holding a literal '-' character with the run style.
					TextRun5 hyphen = new TextRun5(document, '-');
					hyphen.Style(cursor.GetMainBody().lbe());
					node = hyphen;
				}
				else if (name == EmbeddedStrings.GetString(-1351924770))
				{
					// The style is set only when the result is a SceneNode2. A null result leaves
					// the element to the fallback.
					node = ParseLayer(element);
					if (node is SceneNode2 shape)
					{
						shape.SetStyle(cursor.GetMainBody().lbe());
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351925204))
				{
					// Only the first item from EnumerateChildren is kept; when there is none, node
					// is null.
					node = EnumerateChildren(element, null).FirstOrDefault();
					if (node is SceneNode2 shape)
					{
						shape.SetStyle(cursor.GetMainBody().lbe());
					}
				}
				else if (name == EmbeddedStrings.GetString(-1352035250))
				{
					node = BuildReference(element);
					if (node is SceneNode2 shape)
					{
						shape.SetStyle(cursor.GetMainBody().lbe());
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351925106))
				{
					// Loads another DocumentModel and copies into current, rebound to this
					// document, each descendant of its paragraphs whose kind appears in
					// target.Items(). These copies skip the revision tag and the acceptance check
					// used for ordinary nodes.
					appendTarget = null;
					DocumentModel linked = LoadLinkedDocument(element);
					NodeKind[] allowedKinds = target.Items().ToArray();
					foreach (RootGroup group in linked.Context2())
					{
						foreach (TreeNode2 paragraph in group.Items().GetFilteredDescendants(false, new NodeKind[] { NodeKind.Paragraph }))
						{
							foreach (NodeAxis child in ((ControlNode)paragraph).Select(false, allowedKinds))
							{
								NodeAxis copy = document.RebindToThis<NodeAxis>(child, true);
								current.Add(copy);
							}
						}
					}
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351921315))
				{
					// ParseElement receives the active revision so the nested content carries it.
					node = ParseElement(element, revision);
				}
				else if (name == EmbeddedStrings.GetString(-1351925072))
				{
					appendTarget = null;
					// The id attribute is looked up in clipsByName. A missing or unknown id skips
					// the element, and nothing is preserved.
					string noteId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
					bool inline = XmlAttributeConverter.ReadAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922243));
					ContainerElement2 note;
					if (!string.IsNullOrEmpty(noteId) && clipsByName.TryGetValue(noteId, out note))
					{
						if (note.ParentOwner() != null)
						{
							// A note that already has a ParentOwner is replaced by the node
							// returned from Z(true) before use.
							note = (ContainerElement2)((NodeAxis)note).Z(true);
						}
						note.SetLayout(cursor.GetMainBody().lbe());
						node = note;
						// An inline note is added at once, only if current accepts its range, and
						// becomes appendTarget. The continue skips the reset at the bottom. A note
						// that is not inline goes through the common add below.
						if (inline)
						{
							if (current.ContainsItem(note.CreateRange()))
							{
								current.Add(note);
								appendTarget = note;
							}
							cursor.Advance();
							continue;
						}
					}
					else
					{
						skipped = true;
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351925032))
				{
					appendTarget = null;
					// Same handling as the previous note branch, but the lookup uses chartsByName.
					string noteId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
					bool inline = XmlAttributeConverter.ReadAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922243));
					ContainerElement2 note;
					if (!string.IsNullOrEmpty(noteId) && chartsByName.TryGetValue(noteId, out note))
					{
						if (note.ParentOwner() != null)
						{
							note = (ContainerElement2)((NodeAxis)note).Z(true);
						}
						note.SetLayout(cursor.GetMainBody().lbe());
						node = note;
						if (inline)
						{
							if (current.ContainsItem(note.CreateRange()))
							{
								current.Add(note);
								appendTarget = note;
							}
							cursor.Advance();
							continue;
						}
					}
					else
					{
						skipped = true;
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351925175) || name == EmbeddedStrings.GetString(-1351925014))
				{
					// Both names produce the same NoteReference break.
					LineBreak reference = new LineBreak(document, BreakKind.NoteReference);
					reference.Z(cursor.GetMainBody().lbe());
					node = reference;
				}
				else if (name == EmbeddedStrings.GetString(-1351925229))
				{
					LineBreak separator = new LineBreak(document, BreakKind.Separator);
					separator.Z(cursor.GetMainBody().lbe());
					node = separator;
				}
				else if (name == EmbeddedStrings.GetString(-1351922408))
				{
					LineBreak continuation = new LineBreak(document, BreakKind.ContinuationSeparator);
					continuation.Z(cursor.GetMainBody().lbe());
					node = continuation;
				}
				else if (name == "p" || name == EmbeddedStrings.GetString(-1351925213))
				{
					LineBreak lineBreak = new LineBreak(document, BreakKind.Line);
					lineBreak.Z(cursor.GetMainBody().lbe());
					node = lineBreak;
				}
				else if (name == EmbeddedStrings.GetString(-1351925150) || name == EmbeddedStrings.GetString(-1351925119) || name == EmbeddedStrings.GetString(-1351925053) || name == EmbeddedStrings.GetString(-1351922372))
				{
					skipped = true;
				}
			}
			else
			{
				if (name == EmbeddedStrings.GetString(-1351924770))
				{
					node = ParseLayer(element);
					if (node is SceneNode2 shape)
					{
						shape.SetStyle(cursor.GetMainBody().lbe());
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351922267))
				{
					// A bookmark start needs both id and name, and a name not already known to the
					// document settings. Otherwise it is skipped.
					string bookmarkId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
					string bookmarkName = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810));
					if (!string.IsNullOrEmpty(bookmarkId) && !string.IsNullOrEmpty(bookmarkName) && document.GetSettings().Z(bookmarkName) == null)
					{
						// Before starting a new bookmark, the last one started (its name is kept
						// in basePath) gets an end node here. This happens when its nws() is
						// non-null, its nwt() is null and current accepts a BookmarkEnd.
						if (!string.IsNullOrEmpty(basePath))
						{
							ResourceReference previous = document.GetSettings().Z(basePath);
							if (previous != null && previous.nws() != null && previous.nwt() == null && current.ContainsItem(NodeKind.BookmarkEnd))
							{
								current.Add(new BookmarkNode(document, basePath));
							}
						}
						node = new ImageReference(document, bookmarkName);
						// anchorNames maps the id to the name so the matching end element, which
						// carries only the id, can find the bookmark.
						anchorNames[bookmarkId] = bookmarkName;
						basePath = bookmarkName;
					}
					else
					{
						skipped = true;
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351922223))
				{
					// An end whose id was never recorded, whose bookmark is not found, or whose
					// nwt() is already set is dropped.
					string bookmarkId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
					if (!string.IsNullOrEmpty(bookmarkId) && anchorNames.ContainsKey(bookmarkId))
					{
						ResourceReference bookmark = document.GetSettings().Z(anchorNames[bookmarkId]);
						if (bookmark != null && bookmark.nwt() == null)
						{
							node = new BookmarkNode(document, bookmark.Z());
						}
						else
						{
							skipped = true;
						}
					}
					else
					{
						skipped = true;
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351922177))
				{
					string rangeId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
					ScopeNode scope;
					// A start node is created only when the range is known and both its
					// GetMetadata() and GetContext() are null.
					if (attachments.TryGetValue(rangeId, out scope) && scope.GetMetadata() == null && scope.GetContext() == null)
					{
						node = new BookmarkStart(document, scope);
					}
					else
					{
						skipped = true;
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351922201))
				{
					string rangeId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
					ScopeNode scope;
					// An end node needs only GetContext() to be null.
					if (attachments.TryGetValue(rangeId, out scope) && scope.GetContext() == null)
					{
						node = new ReferenceNode(document, scope);
					}
					else
					{
						skipped = true;
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351922671))
				{
					// The instruction is trimmed of spaces, for example " abc " becomes "abc", and
					// stored as the field's content. The element's children are then read
					// recursively into the arguments. An empty instruction skips the element,
					// children included.
					string instruction = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922516));
					if (!string.IsNullOrEmpty(instruction))
					{
						FieldNode simpleField = new FieldNode(document, FieldType.Unknown);
						simpleField.Ancestors(false);
						simpleField.Descendants(XmlAttributeConverter.ReadAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922354)));
						simpleField.Siblings(XmlAttributeConverter.ReadAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922366)));
						simpleField.GetContent().Add(new TextRun5(document, instruction.Trim(' ')));
						ApplyFieldFormula(simpleField);
						ElementCursor fieldCursor = new ElementCursor(this, element);
						ReadElements(fieldCursor, simpleField.GetArguments(), revision);
						node = simpleField;
					}
					else
					{
						skipped = true;
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351916959))
				{
					HyperlinkField link = new HyperlinkField(document, string.Empty);
					link.Bookmark(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922528)));
					link.Target(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922478)));
					// The relationship id is read from StyleNamespace, unlike the other
					// attributes.
					string relationId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579));
					// When the id resolves on currentPart, the address comes from the relationship
					// target and Ancestors is false. When options.IsVisible() is true, the id is
					// also added to deletedRelationIds.
					if (!string.IsNullOrEmpty(relationId) && currentPart.RelationshipExists(relationId))
					{
						PackageRelationship relationship = currentPart.GetRelationship(relationId);
						if (!string.IsNullOrWhiteSpace(relationship.TargetUri.OriginalString))
						{
							link.Address(relationship.TargetUri.OriginalString);
						}
						if (options.IsVisible())
						{
							deletedRelationIds.Add(relationId);
						}
						link.Ancestors(false);
					}
					else
					{
						// Without a usable relationship, the plain address attribute is used and
						// Ancestors is true.
						string address = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351921105));
						if (!string.IsNullOrWhiteSpace(address))
						{
							link.Address(address);
						}
						link.Ancestors(true);
					}
					ElementCursor linkCursor = new ElementCursor(this, element);
					// The link's children are read recursively with the same revision.
					ReadElements(linkCursor, link.Children(), revision);
					node = link;
				}
				else if (name == EmbeddedStrings.GetString(-1351922687))
				{
					appendTarget = null;
					// This wrapper adds no node of its own; its children are read straight into
					// current.
					ElementCursor innerCursor = new ElementCursor(this, element);
					ReadElements(innerCursor, current, revision);
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351921315))
				{
					node = ParseElement(element, revision);
				}
				else if (name == EmbeddedStrings.GetString(-1352035212))
				{
					appendTarget = null;
					ElementCursor insertedCursor = new ElementCursor(this, element);
					DateTime insertedOn;
					// If the date fails to parse, insertedOn keeps DateTime's default value. A
					// missing string attribute becomes empty.
					DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out insertedOn);
					BookmarkInfo insertion = new BookmarkInfo();
					insertion.Z(ListKind.Insertion);
					insertion.Z(insertedOn);
					insertion.Z(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
					// A CharacterRun built from the info's kkh() and Z() values is attached back
					// to it. Children are then read with this info as revision, so each added node
					// is tagged through kkm().
					CharacterRun insertionRun = new CharacterRun();
					insertionRun.Z(insertion.kkh());
					insertionRun.Z(insertion.Z());
					insertion.Z(insertionRun);
					ReadElements(insertedCursor, current, insertion);
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1352035222))
				{
					appendTarget = null;
					ElementCursor deletedCursor = new ElementCursor(this, element);
					DateTime deletedOn;
					// Same construction as the insertion branch, with ListKind.Deletion.
					DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out deletedOn);
					BookmarkInfo deletion = new BookmarkInfo();
					deletion.Z(ListKind.Deletion);
					deletion.Z(deletedOn);
					deletion.Z(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
					CharacterRun deletionRun = new CharacterRun();
					deletionRun.Z(deletion.kkh());
					deletionRun.Z(deletion.Z());
					deletion.Z(deletionRun);
					ReadElements(deletedCursor, current, deletion);
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351922650))
				{
					// Only one move range may be open at a time; a second start throws
					// IOException.
					if (activeField != null)
					{
						throw new IOException();
					}
					// nextId holds the open range's id, and the matching end must repeat it. For
					// example, after a start with id 5, an end with id 7 throws.
					nextId = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
					CharacterRun moveFromRange = new CharacterRun();
					moveFromRange.Z(ListKind.MoveFrom);
					moveFromRange.Z(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
					activeField = moveFromRange;
					string rangeName = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810));
					CharacterRun counterpart;
					// Ranges are paired by name with one of the opposite kind through their U
					// fields. Two ranges of the same kind under one name throw. An unpaired range
					// is stored for its partner to find.
					if (entriesByName.TryGetValue(rangeName, out counterpart))
					{
						if (counterpart.Z() == ListKind.MoveFrom)
						{
							throw new IOException();
						}
						counterpart.U = activeField;
						activeField.U = counterpart;
					}
					else
					{
						entriesByName[rangeName] = activeField;
					}
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351922609))
				{
					// The end must match the open range's id and kind, otherwise IOException is
					// thrown. It closes the range by clearing activeField and setting nextId to
					// -1.
					if (activeField == null || XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579)) != nextId || activeField.Z() != ListKind.MoveFrom)
					{
						throw new IOException();
					}
					activeField = null;
					nextId = -1;
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351922570))
				{
					if (activeField != null)
					{
						throw new IOException();
					}
					// Mirror of the move-from start, with MoveTo and the opposite duplicate check.
					nextId = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
					CharacterRun moveToRange = new CharacterRun();
					moveToRange.Z(ListKind.MoveTo);
					moveToRange.Z(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
					activeField = moveToRange;
					string rangeName = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810));
					CharacterRun counterpart;
					if (entriesByName.TryGetValue(rangeName, out counterpart))
					{
						if (counterpart.Z() == ListKind.MoveTo)
						{
							throw new IOException();
						}
						counterpart.U = activeField;
						activeField.U = counterpart;
					}
					else
					{
						entriesByName[rangeName] = activeField;
					}
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351922591))
				{
					// Mirror of the move-from end check.
					if (activeField == null || XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579)) != nextId || activeField.Z() != ListKind.MoveTo)
					{
						throw new IOException();
					}
					activeField = null;
					nextId = -1;
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351924479))
				{
					// Moved content is allowed only inside an open move-from range. Its
					// BookmarkInfo links to activeField, and its children are read with that info
					// as revision.
					if (activeField == null || activeField.Z() != ListKind.MoveFrom)
					{
						throw new IOException();
					}
					appendTarget = null;
					ElementCursor movedCursor = new ElementCursor(this, element);
					DateTime movedOn;
					DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out movedOn);
					BookmarkInfo moveFrom = new BookmarkInfo();
					moveFrom.Z(ListKind.MoveFrom);
					moveFrom.Z(movedOn);
					moveFrom.Z(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
					moveFrom.Z(activeField);
					ReadElements(movedCursor, current, moveFrom);
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351910566))
				{
					// Mirror of the moved-content branch, requiring an open move-to range.
					if (activeField == null || activeField.Z() != ListKind.MoveTo)
					{
						throw new IOException();
					}
					appendTarget = null;
					ElementCursor movedCursor = new ElementCursor(this, element);
					DateTime movedOn;
					DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out movedOn);
					BookmarkInfo moveTo = new BookmarkInfo();
					moveTo.Z(ListKind.MoveTo);
					moveTo.Z(movedOn);
					moveTo.Z(XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
					moveTo.Z(activeField);
					ReadElements(movedCursor, current, moveTo);
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1352035087))
				{
					appendTarget = null;
					// BuildParagraph receives the cursor's footer part and adds nothing to current
					// here.
					BuildParagraph(element, cursor.GetFooterPart());
					cursor.Advance();
					continue;
				}
				else if (name == EmbeddedStrings.GetString(-1351922640))
				{
					// A table is built only when r's top accepts tables. Otherwise node stays null
					// and the element reaches the fallback.
					if (r.Peek().ContainsItem(NodeKind.Table))
					{
						BuildTable(element);
						cursor.Advance();
						continue;
					}
				}
				else if (name == EmbeddedStrings.GetString(-1351925150) || name == EmbeddedStrings.GetString(-1351925119) || name == EmbeddedStrings.GetString(-1351925053) || name == EmbeddedStrings.GetString(-1351922550) || name == EmbeddedStrings.GetString(-1351922372) || name == EmbeddedStrings.GetString(-1351922497))
				{
					skipped = true;
				}
			}

			if (node != null)
			{
				// A node that current does not accept is dropped silently and is not preserved.
				if (current.ContainsItem(((TreeNode2)node).CreateRange()))
				{
					node.Z(revision?.kkm());
					current.Add(node);
				}
			}
			else if (!skipped && options.IsVisible())
			{
				if (cursor.GetSectionElement() != null)
				{
					// In run context the wrapper holds a copy of the section element's properties
					// child, if any, followed by a copy of the element.
					XElement wrapper = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
					XElement sectionProperties = XmlElementExtensions.FirstElementByLocalName(cursor.GetSectionElement(), XName.Get(EmbeddedStrings.GetString(-1351921369), XmlNamespaces.DefaultNamespace.NamespaceName));
					if (sectionProperties != null)
					{
						wrapper.Add(new XElement(sectionProperties));
					}
					wrapper.Add(new XElement(element));
					ReplaceTextValues(wrapper);
					// Each preserved copy passes through ReplaceTextValues and is paired with
					// currentPart before it is wrapped.
					RelationshipAwareElement preserved = new RelationshipAwareElement(currentPart, wrapper);
					DrawingElement drawing = new DrawingElement(document, preserved);
					drawing.Z(revision?.kkm());
					current.Add(drawing);
				}
				else
				{
					XElement copy = new XElement(element);
					ReplaceTextValues(copy);
					RelationshipAwareElement preserved = new RelationshipAwareElement(currentPart, copy);
					DrawingElement drawing = new DrawingElement(document, preserved);
					drawing.Z(revision?.kkm());
					current.Add(drawing);
				}
				hasChanges = true;
			}
			// Clearing this here limits appendTarget to the single element right after an inline
			// note.
			appendTarget = null;
			cursor.Advance();
		}
		// Only the local stack is cleared; target and the nodes added to it remain.
		containers.Clear();
	}
}
