/*
 * Defines list containers that rewrite or wrap nodes as they are attached, a recursive fragment
 * flattener, an XPathNavigator over an XNode tree, and a sibling list that keeps its nodes'
 * neighbour links in step with its order. ItemList<T> keeps items in one Collection<T> and sends
 * every add, insert and remove through InsertItem or RemoveItemAt, which KeyedItemList and
 * ContentList override. DocumentNavigator's position is a node in pwr plus an attribute index in
 * pwq, where -1 means the node itself. SiblingList updates each node's mmp, mmh and mmo on every
 * change. Defining TRACE keeps calls to methods marked Conditional("TRACE") compiled in this file.
 */
#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

internal abstract partial class ItemList<T> : ContainerBase, IEnumerable, IList<T>, ICollection<T>, IEnumerable<T> where T : Node 
{
/// <summary>
/// Passes the parent and allowed kinds to ContainerBase and starts with an empty nrl, which is the
/// only storage for the items.
/// </summary>
internal ItemList(Node parent, params NodeKind[] kinds) : base(parent, kinds) {
nrl = new Collection<T>();
}
/// <summary>
/// Gives the base class the same nrl object, so edits made through the base and reads through this
/// class's indexer see one list.
/// </summary>
protected override IList GetItemList() {
return nrl;
}
public T this[int index] 
{
get { return nrl[index]; }
// The getter reads nrl directly, but the setter goes through this object's non-generic IList
// indexer rather than writing nrl.
set { ((IList)this)[index] = value; }
}
bool ICollection<T>.IsReadOnly { get { return false; } }
/// <summary>
/// Removes only the first match found by IndexOf, using RemoveItemAt so overrides such as
/// ContentList's run first; returns false without throwing when the item is absent.
/// </summary>
public bool Remove(T item) {
int index = IndexOf(item);
if (index > -1) {
RemoveItemAt(index);
return true;
}
return false;
}
/// <summary>
/// Sends the item through InsertItem, so KeyedItemList's duplicate check and ContentList's header
/// handling also apply to direct inserts.
/// </summary>
public void Insert(int index, T item) {
InsertItem(index, item);
}
public int IndexOf(T item) {
return nrl.IndexOf(item);
}
public void CopyTo(T[] array, int arrayIndex) {
nrl.CopyTo(array, arrayIndex);
}
public bool Contains(T item) {
return IndexOf(item) > -1;
}
/// <summary>
/// Appends by inserting at Count, through the same InsertItem path as Insert.
/// </summary>
public void Add(T item) {
InsertItem(Count, item);
}
public IEnumerator<T> GetEnumerator() {
return nrl.GetEnumerator();
}
}
internal sealed class KeyedItemList : ItemList<Element2>
{
internal KeyedItemList(Node parent) : base(parent, new NodeKind[] { NodeKind.awh }) {
}
/// <summary>
/// Scans the items in order and returns the first whose aeno() equals key under ==, or null when
/// none does.
/// </summary>
public Element2 this[NameKey key]
{
get { return this.FirstOrDefault(item => item.aeno() == key); }
}
/// <summary>
/// Keeps keys unique: if an item with the same aeno() is already present, throws
/// InvalidOperationException before base.InsertItem runs, so the list is unchanged. Example: with
/// an item keyed K present, Add of another item keyed K throws.
/// </summary>
protected override void InsertItem(int index, Node item) {
if (this[(item as Element2).aeno()] != null) {
throw new InvalidOperationException(Resources.ixz(766926794));
}
base.InsertItem(index, item);
}
}
internal sealed partial class TreeWalker : Content, ITreeNode {
/// <summary>
/// Lazily expands a fragment sequence: atz items (Block) and aud items (Section) are replaced in
/// place by their own flattened children, to any depth. Tokens and the aur, aus, aut and aup kinds
/// are yielded as new fragments. Every other kind is dropped.
/// </summary>
private IEnumerable<Fragment> Flatten(IEnumerable<Fragment> items, bool replaceTokens) {
foreach (var item in items) {
Fragment result;
switch (item.fic()) {
case NodeKind.atz:
             foreach (var inner in Flatten((item as Block).adtc(), replaceTokens)) {
              yield return inner;
             }
             continue;
        case NodeKind.aud:
            foreach (var inner in Flatten((item as Section).aejs(), replaceTokens))
            {
                yield return inner;
            }
            continue;
        case NodeKind.auq:
            // Only when replaceTokens is false and the token's ugi() is aqi is the token copied
            // with nht(true); every other token becomes a new Span of one space.
            if (!replaceTokens && (item as Token).ugi() == TokenKind.aqi)
            {
                result = item.nht(true);
                break;
            }
            result = new Span(jtf(), ' ');
            break;
        case NodeKind.aur:
        case NodeKind.aus:
        case NodeKind.aut:
        case NodeKind.aup:
            result = item.nht(true);
            break;
        // Unlisted kinds are skipped, so neither they nor their cursors reach the output.
        default:
            continue;
        }
        // The source item's cursor, if any, is carried to the result: the result's cursor has
        // krf() called and then takes the source cursor's oid().
        Cursor cursor = item.fih();
        if (cursor != null)
        {
            Cursor target = result.fih();
            target.krf();
            target.oid(cursor.oid());
        }
        yield return result;
    }
}
}
internal sealed class SectionList : ItemList<Group>
{
internal SectionList(Node parent) : base(parent, new NodeKind[] { NodeKind.axu }) {
}
/// <summary>
/// Special handling applies only while the list is empty; once any item exists, every node goes to
/// base.AttachChild.
/// </summary>
internal override Result AttachChild(Node node, Context context) {
if (Count > 0) {
return base.AttachChild(node, context);
}
// A Group becomes the first item itself after jtf(null) is called on it.
if (node is Group) {
node.jtf(null);
Add(node as Group);
return node.jte();
}
// Fragment, Content and Text2 nodes are wrapped in a new Group, which is added first and then
// given the node through gbp, with a context from the group's jte().lqi().
if (node is Fragment || node is Content || node is Text2) {
Group group = new Group(node.jtf());
Add(group);
return group.gbp(node, group.jte().lqi());
}
// Any other node type is handed on with the caller's context, through kdv().gbp.
return kdv().gbp(node, context);
}
}
internal sealed partial class DocumentNavigator : XPathNavigator {
/// <summary>
/// Replaced by the constructor argument; MoveTo compares this reference to decide whether two
/// navigators share a document.
/// </summary>
private Document document = new Document();
/// <summary>
/// Every name string the navigator returns goes through nameTable.mqx; clones share this same
/// instance.
/// </summary>
private NameTable nameTable = new NameTable();
/// <summary>
/// Rejects a null node and a node whose afap() is not this document. ResetToRoot sets pwq to -1,
/// and pwr is then overwritten, so the navigator starts on the given node itself.
/// </summary>
internal DocumentNavigator(Document document, XNode node) {
          if (node == null)
          {
              throw new ArgumentNullException(Resources.ixz(766549497));
          }
          if (node.afap() != document)
          {
              throw new ArgumentException(Document.tvq);
          }
          pwv(null);
          this.document = document;
          ResetToRoot();
          pwr = node;
           }
           /// <summary>
           /// Copies the position fields rather than sharing them, so moving a clone leaves this
           /// navigator where it was.
           /// </summary>
           private DocumentNavigator(DocumentNavigator other) {
          if (other == null)
          {
              throw new ArgumentNullException(Resources.ixz(766549452));
          }
          pwv(null);
          document = other.document;
          pwr = other.pwr;
          pwq = other.pwq;
          nameTable = other.nameTable;
           }
public override string BaseURI
{
get {
pwv(Resources.ixz(767013115));
return nameTable.mqx(string.Empty);
}
}
public override bool HasAttributes
{
get {
pwv(Resources.ixz(767013115) +
(pwr.mmz().Count > 0).ToString());
return pwr.mmz().Count > 0;
}
}
public override bool HasChildren
{
get {
pwv(Resources.ixz(767013115) + (pwr.afaj().Count > 0).ToString());
return pwr.afaj().Count > 0;
}
}
/// <summary>
/// Any node with no children counts as empty, whatever its type.
/// </summary>
public override bool IsEmptyElement
{
get {
pwv(Resources.ixz(767013115) + (!HasChildren).ToString());
return !HasChildren;
}
}
public override string LocalName
{
get {
// pwq is -1 while on the node itself; any other value indexes pwr.mmz(), so the attribute's name
// is returned.
if (pwq != -1) {
pwv(Resources.ixz(766549463) + pwr.mmz()[pwq].ahoe());
return nameTable.mqx(pwr.mmz()[pwq].ahoe());
}
pwv(Resources.ixz(766549466) + pwr.afbd());
return nameTable.mqx(pwr.afbd());
}
}
public override string Name
{
get {
if (pwq != -1) {
return nameTable.mqx(pwr.mmz()[pwq].ahoe());
}
pwv(Resources.ixz(767013115) + pwr.afbd());
return nameTable.mqx(pwr.afbd());
}
}
public override string NamespaceURI
{
get {
// No namespaces are modelled: this, Prefix, XmlLang and GetNamespace all return empty, and the
// namespace moves return false.
pwv(Resources.ixz(767013115));
return nameTable.mqx(string.Empty);
}
}
public override XmlNameTable NameTable
{
get {
pwv(null);
return nameTable;
}
}
public override XPathNodeType NodeType
{
get {
// An attribute has no node of its own, so an Element with pwq set reports Attribute. Kinds other
// than the four listed throw NotImplementedException.
switch (pwr.afao()) {
case XmlNodeKind.Comment:
pwv(Resources.ixz(767013115) + XPathNodeType.Comment.ToString());
return XPathNodeType.Comment;
case XmlNodeKind.Document:
pwv(Resources.ixz(767013115) + XPathNodeType.Root.ToString());
return XPathNodeType.Root;
case XmlNodeKind.Text:
pwv(Resources.ixz(767013115) + XPathNodeType.Text.ToString());
return XPathNodeType.Text;
case XmlNodeKind.Element:
if (pwq != -1) {
pwv(Resources.ixz(767013115) +
XPathNodeType.Attribute.ToString());
return XPathNodeType.Attribute;
}
pwv(Resources.ixz(767013115) +
XPathNodeType.Element.ToString());
return XPathNodeType.Element;
}
throw new NotImplementedException(Resources.ixz(766549422) +
pwr.afao().ToString());
}
}
public override string Prefix
{
get {
pwv(null);
return nameTable.mqx(string.Empty);
}
}
public override string Value
{
get {
pwv(Resources.ixz(766549405) + pwr.afao().ToString());
switch (pwr.afao()) {
case XmlNodeKind.Comment:
pwv(Resources.ixz(767013115) + (pwr as CommentNode).pwk());
return (pwr as CommentNode).pwk();
case XmlNodeKind.Document:
pwv(Resources.ixz(767013115));
return string.Empty;
case XmlNodeKind.Text:
pwv(Resources.ixz(767013115) + (pwr as TextNode).jjr());
return (pwr as TextNode).jjr();
case XmlNodeKind.Element:
if (pwq != -1) {
pwv(Resources.ixz(767013115) +
pwr.mmz()[pwq].ahol());
return pwr.mmz()[pwq].ahol();
}
// An element with no attribute selected returns pwr.mnd().
return pwr.mnd();
}
throw new NotImplementedException(Resources.ixz(766549422) +
pwr.afao().ToString());
}
}
public override string XmlLang
{
get {
pwv(null);
return nameTable.mqx(string.Empty);
}
}
public override XPathNavigator Clone()
{
pwv(null);
return new DocumentNavigator(this);
}
public override string GetAttribute(string localName, string namespaceURI)
{
pwv(Resources.ixz(766549351) + localName + Resources.ixz(766549360) + namespaceURI);
// Looks the attribute up by local name only; namespaceURI appears only in the pwv message. Returns
// null when absent and never moves the navigator.
Attribute2 attribute = pwr.mmz()[localName];
if (attribute == null) {
pwv(Resources.ixz(766549326));
return null;
}
pwv(Resources.ixz(767013115) + attribute.ahol());
return attribute.ahol();
}
public override string GetNamespace(string name)
{
pwv(Resources.ixz(766549330) + name);
return string.Empty;
}
public override bool IsSamePosition(XPathNavigator other)
{
DocumentNavigator navigator = other as DocumentNavigator;
if (navigator == null) {
pwv(Resources.ixz(766549286));
return false;
}
pwv(Resources.ixz(767013115) + (navigator.pwr == pwr).ToString());
// Both the node reference and the attribute index must match; the pwv message reports only node
// equality. A navigator of any other type never matches.
return navigator.pwr == pwr && navigator.pwq == pwq;
}
public override bool MoveTo(XPathNavigator other)
{
DocumentNavigator navigator = other as DocumentNavigator;
if (navigator == null) {
pwv(Resources.ixz(766549291));
return false;
}
pwv(Resources.ixz(766549274) + navigator.GetHashCode().ToString() +
Resources.ixz(766549748) + navigator.pwr.afbd() + Resources.ixz(766549759) +
navigator.pwq.ToString());
// Position is copied only from a DocumentNavigator over the same document; otherwise false is
// returned and nothing moves.
if (navigator.document != document) {
pwv(Resources.ixz(766549718));
return false;
}
pwr = navigator.pwr;
pwq = navigator.pwq;
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToAttribute(string localName, string namespaceURI)
{
pwv(Resources.ixz(766549351) + localName + Resources.ixz(766549360) + namespaceURI);
// aibb gives the attribute's index, or -1; the namespace argument is ignored.
int index = pwr.mmz().aibb(localName);
if (index == -1) {
pwv(Resources.ixz(766549286));
return false;
}
pwq = index;
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToFirst()
{
// Reaches the parent through mnf(), as MoveToParent does, and moves to its afat(); fails if either
// is null.
if (pwr.mnf() == null) {
pwv(Resources.ixz(766549286));
return false;
}
if (pwr.mnf().afat() == null) {
pwv(Resources.ixz(766549286));
return false;
}
pwr = pwr.mnf().afat();
pwq = -1;
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToFirstAttribute()
{
if (!HasAttributes) {
pwv(Resources.ixz(766549286));
return false;
}
pwq = 0;
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToFirstChild()
{
// mnb() gates the move, and afaj()[0] is the target; pwq is cleared so the new position is the
// child node.
if (!pwr.mnb()) {
pwv(Resources.ixz(766549286));
return false;
}
pwr = pwr.afaj()[0];
pwq = -1;
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToFirstNamespace(XPathNamespaceScope namespaceScope)
{
pwv(null);
return false;
}
public override bool MoveToId(string id)
{
pwv(Resources.ixz(766549665) + id);
// document.aghf resolves the id; on a miss the position is unchanged.
XNode node = document.aghf(id);
if (node == null) {
pwv(Resources.ixz(766549286));
return false;
}
pwr = node;
pwq = -1;
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToNamespace(string name)
{
pwv(Resources.ixz(766549330) + name);
return false;
}
public override bool MoveToNext()
{
// mne() gives the next sibling; the two pwv calls read this node and its sibling before pwr moves.
if (pwr.mne() == null) {
pwv(Resources.ixz(766549286));
return false;
}
pwv(Resources.ixz(766549675) + pwr.mmz(false).jjq());
pwv(Resources.ixz(766549693) + pwr.mne().mmz(false).jjq());
pwr = pwr.mne();
pwq = -1;
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToNextAttribute()
{
pwv(null);
// Stops at the last index. Example: with three attributes, pwq 2 returns false. From pwq -1 it
// moves to 0 whenever any attribute exists; with none, -1 >= -1 returns false.
if (pwq >= (pwr.mmz().Count - 1)) {
pwv(Resources.ixz(766549286));
return false;
}
pwq++;
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToNextNamespace(XPathNamespaceScope namespaceScope)
{
pwv(null);
return false;
}
public override bool MoveToParent()
{
// From an attribute, returns to its owning element by clearing pwq without touching pwr; this path
// makes no pwv call.
if (pwq != -1) {
pwq = -1;
return true;
}
if (pwr.mnf() == null) {
pwv(Resources.ixz(766549286));
return false;
}
pwr = pwr.mnf();
pwv(Resources.ixz(766549698));
return true;
}
public override bool MoveToPrevious()
{
if (pwr.mng() == null) {
pwv(Resources.ixz(766549286));
return false;
}
pwr = pwr.mng();
pwq = -1;
pwv(Resources.ixz(766549698));
return true;
}
public override void MoveToRoot()
{
// Both root moves go to document.aggi() and clear pwq.
pwr = document.aggi();
pwq = -1;
pwv(null);
}
private void ResetToRoot() {
pwv(null);
pwr = document.aggi();
pwq = -1;
}
}
internal sealed partial class SiblingList : IEnumerable, IEnumerable<XNode>, IList<XNode>, ICollection<XNode>
{
/// <summary>
/// twd holds the order; twc is written into each added node's mmo.
/// </summary>
public SiblingList(XNode owner) {
twd = new List<XNode>();
twc = owner;
}
/// <summary>
/// Unlike IndexOf, this throws ArgumentOutOfRangeException when the node is absent, and it compares
/// with == instead of List equality.
/// </summary>
public int this[XNode node] {
get {
int index = IndexOfNode(node);
if (index == -1) {
throw new ArgumentOutOfRangeException(Resources.ixz(766549025),
Resources.ixz(766549044) + node.mmz(false).jjq() +
Resources.ixz(766549049));
}
return index;
}
}
/// <summary>
/// Searches direct members only, matches the whole name and returns the first hit or null.
/// </summary>
public XNode FindLocalByName(string name) {
name = name.ToLower();
for (int i = 0; i < twd.Count; i++) {
// The name is lowered first and compared with each node's lowered name.
if (twd[i].afbd().ToLower() == name) {
return twd[i];
}
}
return null;
}
public int Count { get { return twd.Count; } }
public bool IsReadOnly { get { return false; } }
public XNode this[int index] {
get { return twd[index]; }
set { ReplaceAt(index, value); }
}
public void Add(XNode node) {
AddLast(node);
}
public void Clear() {
// Each node is reset through mna, mmz and mnb with null before the list empties; mmp, mmh and mmo
// are not written here.
foreach (XNode node in twd) {
node.mna(null);
node.mmz(null);
node.mnb(null);
}
twd.Clear();
}
public bool Contains(XNode node) {
return twd.Contains(node);
}
public void CopyTo(XNode[] array, int arrayIndex) {
twd.CopyTo(array, arrayIndex);
}
IEnumerator<XNode> IEnumerable<XNode>.GetEnumerator() {
return twd.GetEnumerator();
}
IEnumerator IEnumerable.GetEnumerator() {
return twd.GetEnumerator();
}
public int IndexOf(XNode node) {
return twd.IndexOf(node);
}
/// <summary>
/// Neighbours are read before twd.Insert. Example: in [A,B], Insert(1,X) sets A.mmh=X, B.mmp=X,
/// X.mmp=A, X.mmh=B. At index Count there is no next; in an empty list both links are null. The
/// self-neighbour checks run after twd.Insert, so when they throw the node is already in twd.
/// </summary>
public void Insert(int index, XNode node) {
XNode next = null;
XNode previous = null;
if (index > 0) {
previous = twd[index - 1];
}
if (index < twd.Count) {
next = twd[index];
}
twd.Insert(index, node);
if (previous != null) {
if (node == previous) {
throw new InvalidProgramException(Resources.ixz(766549473));
}
previous.mmh = node;
}
if (next != null) {
next.mmp = node;
}
node.mmp = previous;
if (next == node) {
throw new InvalidProgramException(Resources.ixz(766549473));
}
node.mmh = next;
node.mmo = twc;
}
public bool Remove(XNode node) {
int index = twd.IndexOf(node);
if (index < 0) {
return false;
}
RemoveAt(index);
return true;
}
/// <summary>
/// Joins the neighbours to each other, then clears the removed node's links and owner. Example:
/// removing index 1 from [A,B,C] sets A.mmh=C and C.mmp=A.
/// </summary>
public void RemoveAt(int index) {
XNode next = null;
XNode previous = null;
XNode removed = twd[index];
if (index > 0) {
previous = twd[index - 1];
}
if (index < twd.Count - 1) {
next = twd[index + 1];
}
twd.RemoveAt(index);
if (previous != null) {
if (next == previous) {
throw new InvalidProgramException(Resources.ixz(766549473));
}
previous.mmh = next;
}
if (next != null) {
next.mmp = previous;
}
removed.mmp = null;
removed.mmh = null;
removed.mmo = null;
}
/// <summary>
/// Depth-first, pre-order search through afaj() when mnb() is true. It tests whether the lowered
/// node name contains name, and name itself is not lowered.
/// </summary>
public static XNode FindDescendantByName(SiblingList list, string name)
{
foreach (XNode node in list) {
if (node.afbd().ToLower().Contains(name))
{
return node;
}
if (node.mnb()) {
XNode found = FindDescendantByName(node.afaj(), name);
if (found != null) {
return found;
}
}
}
return null;
}
/// <summary>
/// Links the new node after the old last one and clears its next link.
/// </summary>
public void AddLast(XNode node) {
XNode previous = null;
if (twd.Count > 0) {
previous = twd[twd.Count - 1];
}
twd.Add(node);
node.mmp = previous;
node.mmh = null;
node.mmo = twc;
if (previous != null) {
if (previous == node) {
throw new InvalidProgramException(Resources.ixz(766549473));
}
previous.mmh = node;
}
}
/// <summary>
/// Searches the whole subtree by substring, unlike FindLocalByName's exact match on one level.
/// </summary>
public XNode FindByName(string name)
{
return FindDescendantByName(this, name);
}
public int IndexOfNode(XNode node) {
for (int i = 0; i < twd.Count; i++) {
if (node == twd[i]) {
return i;
}
}
return -1;
}
/// <summary>
/// Inserts at 0, points the node at the old first node and gives that node a back link.
/// </summary>
public void AddFirst(XNode node) {
XNode next = null;
if (twd.Count > 0) {
next = twd[0];
}
twd.Insert(0, node);
if (node == next) {
throw new InvalidProgramException(Resources.ixz(766549473));
}
node.mmh = next;
node.mmp = null;
node.mmo = twc;
if (next != null) {
next.mmp = node;
}
}
/// <summary>
/// Returns true whenever RemoveAt does not throw; an out-of-range index throws from List&lt;T&gt;.
/// </summary>
public bool RemoveAtIndex(int index) {
RemoveAt(index);
return true;
}
/// <summary>
/// Like Insert, but it overwrites the slot, so the neighbours link to the new node and the replaced
/// node loses its links and owner.
/// </summary>
public void ReplaceAt(int index, XNode node) {
XNode next = null;
XNode previous = null;
XNode replaced = twd[index];
if (index > 0) {
previous = twd[index - 1];
}
if (index < twd.Count - 1) {
next = twd[index + 1];
}
twd[index] = node;
if (previous != null) {
if (node == previous) {
throw new InvalidProgramException(Resources.ixz(766549473));
}
previous.mmh = node;
}
if (next != null) {
next.mmp = node;
}
node.mmp = previous;
if (next == node) {
throw new InvalidProgramException(Resources.ixz(766549473));
}
node.mmh = next;
node.mmo = twc;
replaced.mmp = null;
replaced.mmh = null;
replaced.mmo = null;
}
/// <summary>
/// Lazily yields each member's afbp() in list order.
/// </summary>
public IEnumerable<XNode> Descendants() {
foreach (XNode node in twd) {
foreach (XNode descendant in node.afbp()) {
yield return descendant;
}
}
}
public IEnumerable<XNode> DescendantsNamed(string name) {
foreach (XNode node in twd) {
foreach (XNode descendant in node.afbm(name)) {
yield return descendant;
}
}
}
/// <summary>
/// Yields each member's afaj() in order, one member after another.
/// </summary>
public IEnumerable<XNode> Children() {
foreach (XNode node in twd) {
foreach (XNode child in node.afaj()) {
yield return child;
}
}
}
public IEnumerable<XNode> NamedAxis(string name) {
foreach (var node in twd) {
foreach (var match in node.afbz(name)) {
yield return match;
}
}
}
public IEnumerable<XNode> AllChildren() {
foreach (var node in twd) {
foreach (var child in node.afaj()) {
yield return child;
}
}
}
}
internal sealed class ContentList : ItemList<Content>
{
/// <summary>
/// Used whenever the constructor receives no kinds.
/// </summary>
private static readonly NodeKind[] DefaultKinds = new NodeKind[] {
NodeKind.awk, NodeKind.auw, NodeKind.auv, NodeKind.axn,
};
internal ContentList(Node parent, params NodeKind[] kinds) : base(parent, kinds.Length == 0 ? DefaultKinds : kinds) {
}
/// <summary>
/// As in SectionList, wrapping applies only to the first item. Content is added as is; other types
/// are wrapped in a Header or Region so the list holds only Content, and node.jte() is returned.
/// </summary>
internal override Result AttachChild(Node node, Context context) {
if (Count > 0) {
return base.AttachChild(node, context);
}
if (node is Content) {
Add(node as Content);
return node.jte();
}
if (node is Fragment) {
// When the fragment's aeky() is a Header, a Header from that one's giy(false) receives the
// fragment in its giy() list.
if (node.aeky() is Header) {
Header header = (node.aeky() as Header).giy(false);
node.jtf(null);
header.giy().Add(node as Fragment);
Add(header);
} else {
node.jtf(null);
Add(new Header(node.jtf(), node as Fragment));
}
return node.jte();
}
if (node is Text2) {
// When the text's aeky() is a Group with a Region, copies of both are built: children from
// region.ytx() are added to the region copy, and the text goes into the group copy.
if (node.aeky() is Group && (node.aeky() as Group).aewh() != null) {
Group group = (node.aeky() as Group);
Region region = group.aewh();
Region regionCopy = region.ytx(false);
foreach (Child child in region.ytx()) {
regionCopy.ytx().Add(child);
}
Group groupCopy = group.lpj(false);
regionCopy.ahfl().Add(groupCopy);
node.jtf(null);
groupCopy.lpj().Add(node as Text2);
Add(regionCopy);
} else {
node.jtf(null);
Add(new Region(node.jtf(), new Group(node.jtf(), node as Text2)));
}
return node.jte();
}
if (node is Group) {
// A Group whose aeky() is a Region gets a region copy with that region's ytx() children; otherwise
// a new Region wraps it.
if (node.aeky() is Region) {
Region region = node.aeky() as Region;
Region regionCopy = region.ytx(false);
foreach (Child child in region.ytx()) {
regionCopy.ytx().Add(child);
}
node.jtf(null);
regionCopy.ahfl().Add(node as Group);
Add(regionCopy);
} else {
node.jtf(null);
Add(new Region(node.jtf(), node as Group));
}
return node.jte();
}
return kdv().gbp(node, context);
}
/// <summary>
/// For a Header with an adzo(), the call mirrors InsertItem by passing adzo() to jjg on
/// jtf().afgg() and then calling giy(null), before base removal.
/// </summary>
protected override void RemoveItemAt(int index)
{
Content item = this[index];
if (item is Header) {
Header header = (Header)item;
if (header.adzo() != null) {
header.jtf().afgg().jjg(header.adzo());
header.giy(null);
}
}
base.RemoveItemAt(index);
}
/// <summary>
/// A Header's adzo(), when non-null, is passed to jje before the base insert; RemoveItemAt pairs
/// this with jjg.
/// </summary>
protected override void InsertItem(int index, Node item)
{
if (item is Header) {
Header header = (Header)item;
if (header.adzo() != null) {
header.jtf().afgg().jje(header.adzo());
}
}
base.InsertItem(index, item);
}
}
