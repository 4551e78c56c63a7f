/*
 * Wraps a choice field node, exposing three flag bits of its flags value and a title held in the
 * alternate value. GetKind draws the outline and border into a new ShapeFeature sized from meq(),
 * then the selected item's label. It then clears the existing normal appearance entries and
 * installs the new one. CreateDefault builds a fresh node, and AddChild copies this node into such
 * a default bound to another document.
 */
using System;

internal sealed class ObjectNode2 : ChoiceProperty
{
	private ObjectNode2(HashDictionary node) : base(node)
	{
	}

	public bool GetNodeSet()
	{
		return ((KeyNode) this).HasFlags(262144);
	}

	public void SetFlagTwo(bool value)
	{
		this.SetFlags(value, 262144);
	}

	public bool GetValue()
	{
		// The flag is inverted: true means bit 1 << 22 is clear, and SetFlagFour(true) clears it.
		return !((KeyNode) this).HasFlags(4194304);
	}

	public void SetFlagFour(bool value)
	{
		this.SetFlags(!value, 4194304);
	}

	public override FieldKind EnsureDefaults()
	{
		return FieldKind.Styling;
	}

	public bool HasFlagOne()
	{
		return ((KeyNode) this).HasFlags(2);
	}

	public void SetFlagOne(bool value)
	{
		this.SetFlags(value, 2);
	}

	public string GetTitle()
	{
		return (string) this.ReadAlternateValue();
	}

	public void ValidateName(string value)
	{
		this.WriteAlternateValue(value);
	}

	internal override ClonedObject AddChild(Document4 document)
	{
		fre.u();
		ObjectNode2 clone = CreateDefault();
		ElementExtensions2.AsYhElement(clone).GetEmpty().ApplyValue(document);
		clone.CopyFrom(this);
		return clone;
	}

	internal override void GetKind()
	{
		ShapeFeature appearance = new ShapeFeature(((DeferredBase) this).GetOrCreateResult().ValidateWritable(), new Size2D2(meq().U(), meq().b()));
		Document3 style = appearance.GetStyle();
		style.MarkDirty();
		Rectangle bounds = Rectangle.Z(appearance.GetRoot());
		ShapeDrawingExtensions.DrawOutline(style, bounds, ((ResultBinder) this).GetNodeSet().Z());
		double borderWidth = ((ResultBinder) this).GetNodeSet().omq();
		ShapeDrawingExtensions.Z(style, bounds, ((ResultBinder) this).GetNodeSet().omp(), ((ResultBinder) this).GetNodeSet().omo(), ((ResultBinder) this).GetNodeSet().u(), borderWidth, false, ((ResultBinder) this).GetNodeSet().Z());
		int selectedIndex = this.GetSelectedIndex();
		// An index of -1 means no selection, so only the frame is drawn. The label is also skipped
		// unless both U() and b() of the inset rectangle are positive.
		if (selectedIndex != -1)
		{
			Rectangle inner = ((ResultBinder) this).GetNodeSet().InsetRectangle(bounds, out borderWidth);
			if (inner.U() > 0.0 && inner.b() > 0.0)
			{
				ShapeDrawingExtensions.DrawLabel(style, inner, this.GetItems()[selectedIndex].u(), ((ResultBinder) this).GetNodeSet().krf(), ((ResultBinder) this).GetNodeSet().omr(), Alignment6.Normal, 0.0, false);
			}
		}
		style.Commit(false);
		((AnnotationBase) ((ResultBinder) this).GetNodeSet()).SetAppearanceEntries(AppearanceKind.Normal, null);
		((AnnotationBase) ((ResultBinder) this).GetNodeSet()).SetNormalAppearance(appearance);
	}

	internal static ObjectNode2 Create(HashDictionary node)
	{
		return ElementExtensions2.GetOrCreate((TreeNodeBase) node, () => new ObjectNode2(node));
	}

	internal static ObjectNode2 CreateDefault()
	{
		HashDictionary node = HashDictionary.CreateDefault();
		node.GetFrameOrDefault();
		node[Symbol.bw] = Symbol.xd;
		node[Symbol.vn] = Symbol.p9;
		// Flags start at 131072 (bit 1 << 17), and a new GUID gives each default node its own
		// Symbol.w2 value.
		node[Symbol.kT] = IntegerValue.Create(131072);
		node[Symbol.w2] = StringValue.Z(Guid.NewGuid().ToString());
		node[Symbol.x2] = HashDictionary.CreateDefault();
		return Create(node);
	}
}
