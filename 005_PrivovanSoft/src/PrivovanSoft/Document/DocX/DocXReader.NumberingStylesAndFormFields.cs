/*
 * Reads list numbering, named styles, field instructions, legacy form fields and alternate content
 * chunks from a Word package into the document model held in naj. Numbering is read in one pass
 * over the root's children. Each abstractNum becomes a ListStyle stored in nau under its id, and
 * each num wraps an existing nau entry in a ListFormat stored in nav, so a num whose abstractNum
 * has not been read yet is skipped. The style readers each create a style, fill it from its child
 * elements and register it in naj.Styles, and they return the basedOn id through an out parameter
 * so the caller can link styles later. Form fields are built as typed Field objects whose
 * FormFieldData is then filled from the ffData children.
 */
using System;
using System.Drawing;
using System.Linq;
using System.IO.Packaging;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text; 
using PrivovanSoft.Document.Tables;
#pragma warning disable 1591

namespace PrivovanSoft.Document.DocX
{
internal partial class DocXReader : IDocumentReader
{
/// <summary>
/// Fills one list level from a lvl element. The out parameter c gets the paragraph style named by
/// pStyle only when that id is in nat and is a paragraph style; otherwise it stays null.
/// </summary>
private void nbt(XElement a, ListLevelFormat b, out ParagraphStyle c)
{
c = null;
foreach (XElement el in a.Elements())
{
switch (el.Name.LocalName)
{
case "start":
b.StartAt = DocXProperty.GetValAttr<int>(el, xmlns.w);
break;
case "numFmt":
b.NumberStyle = DocXProperty.GetValAttr<NumberStyle>(el, xmlns.w);
break;
case "lvlText":
string numFmt = DocXProperty.GetValAttr<string>(el, xmlns.w);
// An empty level text leaves NumberFormat as it was, unless a true null attribute is present, in
// which case the literal string "null" is stored.
if (!string.IsNullOrEmpty(numFmt))
{
b.NumberFormat = numFmt;
}
else if (DocXProperty.GetAttr<bool>(el, xmlns.w, "null"))
{
b.NumberFormat = "null";
}
break;
case "pStyle":
string styleId = DocXProperty.GetValAttr<string>(el, xmlns.w);
if (!string.IsNullOrEmpty(styleId) && nat.ContainsKey(styleId))
{
Style style = nat[styleId];
if (style.StyleType == StyleType.Paragraph)
{
c = (ParagraphStyle)style;
}
}
break;
case "restart":
b.RestartAfterLevel = DocXProperty.GetValAttr<int>(el, xmlns.w);
break;
case "isLgl":
b.IsLegal = DocXProperty.GetValAttr<bool>(el, xmlns.w);
break;
case "suff":
b.TrailingCharacter = DocXProperty.GetValAttr<ListTrailingCharacter>(el, xmlns.w);
break;
case "lvlJc":
b.Alignment = DocXProperty.GetValAttr<HorizontalAlignment>(el, xmlns.w);
break;
case "pPr":
// Nested pPr and rPr go to the overloads that fill the level's own paragraph and character
// formats.
this.nbt(el, b.ParagraphFormat);
break;
case "rPr":
this.nbt(el, b.CharacterFormat);
break;
}
}
}

/// <summary>
/// Reads a num element. It needs a non-empty num id and an abstractNumId child that points at a
/// list style already in nau. The new ListFormat is stored in nav and replaces any earlier entry
/// with the same id, and then each matching override child is applied.
/// </summary>
private void tiy(XElement a)
{
string numId = DocXProperty.GetAttr<string>(a, xmlns.w, t.afc(945979094));
if (string.IsNullOrEmpty(numId))
{
return;
}
XElement el1 = Extensions.Element_withoutNS(a, XName.Get("abstractNumId", xmlns.w.NamespaceName));
if (el1 == null)
{
return;
}
string abstractNumId = DocXProperty.GetValAttr<string>(el1, xmlns.w);
if (string.IsNullOrEmpty(abstractNumId) || !nau.ContainsKey(abstractNumId))
{
return;
}
ListFormat listFormat = new ListFormat();
listFormat.Style = nau[abstractNumId];
nav[numId] = listFormat;
foreach (XElement el in Extensions.Elements_withoutNS(a, XName.Get(t.afc(945978767), xmlns.w.NamespaceName)))
{
int idx = DocXProperty.GetAttr<int>(el, xmlns.w, "ilvl");
// Only level indexes 0 through 8 are handled. An ilvl of 9 or -1 is skipped.
if (idx < 0 || idx > 8)
continue;
ListLevelFormat levelFormat = listFormat.ListLevelFormats[idx];
XElement lvl = Extensions.Element_withoutNS(el, XName.Get("lvl", xmlns.w.NamespaceName));
if (lvl != null)
{
ParagraphStyle pStyle;
// The paragraph style returned here is discarded, so level overrides never link a paragraph style
// to a list.
this.nbt(lvl, levelFormat, out pStyle);
}
// The start override is read after the embedded lvl, so its value replaces any start the lvl set.
XElement startEl = Extensions.Element_withoutNS(el, XName.Get(t.afc(945978795), xmlns.w.NamespaceName));
if (startEl != null)
{
levelFormat.StartAt = DocXProperty.GetValAttr<int>(startEl, xmlns.w);
}
}
}

/// <summary>
/// Reads an abstractNum into a new ListStyle. Without a name child, abstractNumId "3" gives the
/// style "customList_3". The dictionary b is shared across the whole numbering pass and maps a
/// numStyleLink value to the abstractNumId that declared it.
/// </summary>
private void nbt(XElement a, Dictionary<string, string> b)
{
string abstractNumId = DocXProperty.GetAttr<string>(a, xmlns.w, "abstractNumId");
if (string.IsNullOrEmpty(abstractNumId))
{
return;
}
XElement el1 = Extensions.Element_withoutNS(a, XName.Get("name", xmlns.w.NamespaceName));
string styleId = el1 == null ? "customList_" + abstractNumId : DocXProperty.GetValAttr<string>(el1, xmlns.w);
ListStyle listStyle = new ListStyle(styleId);
// Resolving points at naj while the style is not in naj.Styles, and it is cleared once the style
// is registered below.
listStyle.Resolving = naj;
nau[abstractNumId] = listStyle;
XElement el3 = Extensions.Element_withoutNS(a, XName.Get("numStyleLink", xmlns.w.NamespaceName));
if (el3 != null)
{
string referenceAbstractNumId = DocXProperty.GetValAttr<string>(el3, xmlns.w);
// For duplicate link ids, the first abstractNum that declares one keeps the mapping.
if (!string.IsNullOrEmpty(referenceAbstractNumId) && !b.ContainsKey(referenceAbstractNumId))
{
b.Add(referenceAbstractNumId, abstractNumId);
}
}
XElement el4 = Extensions.Element_withoutNS(a, XName.Get("styleLink", xmlns.w.NamespaceName));
if (el4 != null)
{
string styleId1 = DocXProperty.GetValAttr<string>(el4, xmlns.w);
// A styleLink can only match a numStyleLink read earlier in the pass. When it matches, the nau
// entry becomes the earlier list style.
if (b.ContainsKey(styleId1))
{
nau[abstractNumId] = nau[b[styleId1]];
}
} 
foreach (XElement el in Extensions.Elements_withoutNS(a, XName.Get("lvl", xmlns.w.NamespaceName)))
{
int idx = DocXProperty.GetAttr<int>(el, xmlns.w, "ilvl");
// NOTE: we are supporting 9 top-level list styles (idx from 0 to 8)
if (idx < 0 || idx > 8)
continue;
ParagraphStyle pStyle;
this.nbt(el, listStyle.ListLevelFormats[idx], out pStyle);

// When a level names a paragraph style, this list style is added to the document styles the first
// time only. The paragraph style then gets a ListFormat at that level; for example, ilvl 2 gives
// ListLevelNumber 2.
if (pStyle != null)
{
if (!naj.Styles.Contains(listStyle))
{
listStyle.Resolving = null;
naj.Styles.AddInternal(listStyle, true);
}

ListFormat listFormat = new ListFormat();
listFormat.Style = listStyle;
listFormat.ListLevelNumber = idx;

pStyle.ListFormat = listFormat;
}
}
}

#region Methods for reading "numbering.xml"
/// <summary>
/// Walks the root children once, in document order. Elements other than abstractNum and num are
/// ignored, and the link mapping lives only for this call.
/// </summary>
private void nbt(XDocument a)
{
var styleLinkMaping = new Dictionary<string, string>();

foreach (XElement xElement in a.Root.Elements())
{
switch (xElement.Name.LocalName)
{
case "abstractNum":
this.nbt(xElement, styleLinkMaping);
break;
case "num":
this.tiy(xElement);
break;
}
}
}
#endregion
#region Methods for reading "styles.xml"
/// <summary>
/// Builds a character style. The placeholder name uses the current style count, so 12 styles give
/// "newStyle12", and a name child replaces it. The out parameter b is null when there is no basedOn
/// element.
/// </summary>
private CharacterStyle nbt(XElement a, out string b)
{
CharacterStyle result = new CharacterStyle("newStyle" + naj.Styles.Count.ToString());
b = null;
foreach (XElement el in a.Elements())
{
switch (el.Name.LocalName)
{
case "name":
result.Name = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "basedOn":
b = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "rPr":
this.nbt(el, result.CharacterFormat);
break;
}
}
naj.Styles.AddInternal(result, true);
return result;
}

/// <summary>
/// Builds a paragraph style. From the pPr reader only the list format is kept, and only when one is
/// returned; the character, section and revision outputs are dropped.
/// </summary>
private ParagraphStyle tjn(XElement a, out string b)
{
ParagraphStyle result = new ParagraphStyle("newStyle" + naj.Styles.Count.ToString());
b = null;
foreach (XElement el in a.Elements())
{
switch (el.Name.LocalName)
{
case "name":
result.Name = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "basedOn":
b = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "rPr":
this.nbt(el, result.CharacterFormat);
break;
case "pPr":
CharacterFormat chFmt; ListFormat listFmt; SectionProperties sep; Revision rev;
this.nbt(el, result.ParagraphFormat, out chFmt, out listFmt, out sep, out rev, (TextFrameFormat)null, (SectionProperties)null);
if (listFmt != null)
{
result.ListFormat = listFmt;
}
break;
}
}
naj.Styles.AddInternal(result, true);
return result;
}

/// <summary>
/// Builds a paragraph style in the same way as tjn, from the same child elements.
/// </summary>
private ParagraphStyle nbu(XElement a, out string b)
{
ParagraphStyle result = new ParagraphStyle("newStyle" + naj.Styles.Count.ToString());
b = null;
foreach (XElement el in a.Elements())
{
switch (el.Name.LocalName)
{
case "name":
result.Name = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "basedOn":
b = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "rPr":
this.nbt(el, result.CharacterFormat);
break;
case "pPr":
CharacterFormat chFmt; ListFormat listFmt; SectionProperties sep; Revision rev;
this.nbt(el, result.ParagraphFormat, out chFmt, out listFmt, out sep, out rev, (TextFrameFormat)null, (SectionProperties)null);
if (listFmt != null)
{
result.ListFormat = listFmt;
}
break;
}
}
naj.Styles.AddInternal(result, true);
return result;
}

/// <summary>
/// Builds a table style. The tcPr element is read into a temporary TableCellProperties, and only
/// its CellFormat is kept.
/// </summary>
private TableStyle tjo(XElement a, out string b)
{
TableStyle result = new TableStyle("newStyle" + naj.Styles.Count.ToString());
b = null;
foreach (XElement el in a.Elements())
{
switch (el.Name.LocalName)
{
case "name":
result.Name = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "basedOn":
b = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "tblPr":
this.nbt(el, result.TableFormat, (FloatingTablePositioning)null);
break;
case "tcPr":
{
TableCellProperties tcp = new TableCellProperties();
this.nbt(el, tcp);
result.CellFormat = tcp.CellFormat;
}
break;
case "trPr":
this.nbt(el, result.RowFormat);
break;
case "rPr":
this.nbt(el, result.CharacterFormat);
break;
case "pPr":
this.nbt(el, result.ParagraphFormat);
break;
case "tblStylePr":
TableStyleFormatType type = DocXProperty.GetAttr<TableStyleFormatType>(el, xmlns.w, "type");
// Only the first conditional format of each type is read, and later tblStylePr elements of the
// same type are ignored.
if (!result.ConditionalFormats.Contains(type))
{
TableStyleFormat fmt = new TableStyleFormat(type);
result.ConditionalFormats.AddOrReplace(fmt);
this.nbt(el, fmt);
}
break;
}
}
naj.Styles.AddInternal(result, true);
return result;
}
#endregion

/// <summary>
/// Each call appends a new section bound to naj at the end of naj.Sections.
/// </summary>
private Section nbt()
{
Section section = new Section(naj);
naj.Sections.Add(section);
return section;
}

/// <summary>
/// Resolves a possibly relative URI against the part nal and returns that part from nak, or null
/// when the package has no such part.
/// </summary>
private PackagePart nbt(Uri a)
{
Uri partUri = PackUriHelper.ResolvePartUri(nal.Uri, a);
if (!nak.PartExists(partUri))
{
return null;
}
return nak.GetPart(partUri);
}

#region Methods for reading "document.xml"
/// <summary>
/// When the xml-namespace attribute read here is empty or missing, spaces are trimmed from both
/// ends, so " a b " becomes "a b". Tabs are not trimmed.
/// </summary>
private Run tja(XElement a)
{
string value = a.Value;
if (string.IsNullOrEmpty(DocXProperty.GetAttr<string>(a, xmlns.xml, t.afc(945972473))))
{
value = value.Trim(' ');
}
Run run = new Run(naj);
run.AddText(value.ToCharArray(), true, true);
return run;
}

/// <summary>
/// Parses the field type from the instruction of a field whose type is still Unset. The first group
/// of adjacent Run inlines is joined and removed, and the first word is parsed case-insensitively
/// as a FieldType.
/// </summary>
private void nbt(Field a)
{
if (a.FieldType != FieldType.Unset || a.InstructionInlines.Count <= 0)
{
return;
}
int i;
StringBuilder instruction = new StringBuilder();
string strInstruction;
CharacterFormat chFmt = null;
for (i = 0; i < a.InstructionInlines.Count; i++)
{
if (a.InstructionInlines[i] is Run)
{
// RemoveAt shifts the following inlines down, so i stays on the first run's slot until a non-Run
// inline or the end is reached.
while (i < a.InstructionInlines.Count && a.InstructionInlines[i] is Run)
{
Run run = (Run)a.InstructionInlines[i];
instruction.Append(run.Chars.ToString());
chFmt = run.CharacterFormat;
a.InstructionInlines.RemoveAt(i);
}
// Only the first group is consumed; runs after a later non-Run inline stay as they are.
break;
}
}

strInstruction = instruction.ToString();

try
{
strInstruction = strInstruction.Trim(' ');
int e = strInstruction.IndexOf(' ');
// A one-word instruction has no space, so the whole text is taken as the name.
if (e == -1)
{
e = strInstruction.Length;
}
var name = strInstruction.Substring(0, e);
a.FieldType = (FieldType)Enum.Parse(typeof(FieldType), name, true);
// If the name matched a FieldType member, "X \o" leaves " \o", with its leading space. If parsing
// fails, the exception is swallowed and the whole trimmed text remains.
strInstruction = strInstruction.Remove(0, name.Length);
}
catch { }

// The leftover text goes back as one run at the removed group's index, using a clone of the last
// removed run's format. When there was no text, nothing is inserted.
if (strInstruction.Length > 0)
{
var run = new Run(naj, strInstruction);
if (chFmt != null)
{
run.CharacterFormat = chFmt.Clone();
}
a.InstructionInlines.Insert(i, run);
}
}

/// <summary>
/// Creates a checkbox field from w14 markup. A checked child without a value counts as false, and
/// when there is no checked child the field's default value is left unchanged.
/// </summary>
private Field tjb(XElement a)
{
bool? value = null;

foreach (var el in a.Elements())
{
if (el.Name.LocalName == "checked")
{
value = DocXProperty.GetValAttr<bool?>(el, xmlns.w14) ?? false;
}
}

var field = new Field(naj, FieldType.FormCheckBox);
if (value.HasValue)
{
((FormCheckBoxData)field.FormData).Value = value.Value;
}
return field;
}

/// <summary>
/// Creates a drop-down field whose selected index comes from the result attribute. Each listEntry
/// adds one item, falling back to a second attribute and then to an empty string, so the item count
/// matches the entry count.
/// </summary>
private Field tjh(XElement a)
{
// Create a new form field.
var field = new Field(naj, FieldType.FormDropDown);
var data = (FormDropDownData)field.FormData;
data.SelectedItemIndex = DocXProperty.GetAttr<int?>(a, xmlns.w, "result");

foreach (var el in a.Elements().Where(e => e.Name.LocalName == "listEntry"))
{
string item = DocXProperty.GetAttr<string>(el, xmlns.w, "val");
if (string.IsNullOrEmpty(item))
{
item = DocXProperty.GetAttr<string>(el, xmlns.w, t.afc(946159449));
}

data.Items.Add(item ?? string.Empty);
}

return field;
}

/// <summary>
/// Creates an empty text form field; the element is not read.
/// </summary>
private Field nbv(XElement a)
{
return new Field(naj, FieldType.FormText);
}

/// <summary>
/// Also creates an empty text form field without reading the element.
/// </summary>
private Field nbw(XElement a)
{
return new Field(naj, FieldType.FormText);
}
#endregion

/// <summary>
/// The size value is halved, so 20 gives 10.0. A later sizeAuto clears it, and whichever of the two
/// comes last wins.
/// </summary>
private void nbt(FormCheckBoxData a, XElement b)
{
foreach (var el in b.Elements())
{
switch (el.Name.LocalName)
{
case "size":
a.Size = DocXProperty.GetValAttr<int>(el, xmlns.w) / 2.0;
break;
case "sizeAuto":
a.Size = null;
break;
case "default":
a.DefaultValue = DocXProperty.GetValAttr<bool>(el, xmlns.w);
break;
case "checked":
a.Value = DocXProperty.GetValAttr<bool>(el, xmlns.w);
break;
default:
break;
}
}
}

/// <summary>
/// Unlike tjh, empty list entries are skipped, so indexes count only the non-empty items.
/// </summary>
private void nbt(FormDropDownData a, XElement b)
{
foreach (var el in b.Elements())
{
switch (el.Name.LocalName)
{
case "result":
a.SelectedItemIndex = DocXProperty.GetValAttr<int>(el, xmlns.w);
break;
case "default":
a.DefaultItemIndex = DocXProperty.GetValAttr<int>(el, xmlns.w);
break;
case "listEntry":
string item = DocXProperty.GetValAttr<string>(el, xmlns.w);
if (!string.IsNullOrEmpty(item))
{
a.Items.Add(item);
}
break;
default: break;
}
}
}

private void nbt(FormTextData a, XElement b)
{
foreach (var el in b.Elements())
{
switch (el.Name.LocalName)
{
case "type":
a.TextType = DocXProperty.GetValAttr<FormTextType>(el, xmlns.w);
break;
case "default":
a.DefaultValue = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "maxLength":
// When maxLength has no value, the length becomes int.MaxValue.
a.MaximumLength = DocXProperty.GetValAttr<int?>(el, xmlns.w) ?? int.MaxValue;
break;
case "format":
a.ValueFormat = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
default:
break;
}
}
}

/// <summary>
/// Collects the shared ffData properties and applies them after the loop, so child order does not
/// matter. The typed data comes from the last checkBox, ddList or textInput child, and null is
/// returned when none of these is present.
/// </summary>
private FormFieldData nbt(Field a, XElement b)
{
string name = null;
// Enabled stays false when the enabled element is absent.
bool enabled = false;
bool calcOnExit = false;
string macroEntry = null;
string macroExit = null;
string helpTextProperty = null;
bool helpTextAuto = false;
string statusTextProperty = null;
bool statusTextAuto = false;
FormFieldData fieldData = null;

foreach (var el in b.Elements())
{
switch (el.Name.LocalName)
{
case "name":
name = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "enabled":
enabled = DocXProperty.GetValAttr<bool>(el, xmlns.w);
break;
case "calcOnExit":
calcOnExit = DocXProperty.GetValAttr<bool>(el, xmlns.w);
break;
case "entryMacro":
macroEntry = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "exitMacro":
macroExit = DocXProperty.GetValAttr<string>(el, xmlns.w);
break;
case "helpText":
helpTextProperty = DocXProperty.GetValAttr<string>(el, xmlns.w);
string hlp = DocXProperty.GetAttr<string>(el, xmlns.w, "type");
// The auto-entry flag is set only when the type attribute equals this exact string.
if (!string.IsNullOrEmpty(hlp) && hlp == "_Ref155243100")
{
helpTextAuto = true;
}
break;
case "statusText":
statusTextProperty = DocXProperty.GetValAttr<string>(el, xmlns.w);
string sts = DocXProperty.GetAttr<string>(el, xmlns.w, "type");
if (!string.IsNullOrEmpty(sts) && sts == "_Ref155243100")
{
statusTextAuto = true;
}
break;
case "checkBox":
fieldData = new FormCheckBoxData(a);
this.nbt(fieldData as FormCheckBoxData, el);
break;
case "ddList":
fieldData = new FormDropDownData(a);
this.nbt(fieldData as FormDropDownData, el);
break;
case "textInput":
fieldData = new FormTextData(a);
this.nbt(fieldData as FormTextData, el);
break;
}
}

if (fieldData != null)
{
fieldData.Name = name;
fieldData.Enabled = enabled;
fieldData.CalculateOnExit = calcOnExit;
fieldData.EntryMacro = macroEntry;
fieldData.ExitMacro = macroExit;
fieldData.HelpText = helpTextProperty;
fieldData.IsHelpTextAutoEntry = helpTextAuto;
fieldData.StatusText = statusTextProperty;
fieldData.IsStatusTextAutoEntry = statusTextAuto;
}

return fieldData;
}

/// <summary>
/// Loads an alternate content chunk named by a relationship id into its own DocumentCore. It
/// returns null when the id is missing, the relationship does not exist, no LoadOptions match the
/// target's extension, or loading throws.
/// </summary>
private DocumentCore tiz(XElement a)
{
var id = DocXProperty.GetAttr<string>(a, xmlns.r, t.afc(946309772));

if (string.IsNullOrEmpty(id))
{
return null;
}

DocumentCore altChunk = null;

if (nam != null && nam.RelationshipExists(id))
{
var relationship = nam.GetRelationship(id);
LoadOptions opts = LoadOptions.GetOptionsByExtension(relationship.TargetUri.OriginalString, null);

if (opts != null)
{
if (relationship.TargetMode == System.IO.Packaging.TargetMode.Internal)
{
// An internal target is read from the package part's stream.
using (var stream = this.nbt(relationship.TargetUri).GetStream())
{
try
{
altChunk = DocumentCore.Load(stream, opts);
}
catch { }
}
}
else if (relationship.TargetUri.IsAbsoluteUri && relationship.TargetUri.IsFile)
{
try
{
// Only a file inside the folder of the document being read is opened.
string path = System.IO.Path.GetFullPath(relationship.TargetUri.LocalPath);
// The separator is part of the prefix check, so with the folder C:\docs, C:\docs\a.rtf passes but
// C:\docs2\a.rtf does not.
if (documentFolder != null && path.StartsWith(documentFolder + System.IO.Path.DirectorySeparatorChar, StringComparison.Ordinal))
altChunk = DocumentCore.Load(path, opts);
}
catch { }
}
}

// The id is recorded whenever the relationship exists, whether or not the chunk loaded.
if (nai.PreserveUnsupportedFeatures)
{
nap.Add(id);
}
}

return altChunk;
}
}
}
