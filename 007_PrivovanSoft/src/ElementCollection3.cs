/*
 * Exposes entry dictionaries stored in a tree under the annotations dictionary's OT array as a
 * list of KeyNode objects, and builds a single-pass list of CellStyleBuilder objects for a
 * document model. ElementCollection3 descends through each ax child array and yields the leaves
 * whose bw entry is xd. Attach and Detach link or unlink a dictionary in that tree, and each Add
 * method places a new object on a page, attaches it at the root and gives it a unique pw name. A
 * version counter, raised by Attach and Detach, makes an enumeration still in progress throw once
 * the tree changes under it. ResultEnumerator creates one builder per selected table node when it
 * is constructed, then acts as its own enumerator over that fixed list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComVisible(false)]
internal sealed class ElementCollection3 : ListBase<KeyNode>, IList, ICollection, IEnumerable, IList<KeyNode>, ICollection<KeyNode>, IEnumerable<KeyNode>
{
	private Document4 document;

	private string name;

	/// <summary>
	/// Raised by Attach and Detach. GetEnumeratorCore compares its snapshot against this value
	/// before each yield.
	/// </summary>
	private int version;

	internal ElementCollection3(Document4 document)
	{
		this.document = document;
	}

	[SpecialName]
	internal override TreeNodeBase GetOwnerCore()
	{
		throw new NotSupportedException();
	}

	private protected override int GetCount()
	{
		// Nothing is cached, so each call walks the whole tree and can throw if the tree changes
		// during the walk.
		return System.Linq.Enumerable.Count<KeyNode>(GetEnumeratorCore());
	}

	private protected override bool IsReadOnlyCore()
	{
		return false;
	}

	internal NodeList2 GetChildArray()
	{
		HashDictionary form = ElementExtensions2.AsYhElement((DeferredBase)document.GetAnnotations());
		// Null when the annotations give no dictionary or it has no resolvable OT array.
		// Enumeration then yields nothing.
		return (NodeList2)(form == null ? null : DictionaryChain.GetResolvedValue(form, Symbol.OT, true, ValueKind.Array));
	}

	public KeyNode this[string name]
	{
		get
		{
			string fullName = name;
			// Linear, ordinal match on the full name. Returns the first hit or null, so with
			// duplicate names the later entries cannot be reached here.
			return System.Linq.Enumerable.FirstOrDefault<KeyNode>(this, delegate(KeyNode field)
			{
				return string.Equals(fullName, field.GetFullName());
			});
		}
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	/// <summary>
	/// Depth-first in array order. An entry with an ax array is an inner node: only its descendants
	/// are yielded, never the entry itself. An entry without ax is yielded only if its bw is xd,
	/// and any other entry is skipped.
	/// </summary>
	private static IEnumerable<KeyNode> EnumerateKids(NodeList2 kids)
	{
		if (kids == null)
		{
			yield break;
		}
		for (int i = 0; i < kids.Count; i++)
		{
			HashDictionary kid = (HashDictionary)ValueHelpers.Z(kids, i, ValueKind.Dictionary);
			if (DictionaryChain.GetResolvedValue(kid, Symbol.ax, true, ValueKind.Array) is NodeList2 nestedKids)
			{
				foreach (KeyNode field in EnumerateKids(nestedKids))
				{
					yield return field;
				}
			}
			else if (DictionaryChain.GetValueOrDefault<Symbol>(kid, Symbol.bw, Symbol.Empty).Equals(Symbol.xd))
			{
				yield return KeyNode.Create(kid);
			}
		}
	}

	internal static IEnumerable<KeyNode> EnumerateChildren(HashDictionary field)
	{
		// A null dictionary, or one without an ax array, gives an empty sequence rather than null.
		if (!((field != null ? DictionaryChain.GetResolvedValue(field, Symbol.ax, true, ValueKind.Array) : null) is NodeList2 kids))
		{
			return System.Array.Empty<KeyNode>();
		}
		return EnumerateKids(kids);
	}

	private protected override IEnumerable<KeyNode> GetEnumeratorCore()
	{
		// The iterator body runs lazily, so this snapshot is taken at the first MoveNext, not when
		// the method is called.
		int expectedVersion = version;
		foreach (KeyNode field in EnumerateKids(GetChildArray()))
		{
			// The check runs before each yield, so a change made after the last element was handed
			// out does not throw.
			if (expectedVersion != version)
			{
				throw ExceptionFactory.InvalidStateDefault();
			}
			yield return field;
		}
	}

	private protected override void SetItemCore(int index, KeyNode item)
	{
		throw new NotSupportedException();
	}

	private protected override void RemoveAtCore(int index)
	{
		KeyNode field = this[index];
		// If mes() gives a container whose Z() collection accepts the removal, nothing else
		// happens. Otherwise the field gets EnsureDefaults, and a signature also sets annotations
		// Z(0).
		if (field.mes() != null && field.mes().Z().Remove(field))
		{
			return;
		}
		field.EnsureDefaults();
		if (field is SignatureField)
		{
			document.GetAnnotations().Z(0);
		}
	}

	internal void Detach(HashDictionary field)
	{
		// Raised first, so any running enumeration fails at its next step.
		version++;
		HashDictionary parent;
		// Climbs from the field toward the root, unlinking each node from its parent, and stops
		// once a parent still has a yielded leaf below it. Example: root holds A, and A holds B
		// and C. Detaching B leaves C under A, so the loop stops. Detaching C then leaves A with
		// no leaves, so A is removed from the root array too.
		while (true)
		{
			if (!(DictionaryChain.GetResolvedValue(field, Symbol.My, true, ValueKind.Dictionary) is HashDictionary parentNode))
			{
				NodeList2 fields = GetChildArray();
				if (fields != null)
				{
					fields.Remove(((ClonableNode)field).GetEmpty());
					if (fields.Count == 0)
					{
						// When the root array becomes empty, the g entry of the document's root
						// dictionary is dropped.
						document.GetRootDictionary().Remove(Symbol.g);
					}
				}
				break;
			}
			field.Remove(Symbol.My);
			parent = parentNode;
			// A parent without an ax array counts as empty, so the climb continues to it.
			if (DictionaryChain.GetResolvedValue(parent, Symbol.ax, true, ValueKind.Array) is NodeList2 kids)
			{
				kids.Remove(((ClonableNode)field).GetEmpty());
				if (System.Linq.Enumerable.Any<KeyNode>(EnumerateKids(kids)))
				{
					break;
				}
			}
			field = parent;
		}
	}

	/// <summary>
	/// With a parent, the ax array is created on demand, the field is listed only once, and My is
	/// pointed at the parent. Without a parent, annotations get Z(true) and the field is added once
	/// to the root OT array. Repeated calls therefore add no duplicates.
	/// </summary>
	internal void Attach(HashDictionary field, HashDictionary parent)
	{
		version++;
		if (parent != null)
		{
			NodeList2 kids = DictionaryChain.GetResolvedValue(parent, Symbol.ax, true, ValueKind.Array) as NodeList2;
			if (kids == null)
			{
				kids = NodeList2.GetEmpty();
				parent[Symbol.ax] = kids;
			}
			if (!kids.Contains(((ClonableNode)field).GetEmpty()))
			{
				kids.Add(((ClonableNode)field).GetEmpty());
			}
			field[Symbol.My] = ((ClonableNode)parent).GetEmpty();
			return;
		}
		document.GetAnnotations().Z(true);
		if (!this.GetChildArray().Contains(((ClonableNode)field).GetEmpty()))
		{
			this.GetChildArray().Add(((ClonableNode)field).GetEmpty());
		}
	}

	/// <summary>
	/// Tries prefix+1, prefix+2 and so on, returning the first name no entry uses. Example: with
	/// "/DC1" and "/DC2" present, "/DC" gives "/DC3". If only "/DC2" exists, it gives "/DC1". Each
	/// try walks the whole tree.
	/// </summary>
	private StringValue GenerateUniqueName(string prefix)
	{
		int counter = 0;
		int num;
		string text;
		do
		{
			num = ++counter;
			text = $"{prefix}{num}";
		}
		while (System.Linq.Enumerable.Any<KeyNode>(GetEnumeratorCore(), (KeyNode field) => string.Equals(field.GetFullName(), text)));
		return StringValue.Z(text);
	}

	/// <summary>
	/// All positioned Add methods follow one order: reject a null page, build the box from offset
	/// and size, add the object to the page's parent collection, attach it at the root, name it,
	/// then set position, flag and styles, and call Release last.
	/// </summary>
	public TextField AddCurve(RotatedElement table, double x, double y, double width, double height)
	{
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		BoundingBox pos = BoundingBox.FromOffsetSize(x, y, new Size2D2(width, height));
		TextField field = TextField.CreateDefault();
		table.GetParent().Add(field);
		Attach(ElementExtensions2.AsYhElement((DeferredBase)field), null);
		ElementExtensions2.AsYhElement((DeferredBase)field)[Symbol.pw] = GenerateUniqueName("/DC");
		field.Z(pos);
		field.SetFlagFour(true);
		field.GetNodeSet().Z(new ColorValue(TypedValue.GetRoot(), 0.75));
		field.GetNodeSet().Z(FontMatch.CourierBold);
		field.GetNodeSet().u(12.0);
		field.GetNodeSet().Release();
		return field;
	}

	/// <summary>
	/// Same sequence as AddCurve with prefix "/RB". Styling here uses Hf values and the primary
	/// label.
	/// </summary>
	public TextNode3 AddSurface(RotatedElement table, double x, double y, double width, double height)
	{
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		BoundingBox pos = BoundingBox.FromOffsetSize(x, y, new Size2D2(width, height));
		TextNode3 field = TextNode3.CreateDefault();
		table.GetParent().Add(field);
		Attach(ElementExtensions2.AsYhElement((DeferredBase)field), null);
		ElementExtensions2.AsYhElement((DeferredBase)field)[Symbol.pw] = GenerateUniqueName("/RB");
		field.Z(pos);
		((KeyNode)field).SetFlagFour(true);
		((StyledObject)field).GetNodeSet().u(Hf.Z);
		((StyledObject)field).GetNodeSet().Z(Hf.C);
		((AnnotationBase)((StyledObject)field).GetNodeSet()).SetLabel(NameToken.PrimaryName);
		((StyledObject)field).GetNodeSet().Release();
		return field;
	}

	/// <summary>
	/// Same sequence with prefix "/TX", Courier at 12.
	/// </summary>
	public ObjectNode2 AddSolid(RotatedElement table, double x, double y, double width, double height)
	{
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		BoundingBox pos = BoundingBox.FromOffsetSize(x, y, new Size2D2(width, height));
		ObjectNode2 field = ObjectNode2.CreateDefault();
		table.GetParent().Add(field);
		Attach(ElementExtensions2.AsYhElement((DeferredBase)field), null);
		ElementExtensions2.AsYhElement((DeferredBase)field)[Symbol.pw] = GenerateUniqueName("/TX");
		((ClonedObject)field).Z(pos);
		((KeyNode)field).SetFlagFour(true);
		((ResultBinder)field).GetNodeSet().Z(FontMatch.Courier);
		((ResultBinder)field).GetNodeSet().u(12.0);
		((AnnotationBase)((ResultBinder)field).GetNodeSet()).Release();
		return field;
	}

	/// <summary>
	/// Same sequence with prefix "/CB", Courier at 12.
	/// </summary>
	public ItemGroup AddBeam(RotatedElement table, double x, double y, double width, double height)
	{
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		BoundingBox pos = BoundingBox.FromOffsetSize(x, y, new Size2D2(width, height));
		ItemGroup field = ItemGroup.CreateDefault();
		table.GetParent().Add(field);
		Attach(ElementExtensions2.AsYhElement((DeferredBase)field), null);
		ElementExtensions2.AsYhElement((DeferredBase)field)[Symbol.pw] = GenerateUniqueName("/CB");
		((ClonedObject)field).Z(pos);
		field.SetFlagFour(true);
		((ResultBinder)field).GetNodeSet().Z(FontMatch.Courier);
		((ResultBinder)field).GetNodeSet().u(12.0);
		((AnnotationBase)((ResultBinder)field).GetNodeSet()).Release();
		return field;
	}

	/// <summary>
	/// Unlike the other Add methods, this one takes its name from the collection's current name
	/// instead of a prefixed counter.
	/// </summary>
	public DiagramShape AddLabel(RotatedElement table, double x, double y, double width, double height)
	{
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		BoundingBox pos = BoundingBox.FromOffsetSize(x, y, new Size2D2(width, height));
		DiagramShape field = DiagramShape.CreateDefault();
		table.GetParent().Add(field);
		Attach(ElementExtensions2.AsYhElement((DeferredBase)field), null);
		// Existing entries that share the current name, or none when the name is blank.
		KeyNode[] array = (!string.IsNullOrWhiteSpace(GetName()) ? System.Linq.Enumerable.ToArray<KeyNode>(System.Linq.Enumerable.Where<KeyNode>(GetEnumeratorCore(), (KeyNode item) => string.Equals(item.GetFullName(), GetName()))) : System.Array.Empty<KeyNode>());
		bool flag = System.Linq.Enumerable.Any<KeyNode>(array, (KeyNode item) => !(item is DiagramShape));
		string text;
		// An entry joins the existing name only if entries with that name exist and all of them
		// are DiagramShape. Example: name "Choice" with two DiagramShape entries gives "Choice".
		// If one "Choice" entry is another type, the result is "ROption1", or the next free
		// number.
		if (array.Length != 0 && !flag)
		{
			new NameToken(array.Length.ToString());
			text = GetName();
		}
		else
		{
			new NameToken(Symbol.FromText(EmbeddedStrings.GetString(-1352016283)));
			// A blank name or a clash with a different type forces a generated name. Otherwise the
			// current name is used even when nothing carries it yet.
			if (string.IsNullOrWhiteSpace(GetName()) || flag)
			{
				int counter = 0;
				while (true)
				{
					string candidate = (text = "ROption" + ++counter);
					if (!System.Linq.Enumerable.Any<KeyNode>(GetEnumeratorCore(), (KeyNode item) => string.Equals(item.GetFullName(), candidate)))
					{
						break;
					}
				}
			}
			else
			{
				text = GetName();
			}
		}
		field.Z(pos);
		((AnnotationBase)((StyledObject)field).GetNodeSet()).SetLabel(NameToken.PrimaryName);
		((KeyNode)field).SetFlagFour(true);
		((KeyNode)field).ValidateName(text);
		((StyledObject)field).GetNodeSet().Release();
		return field;
	}

	public SignatureField AddWorkplane()
	{
		SignatureField field = SignatureField.CreateNew();
		// Placed on the first page with a zero-size rectangle. First throws
		// InvalidOperationException when the document has no pages.
		System.Linq.Enumerable.First<RotatedElement>(document.GetPageCollection()).GetParent().Add(field);
		Attach(ElementExtensions2.AsYhElement((DeferredBase)field), null);
		document.GetAnnotations().Z(1);
		ElementExtensions2.AsYhElement((DeferredBase)field)[Symbol.pw] = GenerateUniqueName("/SG");
		field.Z(0.0, 0.0, 0.0, 0.0);
		((AnnotationBase)field.GetNodeSet()).Release();
		return field;
	}

	/// <summary>
	/// Like AddWorkplane, but on the given page at the given box, with prefix "/SG" and annotations
	/// Z(1).
	/// </summary>
	public SignatureField AddPlane(RotatedElement table, double x, double y, double width, double height)
	{
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		BoundingBox pos = BoundingBox.FromOffsetSize(x, y, new Size2D2(width, height));
		SignatureField field = SignatureField.CreateNew();
		table.GetParent().Add(field);
		Attach(ElementExtensions2.AsYhElement((DeferredBase)field), null);
		document.GetAnnotations().Z(1);
		ElementExtensions2.AsYhElement((DeferredBase)field)[Symbol.pw] = GenerateUniqueName("/SG");
		((ClonedObject)field).Z(pos);
		field.SetFlagFour(true);
		((AnnotationBase)field.GetNodeSet()).Release();
		return field;
	}

	/// <summary>
	/// Same sequence as the other positioned Add methods, with prefix "/Sig" and Courier at 12.
	/// </summary>
	public TextField3 AddPoint(RotatedElement table, double x, double y, double width, double height)
	{
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		BoundingBox pos = BoundingBox.FromOffsetSize(x, y, new Size2D2(width, height));
		TextField3 field = TextField3.CreateNew();
		table.GetParent().Add(field);
		Attach(ElementExtensions2.AsYhElement((DeferredBase)field), null);
		ElementExtensions2.AsYhElement((DeferredBase)field)[Symbol.pw] = GenerateUniqueName("/Sig");
		((ClonedObject)field).Z(pos);
		((KeyNode)field).SetFlagFour(true);
		((ResultBinder)field).GetNodeSet().Z(FontMatch.Courier);
		((ResultBinder)field).GetNodeSet().u(12.0);
		((AnnotationBase)((ResultBinder)field).GetNodeSet()).Release();
		return field;
	}

	public void UpdateGroups()
	{
		foreach (RotatedElement page in document.GetPageCollection())
		{
			foreach (ClonedObject item in page.GetParent())
			{
				// Every item on a page, field or not, gets fL set to the page dictionary in
				// WithReadOnly(true) form.
				ElementExtensions2.AsYhElement((DeferredBase)item)[Symbol.fL] = ElementExtensions2.AsYhElement((DeferredBase)page).WithReadOnly(true);
				if (item is KeyNode field)
				{
					// The last dictionary WalkParents yields for the field is attached at the
					// root. Attach skips entries already listed, so rerunning this adds no
					// duplicates.
					Attach(System.Linq.Enumerable.Last<HashDictionary>(DictionaryChain.WalkParents(ElementExtensions2.AsYhElement((DeferredBase)field), true)), null);
				}
			}
		}
		document.GetAnnotations().Z(0);
	}
}
internal sealed class ResultEnumerator : IEnumerable<CellStyleBuilder>, IEnumerable, IEnumerator<CellStyleBuilder>, IEnumerator, IDisposable
{
	private System.Collections.Generic.List<CellStyleBuilder> items;

	private bool disposed;

	private bool option;

	private int position;

	private CellStyleBuilder current;

	/// <summary>
	/// Reset runs before the list is filled, so enumeration starts at position -1.
	/// </summary>
	public ResultEnumerator(DocumentModel document, bool option)
	{
		items = new System.Collections.Generic.List<CellStyleBuilder>();
		disposed = false;
		this.option = option;
		Reset();
		System.Collections.Generic.Dictionary<GradedSet, int?[]>[] maps = new System.Collections.Generic.Dictionary<GradedSet, int?[]>[2]
		{
			new System.Collections.Generic.Dictionary<GradedSet, int?[]>(),
			new System.Collections.Generic.Dictionary<GradedSet, int?[]>()
		};
		// Root-level items of every RootGroup share one pair of maps, while each ItemGroup2 gets a
		// fresh pair, so builders share map state only within the same scope.
		foreach (RootGroup item in document.Context2())
		{
			Collect(item.Items(), maps);
			foreach (ItemGroup2 item2 in item.Groups())
			{
				Collect(item2.Items(), new System.Collections.Generic.Dictionary<GradedSet, int?[]>[2]
				{
					new System.Collections.Generic.Dictionary<GradedSet, int?[]>(),
					new System.Collections.Generic.Dictionary<GradedSet, int?[]>()
				});
			}
		}
	}

	/// <summary>
	/// Past the end, each call still raises position, returns false and nulls Current. Only Reset
	/// allows another pass.
	/// </summary>
	public bool MoveNext()
	{
		position++;
		if (position >= items.Count)
		{
			this.current = null;
			return false;
		}
		current = items[position];
		return true;
	}

	public void Reset()
	{
		position = -1;
		current = null;
	}

	public CellStyleBuilder Current => current;

	object IEnumerator.Current => current;

	/// <summary>
	/// Runs once, guarded by disposed. The finalizer path only sets the flag and leaves builders
	/// untouched.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				// Each builder's output is cleared and null is passed to its context's Z.
				foreach (CellStyleBuilder item in this.items)
				{
					item.GetOutput().Clear();
					item.GetContext().Z((CellStyleBuilder)null);
				}
			}
			disposed = true;
		}
	}

	void IDisposable.Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Returns this, so all enumerations share one position. A foreach also disposes the enumerator
	/// when it ends, which clears every builder's output.
	/// </summary>
	IEnumerator<CellStyleBuilder> IEnumerable<CellStyleBuilder>.GetEnumerator()
	{
		return this;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}

	private void Collect(ScopeList scope, System.Collections.Generic.Dictionary<GradedSet, int?[]>[] maps)
	{
		// Keeps only Table nodes from scope.Z(true, ...) whose TertiaryLink().C() is true.
		foreach (ControlNode item in System.Linq.Enumerable.Where<TreeNode2>(scope.Z(true, new NodeKind[] { NodeKind.Table }), (TreeNode2 node) => (node as ControlNode).TertiaryLink().C()))
		{
			// A builder left on the node from an earlier pass has its output cleared before it is
			// replaced.
			if (item.Extra() != null)
			{
				item.Extra().GetOutput().Clear();
			}
			CellStyleBuilder builder = new CellStyleBuilder(item, maps, option);
			item.SetExtra(builder);
			items.Add(builder);
		}
	}

	~ResultEnumerator()
	{
		Dispose(false);
	}
}
