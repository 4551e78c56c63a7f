/// <summary>
/// Builds nine-level list definitions from a static table of prebuilt templates, one slot per
/// ListMarker value. It also holds several small supporting types: a context base that swaps a
/// render state's handler for keyed or indexed forms, a record wrapper, two text-encoding option
/// holders, a node whose values sit in a property store, an arc record of eight 16-bit fields,
/// default-value holders, and a layout class for drawings on a worksheet. GradedSet takes its cells
/// from a template at construction, resolves lookups level by level and falls back to its parent
/// list. SegmentLayout keeps a rectangle and two cell anchors in step: FindAnchor turns a rectangle
/// into anchors, and MeasureSpan turns anchors back into a rectangle.
/// </summary>
internal sealed class GradedSet : Binding
{
	/// <summary>
	/// Per-level hanging offset for levels 0 to 8, passed to Shading().b by the numbered factories.
	/// The bullet factories use a fixed -18 instead.
	/// </summary>
	private static readonly double[] HangingIndents = new double[9] { -18.0, -21.6, -25.2, -32.4, -39.6, -46.8, -54.0, -61.2, -72.0 };

	/// <summary>
	/// Per-level left position paired with HangingIndents by index. For example, level 2 gets 61.2
	/// with a hanging offset of -25.2.
	/// </summary>
	private static readonly double[] LeftIndents = new double[9] { 18.0, 39.6, 61.2, 86.4, 111.6, 136.8, 162.0, 187.2, 216.0 };

	/// <summary>
	/// One prebuilt set per ListMarker value, filled by the static constructor before any instance
	/// exists. The public constructor reads its starting cells and default name from here.
	/// </summary>
	private static GradedSet[] templates;

	/// <summary>
	/// The level cells of this set, created with this set as their context so that each cell can
	/// reach its owning list.
	/// </summary>
	private CellCollection cells;

	static GradedSet()
	{
		// The length follows the number of ListMarker names, so (int)marker indexes the matching
		// slot in the public constructor.
		templates = new GradedSet[System.Enum.GetNames(typeof(ListMarker)).Length];
		templates[0] = CreateMixedBullets();
		templates[1] = CreateFirstBullets();
		templates[2] = CreateSecondBullets();
		templates[3] = CreateThirdBullets();
		templates[4] = CreateFourthBullets();
		templates[5] = CreateFifthBullets();
		templates[6] = CreateLowerLetterParenList();
		templates[7] = CreateDecimalList();
		templates[8] = CreateDecimalParenList();
		templates[9] = CreateUpperRomanList();
		templates[10] = CreateUpperLetterList();
		templates[11] = CreateLowerLetterList();
		templates[12] = CreateLowerRomanList();
		templates[0] = CreateMixedBullets();
		templates[0] = CreateMixedBullets();
	}

	public GradedSet(string name, ListMarker marker)
	{
		// The marker is cast to int to pick its template, so the marker's numeric value must fall
		// inside the array.
		GradedSet template = templates[(int)marker];
		// The new collection is built from the template's items but bound to this set as its
		// context, not to the template.
		cells = new CellCollection(template.GetItems(), (Context)this);
		// A null or empty name falls back to the template's own name, read through klb().
		this.Z(string.IsNullOrEmpty(name) ? template.klb() : name);
	}

	internal GradedSet(string name)
	{
		// Used by the template factories. The factories start from a fresh collection and then
		// style each level themselves.
		cells = new CellCollection((Context)this);
		this.Z(name);
	}

	/// <summary>
	/// Every level gets bullet layout, a tab after the marker, a hanging offset of -18 and an
	/// indent growing by 36 per level. The caption and border-text pairs then repeat with a period
	/// of three: levels 0, 3 and 6 share one pair, levels 1, 4 and 7 another, and levels 2, 5 and 8
	/// a third.
	/// </summary>
	private static GradedSet CreateMixedBullets()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351952804));
		// The indent starts at 36 and is raised after each cell, so level 0 sits at 36, level 1 at
		// 72 and level 8 at 324.
		double indent = 36.0;
		foreach (Cell2 cell in set.GetItems())
		{
			cell.SetLayout(BorderStyle2.Bullet);
			cell.SetAlignment(HorizontalAlign.Left);
			cell.SetKind(ILineStyle.Tab);
			cell.SetColumns(1);
			cell.SetScale(18.0);
			cell.SetOpacity(0.0);
			cell.SetBold(false);
			// b takes the hanging offset and Z the left position, the same roles that
			// HangingIndents and LeftIndents play in the numbered factories.
			cell.Shading().b(-18.0);
			cell.Shading().Z(indent);
			indent += 36.0;
		}
		// Each caption is set together with the matching text on the cell's Border(), so both must
		// change as a pair.
		set.GetItems()[0].SetCaption(EmbeddedStrings.GetString(-1351951336));
		set.GetItems()[0].Border().SetAllTexts(EmbeddedStrings.GetString(-1351906285));
		set.GetItems()[3].SetCaption(EmbeddedStrings.GetString(-1351951336));
		set.GetItems()[3].Border().SetAllTexts(EmbeddedStrings.GetString(-1351906285));
		set.GetItems()[6].SetCaption(EmbeddedStrings.GetString(-1351951336));
		set.GetItems()[6].Border().SetAllTexts(EmbeddedStrings.GetString(-1351906285));
		set.GetItems()[1].SetCaption(EmbeddedStrings.GetString(-1352123986));
		set.GetItems()[1].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905941));
		set.GetItems()[4].SetCaption(EmbeddedStrings.GetString(-1352123986));
		set.GetItems()[4].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905941));
		set.GetItems()[7].SetCaption(EmbeddedStrings.GetString(-1352123986));
		set.GetItems()[7].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905941));
		set.GetItems()[2].SetCaption(EmbeddedStrings.GetString(-1351952926));
		set.GetItems()[2].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905806));
		set.GetItems()[5].SetCaption(EmbeddedStrings.GetString(-1351952926));
		set.GetItems()[5].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905806));
		set.GetItems()[8].SetCaption(EmbeddedStrings.GetString(-1351952926));
		set.GetItems()[8].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905806));
		return set;
	}

	/// <summary>
	/// Uses the same geometry as CreateMixedBullets, but one caption and border-text pair is
	/// applied to all nine levels.
	/// </summary>
	private static GradedSet CreateFirstBullets()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351951343));
		double indent = 36.0;
		foreach (Cell2 cell in set.GetItems())
		{
			cell.SetLayout(BorderStyle2.Bullet);
			cell.SetAlignment(HorizontalAlign.Left);
			cell.SetKind(ILineStyle.Tab);
			cell.SetColumns(1);
			cell.SetScale(18.0);
			cell.SetOpacity(0.0);
			cell.SetBold(false);
			cell.Shading().b(-18.0);
			cell.Shading().Z(indent);
			indent += 36.0;
		}
		for (int level = 0; level < 9; level++)
		{
			set.GetItems()[level].SetCaption(EmbeddedStrings.GetString(-1352123986));
			set.GetItems()[level].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905941));
		}
		return set;
	}

	/// <summary>
	/// Same geometry as CreateFirstBullets with a different single marker pair on every level.
	/// </summary>
	private static GradedSet CreateSecondBullets()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351951299));
		double indent = 36.0;
		foreach (Cell2 cell in set.GetItems())
		{
			cell.SetLayout(BorderStyle2.Bullet);
			cell.SetAlignment(HorizontalAlign.Left);
			cell.SetKind(ILineStyle.Tab);
			cell.SetColumns(1);
			cell.SetScale(18.0);
			cell.SetOpacity(0.0);
			cell.SetBold(false);
			cell.Shading().b(-18.0);
			cell.Shading().Z(indent);
			indent += 36.0;
		}
		for (int level = 0; level < 9; level++)
		{
			set.GetItems()[level].SetCaption(EmbeddedStrings.GetString(-1351952926));
			set.GetItems()[level].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905806));
		}
		return set;
	}

	/// <summary>
	/// Same geometry as the other bullet sets. It shares its border text with CreateSecondBullets
	/// but has its own caption.
	/// </summary>
	private static GradedSet CreateThirdBullets()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351951319));
		double indent = 36.0;
		foreach (Cell2 cell in set.GetItems())
		{
			cell.SetLayout(BorderStyle2.Bullet);
			cell.SetAlignment(HorizontalAlign.Left);
			cell.SetKind(ILineStyle.Tab);
			cell.SetColumns(1);
			cell.SetScale(18.0);
			cell.SetOpacity(0.0);
			cell.SetBold(false);
			cell.Shading().b(-18.0);
			cell.Shading().Z(indent);
			indent += 36.0;
		}
		for (int level = 0; level < 9; level++)
		{
			set.GetItems()[level].SetCaption(EmbeddedStrings.GetString(-1351951277));
			set.GetItems()[level].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905806));
		}
		return set;
	}

	/// <summary>
	/// Same as CreateThirdBullets apart from the caption string.
	/// </summary>
	private static GradedSet CreateFourthBullets()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351951288));
		double indent = 36.0;
		foreach (Cell2 cell in set.GetItems())
		{
			cell.SetLayout(BorderStyle2.Bullet);
			cell.SetAlignment(HorizontalAlign.Left);
			cell.SetKind(ILineStyle.Tab);
			cell.SetColumns(1);
			cell.SetScale(18.0);
			cell.SetOpacity(0.0);
			cell.SetBold(false);
			cell.Shading().b(-18.0);
			cell.Shading().Z(indent);
			indent += 36.0;
		}
		for (int level = 0; level < 9; level++)
		{
			set.GetItems()[level].SetCaption(EmbeddedStrings.GetString(-1351951241));
			set.GetItems()[level].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905806));
		}
		return set;
	}

	/// <summary>
	/// Same as CreateThirdBullets apart from the caption string.
	/// </summary>
	private static GradedSet CreateFifthBullets()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351951252));
		double indent = 36.0;
		foreach (Cell2 cell in set.GetItems())
		{
			cell.SetLayout(BorderStyle2.Bullet);
			cell.SetAlignment(HorizontalAlign.Left);
			cell.SetKind(ILineStyle.Tab);
			cell.SetColumns(1);
			cell.SetScale(18.0);
			cell.SetOpacity(0.0);
			cell.SetBold(false);
			cell.Shading().b(-18.0);
			cell.Shading().Z(indent);
			indent += 36.0;
		}
		for (int level = 0; level < 9; level++)
		{
			set.GetItems()[level].SetCaption(EmbeddedStrings.GetString(-1351951209));
			set.GetItems()[level].Border().SetAllTexts(EmbeddedStrings.GetString(-1351905806));
		}
		return set;
	}

	private static GradedSet CreateLowerLetterParenList()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351951220));
		// Lower-letter numbering with the parenthesized caption set. CreateLowerLetterList uses
		// the same style with the plain caption set.
		ApplyParenthesizedLevels(set, BorderStyle2.LowerLetter);
		return set;
	}

	/// <summary>
	/// Styles all nine levels with the given numbering style. Scale is set to 0 here, where the
	/// bullet sets use 18, and indents come from the two static tables by level. Each level gets
	/// its own caption string, so captionIds must keep exactly nine entries to match the loop and
	/// the tables. Unlike the bullet factories, this does not call SetBold.
	/// </summary>
	private static void ApplyNumberedLevels(GradedSet set, BorderStyle2 style)
	{
		int[] captionIds = new int[9] { -1351923795, -1351951188, -1351951199, -1351951151, -1351951108, -1351951130, -1351950577, -1351950541, -1351950510 };
		for (int level = 0; level < 9; level++)
		{
			Cell2 cell = set.GetItems()[level];
			cell.SetLayout(style);
			cell.SetAlignment(HorizontalAlign.Left);
			cell.SetKind(ILineStyle.Tab);
			cell.SetColumns(1);
			cell.SetScale(0.0);
			cell.SetOpacity(0.0);
			cell.SetCaption(EmbeddedStrings.GetString(captionIds[level]));
			cell.Shading().b(HangingIndents[level]);
			cell.Shading().Z(LeftIndents[level]);
		}
	}

	/// <summary>
	/// Identical to ApplyNumberedLevels except for the caption strings. This lets one numbering
	/// style appear in both caption forms with the same indents, as the decimal and lower-letter
	/// sets do.
	/// </summary>
	private static void ApplyParenthesizedLevels(GradedSet set, BorderStyle2 style)
	{
		int[] captionIds = new int[9] { -1351950480, -1351950490, -1351950437, -1351950453, -1351950410, -1351950432, -1351950391, -1351950355, -1351950836 };
		for (int level = 0; level < 9; level++)
		{
			Cell2 cell = set.GetItems()[level];
			cell.SetLayout(style);
			cell.SetAlignment(HorizontalAlign.Left);
			cell.SetKind(ILineStyle.Tab);
			cell.SetColumns(1);
			cell.SetScale(0.0);
			cell.SetOpacity(0.0);
			cell.SetCaption(EmbeddedStrings.GetString(captionIds[level]));
			cell.Shading().b(HangingIndents[level]);
			cell.Shading().Z(LeftIndents[level]);
		}
	}

	private static GradedSet CreateDecimalList()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351950806));
		ApplyNumberedLevels(set, BorderStyle2.Decimal);
		return set;
	}

	private static GradedSet CreateDecimalParenList()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351950764));
		ApplyParenthesizedLevels(set, BorderStyle2.Decimal);
		return set;
	}

	private static GradedSet CreateUpperRomanList()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351950726));
		ApplyNumberedLevels(set, BorderStyle2.UpperRoman);
		return set;
	}

	private static GradedSet CreateUpperLetterList()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351950696));
		ApplyNumberedLevels(set, BorderStyle2.UpperLetter);
		return set;
	}

	private static GradedSet CreateLowerLetterList()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351950660));
		ApplyNumberedLevels(set, BorderStyle2.LowerLetter);
		return set;
	}

	private static GradedSet CreateLowerRomanList()
	{
		GradedSet set = new GradedSet(EmbeddedStrings.GetString(-1351950688));
		ApplyNumberedLevels(set, BorderStyle2.LowerRoman);
		return set;
	}

	public GradedSet GetParent()
	{
		// The `as` cast yields null when kla() returns nothing or returns a binding that is not a
		// GradedSet. Callers in this class check for null before recursing.
		return (object)kla() as GradedSet;
	}

	public void AddChild(GradedSet child)
	{
		// Passes the argument to kle, the same base call CloneWithContext uses to link a clone to
		// its resolved parent.
		kle((Binding)child);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override AcKind NodeKind()
	{
		return AcKind.List;
	}

	public CellCollection GetItems()
	{
		return cells;
	}

	public override bool Equals(object other)
	{
		// The type test comes first, so a null or foreign object returns false before any cell is
		// read.
		if (!(other is GradedSet))
		{
			return false;
		}
		if ((object)this == other)
		{
			return true;
		}
		GradedSet set = (GradedSet)other;
		// Levels are compared pairwise by index. The first unequal pair ends the test, so order
		// matters and a reordered copy is unequal.
		for (int index = 0; index < 9; index++)
		{
			if (!cells[index].Equals((object)set.cells[index]))
			{
				return false;
			}
		}
		// Reference equality covers the case where both parents are null as well as a shared
		// parent.
		if ((object)GetParent() == (object)set.GetParent())
		{
			return true;
		}
		// Otherwise the parents are compared recursively with this same method. A null parent on
		// this side with a non-null one on the other returns false.
		return GetParent() != null && GetParent().Equals((object)set.GetParent());
	}

	/// <summary>
	/// Maps the incoming node onto this set's matching part, then asks the getter for a value
	/// there. If the getter fails, the same node and getter are tried on the parent, and so on up
	/// the chain. result is reset to default first, so a full miss returns false with the default
	/// value.
	/// </summary>
	internal override bool TryResolve<T1>(BoundNode node, CacheGetter<T1> getter, out T1 result, params object[] args)
	{
		result = default(T1);
		BoundNode target;
		if (node is Cell2)
		{
			// A cell maps to this set's cell with the same id, so the id must be below the
			// collection's size.
			target = GetItems()[((Cell2)node).GetId()];
		}
		else
		{
			// A non-cell node reaches its level through the id of its context cell. A
			// CacheSettings node then maps to that cell's Border() and any other node to its
			// Shading().
			int id = (node.GetContext() as Cell2).GetId();
			Cell2 cell = GetItems()[id];
			target = ((!(node is CacheSettings)) ? cell.Shading() : cell.Border());
		}
		if (getter(target, out result, args))
		{
			return true;
		}
		return GetParent() != null && GetParent().TryResolve<T1>(node, getter, out result, args);
	}

	/// <summary>
	/// Creates a set with this set's name and a collection built from this set's items, bound to
	/// the clone. No parent is set here; CloneWithContext adds it.
	/// </summary>
	internal override Binding CloneNode()
	{
		GradedSet clone = new GradedSet(klb());
		clone.cells = new CellCollection(GetItems(), (Context)clone);
		return clone;
	}

	/// <summary>
	/// Resolves the parent through the resolver before cloning. The clone is then registered on the
	/// resolver target's jkj() collection, linked to the resolved parent with kle, and stored in
	/// resolver.Mappings() under this set. With no parent, kle receives null.
	/// </summary>
	internal override Binding CloneWithContext(ReferenceResolver resolver)
	{
		Binding parent = null;
		if (GetParent() != null)
		{
			parent = resolver.Resolve((Binding)GetParent());
		}
		Binding clone = ((Binding)this).CloneNode();
		resolver.GetTarget().jkj().Z(clone, true);
		clone.kle(parent);
		resolver.Mappings()[(Binding)this] = clone;
		return clone;
	}

	internal override void Invalidate()
	{
		// The base invalidation runs first, and then every cell is notified through
		// OnContextChanged.
		base.Invalidate();
		foreach (Cell2 cell in cells)
		{
			cell.OnContextChanged();
		}
	}
}
/// <summary>
/// Pairs a render state with a name-to-number map. It can hand the state a different handler form
/// through GetKeyed or AsIndexed.
/// </summary>
internal abstract class ContextBase
{
	protected RenderState source;

	protected System.Collections.Generic.Dictionary<string, double> values;

	internal ContextBase(RenderState state, System.Collections.Generic.Dictionary<string, double> initialValues)
	{
		source = state;
		// The dictionary is kept by reference, so the caller's later edits show through GetValues.
		values = initialValues;
	}

	internal ContextBase(RenderState state)
		: this(state, new System.Collections.Generic.Dictionary<string, double>())
	{
	}

	public RenderState GetSource()
	{
		return source;
	}

	public System.Collections.Generic.IDictionary<string, double> GetValues()
	{
		return values;
	}

	public bool IsKeyedForm()
	{
		return this is ValueHolder;
	}

	/// <summary>
	/// Returns this object when it is already a ValueHolder with the same flags. Otherwise it
	/// builds a new holder on the same state and installs it with SetHandler. The values of this
	/// object are not passed to the new holder, and callers must continue with the returned object.
	/// </summary>
	public ValueHolder GetKeyed(HandlerFlags flags)
	{
		if (this is ValueHolder && ((ValueHolder)this).GetSource() == flags)
		{
			return (ValueHolder)this;
		}
		ValueHolder holder = new ValueHolder(source, flags);
		source.SetHandler((ContextBase)holder);
		return holder;
	}

	/// <summary>
	/// Follows the same pattern as GetKeyed: it returns this object if it is already indexed, or
	/// installs and returns a fresh ShapeCollection2 on the same state.
	/// </summary>
	public ShapeCollection2 AsIndexed()
	{
		if (this is ShapeCollection2)
		{
			return (ShapeCollection2)this;
		}
		ShapeCollection2 shapes = new ShapeCollection2(source);
		source.SetHandler((ContextBase)shapes);
		return shapes;
	}
}
internal sealed class SizedRecord2 : BinaryBlob
{
	/// <summary>
	/// Looked up by name once at type initialization and shared by every instance through both
	/// constructors.
	/// </summary>
	private static ErrorRecord Descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985890));

	/// <summary>
	/// Only the id and reader reach the base constructor; record and binding are not read here.
	/// </summary>
	public SizedRecord2(int id, System.IO.BinaryReader reader, BiffRecord record, Binding2 binding)
		: base(SizedRecord2.Descriptor, id, reader)
	{
	}

	public SizedRecord2(object[] values)
		: base(SizedRecord2.Descriptor)
	{
		SetValues(values);
	}

	/// <summary>
	/// When values[1] is non-null, the result is values[3] unboxed as ushort, so values[3] must
	/// hold a boxed ushort or the cast throws InvalidCastException. For example, values[1] set and
	/// values[3] = (ushort)20 gives 20. When values[1] is null, the result is 8.
	/// </summary>
	protected override int MatchArguments(object[] values, object[] arguments, int count)
	{
		if (values[1] != null)
		{
			return (ushort)values[3];
		}
		return 8;
	}
}
internal sealed class TextEncodingOptions : FileHandler
{
	/// <summary>
	/// Encodes as UTF-8 with no preamble, because of base(false), while reporting 1252 as its
	/// CodePage.
	/// </summary>
	private sealed class LegacyCodePageEncoding : System.Text.UTF8Encoding
	{
		public override int CodePage => 1252;

		public LegacyCodePageEncoding()
			: base(false)
		{
		}
	}

	/// <summary>
	/// One shared instance serves as the starting encoding of every TextEncodingOptions object.
	/// </summary>
	private static readonly LegacyCodePageEncoding DefaultEncoding = new LegacyCodePageEncoding();

	private System.Text.Encoding encoding;

	private bool emitBom;

	public TextEncodingOptions()
	{
		// Registering the code-pages provider makes legacy code pages available through
		// Encoding.GetEncoding. It runs on every construction, before the default encoding is set.
		System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
		SetTextEncoding((System.Text.Encoding)DefaultEncoding);
		SetEmitBom(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override IStreamSerializer GetFormatInfo()
	{
		// Returns a new RtfWriter on each call.
		return new RtfWriter();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetFormatName()
	{
		return EmbeddedStrings.GetString(-1352084532);
	}

	/// <summary>
	/// Returns the encoding set through SetTextEncoding. It cannot be null, because the constructor
	/// sets a default and the setter rejects null.
	/// </summary>
	public System.Text.Encoding GetSourcePath()
	{
		return encoding;
	}

	public void SetTextEncoding(System.Text.Encoding value)
	{
		// A null value throws ArgumentNullException with no parameter name and leaves the current
		// encoding in place.
		if (value == null)
		{
			throw new System.ArgumentNullException();
		}
		encoding = value;
	}

	public bool GetEmitBom()
	{
		return emitBom;
	}

	public void SetEmitBom(bool value)
	{
		emitBom = value;
	}
}
/// <summary>
/// Keeps its values in PropertyStore under fixed keys rather than in fields, except for the
/// counter.
/// </summary>
internal sealed class ConfigurableNode2 : Node, hd, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity, IChangeTracker
{
	private readonly PageCounter counter;

	public ConfigurableNode2(DocumentContext context, string name = null)
		: base(context, KeyNames.g, name, ElementFlags2.Replaced)
	{
		// The counter is built from the context once and never replaced.
		counter = new PageCounter(context.DSFgZ());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AsyncOperation GetStoreHandle()
	{
		return counter?.I7FgZ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Title()
	{
		return PropertyStore.u((NodeBase)this, PropertyKeys.qA);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Title(string value)
	{
		PropertyStore.Z((NodeBase)this, PropertyKeys.qA, value, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Description()
	{
		return PropertyStore.Z((NodeBase)this, PropertyKeys.x);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Description(string value)
	{
		PropertyStore.Z((NodeBase)this, PropertyKeys.x, value, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabled()
	{
		return PropertyStore.mti((NodeBase)this, PropertyKeys.cA);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsEnabled(bool value)
	{
		PropertyStore.Z((NodeBase)this, PropertyKeys.cA, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		return PropertyStore.Z((NodeBase)this, PropertyKeys.xA);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Label(string value)
	{
		PropertyStore.Z((NodeBase)this, PropertyKeys.xA, value, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		// The value is stored as a string, which the setter writes with value.ToString(). The
		// getter passes that string and GetRowCount() to StringUtil.Z, so Width pairs with the
		// counter's first row count.
		return StringUtil.Z(PropertyStore.Z((NodeBase)this, PropertyKeys.V), GetRowCount());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Width(int value)
	{
		PropertyStore.Z((NodeBase)this, PropertyKeys.V, value.ToString(), false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Height()
	{
		// Mirrors Width, but pairs the stored string with GetColumnCount().
		return StringUtil.Z(PropertyStore.Z((NodeBase)this, PropertyKeys.f), GetColumnCount());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Height(int value)
	{
		PropertyStore.Z((NodeBase)this, PropertyKeys.f, value.ToString(), false);
	}

	public int GetRowCount()
	{
		// Falls back to 0 when counter is null.
		return counter?.GetFirstRowCount() ?? 0;
	}

	public int GetColumnCount()
	{
		return counter?.GetSecondRowCount() ?? 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IDocument Background()
	{
		// Always returns null, as ContentWindow does.
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IWindow ContentWindow()
	{
		return null;
	}

	protected override bool SupportsSelection()
	{
		return false;
	}

	internal override void OnInitialized()
	{
		base.OnInitialized();
		// After base initialization, the current value under the qA key, the same key Title()
		// reads, is pushed through UpdateName.
		UpdateName(PropertyStore.Z((NodeBase)this, PropertyKeys.qA));
	}

	/// <summary>
	/// value only gates the update: null does nothing. The URI is built from Title(), not from
	/// value, and bound to the counter through PropertyStore.
	/// </summary>
	internal void UpdateName(string value)
	{
		if (value != null)
		{
			ParsedUri uri = new ParsedUri(Title());
			PropertyStore.Z((NodeBase)this, (BindingTarget)counter, uri);
		}
	}
}
/// <summary>
/// Holds eight 16-bit fields of an arc record. ReadFields, WriteFields and AppendDescription all
/// use the same order: second point Y and X, first point Y and X, then bottom, right, top and left.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_ARC, Options = 11u)]
internal sealed class CompactBounds : BinaryRecord6
{
	private short rectBottom;

	private short rectRight;

	private short rectTop;

	private short rectLeft;

	private short point2Y;

	private short point2X;

	private short point1Y;

	private short point1X;

	public CompactBounds()
	{
	}

	public short Type()
	{
		// Returns rectBottom. WriteFields and AppendDescription use it in the bottom slot.
		return rectBottom;
	}

	public void RectBottom(short value)
	{
		rectBottom = value;
	}

	public short Size()
	{
		// Returns rectRight, which fills the right slot in WriteFields and AppendDescription.
		return rectRight;
	}

	public void RectRight(short value)
	{
		rectRight = value;
	}

	public short RectTop()
	{
		return rectTop;
	}

	public void RectTop(short value)
	{
		rectTop = value;
	}

	public short RectLeft()
	{
		return rectLeft;
	}

	public void RectLeft(short value)
	{
		rectLeft = value;
	}

	public short Point2Y()
	{
		return point2Y;
	}

	public void Point2Y(short value)
	{
		point2Y = value;
	}

	public short Point2X()
	{
		return point2X;
	}

	public void Point2X(short value)
	{
		point2X = value;
	}

	public short Point1Y()
	{
		return point1Y;
	}

	public void Point1Y(short value)
	{
		point1Y = value;
	}

	public short Point1X()
	{
		return point1X;
	}

	public void Point1X(short value)
	{
		point1X = value;
	}

	/// <summary>
	/// Float-to-short casts truncate toward zero, so 12.7 becomes 12 and -3.9 becomes -3.
	/// Coordinates outside the short range do not survive this conversion.
	/// </summary>
	public void SetFromBounds(SkiaSharp.SKRect rect, SkiaSharp.SKPoint start, SkiaSharp.SKPoint end)
	{
		Point2Y((short)end.Y);
		Point2X((short)end.X);
		Point1Y((short)start.Y);
		Point1X((short)start.X);
		RectBottom((short)rect.Bottom);
		RectRight((short)rect.Right);
		RectTop((short)rect.Top);
		RectLeft((short)rect.Left);
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		// The stream order must match WriteFields after its base call, or the fields shift on a
		// round trip.
		Point2Y(reader.ReadInt16());
		Point2X(reader.ReadInt16());
		Point1Y(reader.ReadInt16());
		Point1X(reader.ReadInt16());
		RectBottom(reader.ReadInt16());
		RectRight(reader.ReadInt16());
		RectTop(reader.ReadInt16());
		RectLeft(reader.ReadInt16());
	}

	public override void WriteFields(System.IO.BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write(Point2Y());
		writer.Write(Point2X());
		writer.Write(Point1Y());
		writer.Write(Point1X());
		writer.Write(this.Type());
		writer.Write(Size());
		writer.Write(RectTop());
		writer.Write(RectLeft());
	}

	protected override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351793659) + Point2Y().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793611) + Point2X().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793627) + Point1Y().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793581) + Point1X().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793599) + this.Type().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793556) + Size().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793510) + RectTop().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793526) + RectLeft().ToString());
	}
}
internal static class DefaultStyles2
{
	/// <summary>
	/// Static and not readonly, so an assignment anywhere changes the default for every reader.
	/// </summary>
	public static string DefaultName = StringTable.O9;

	public static IResolver DefaultBrush = RuleSets.NodeRuleBJ;

	public static INode DefaultFont = PropertyDefaults.PropertyDefault085;

	public static DisplayMode2 DefaultMode = DisplayMode2.Initial;
}
internal static class FallbackDefaults3
{
	/// <summary>
	/// Same as DefaultStyles2: public mutable statics initialized once from shared tables.
	/// </summary>
	public static string DefaultLabel = StringTable.S;

	public static string[] DefaultTags = new string[1] { StringTable.L };

	public static IResolver DefaultColor = QueryExtensions.AsDeferred(RuleSets.ScaleRule);

	public static INode DefaultFontSet = PropertyDefaults.PropertyDefault165;

	public static DisplayMode2 DefaultAlignment = DisplayMode2.None;
}
internal abstract class SegmentLayout
{
	private ImageCollection owner;

	private int index;

	/// <summary>
	/// Taken as valid only when both its width and height are positive. Otherwise GetBounds derives
	/// it from the anchors.
	/// </summary>
	private DoubleRect bounds;

	private Compression2 style;

	private CacheKey minAnchor;

	private CacheKey maxAnchor;

	/// <summary>
	/// Snapshots of the anchors taken when bounds was last computed from them. They are compared
	/// with the live anchors to detect changes.
	/// </summary>
	private CacheKey cachedMinAnchor;

	private CacheKey cachedMaxAnchor;

	internal RenderState host;

	internal SegmentLayout(ImageCollection owner, int index)
	{
		this.owner = owner;
		this.index = index;
	}

	internal SegmentLayout(ImageCollection owner, int index, DoubleRect bounds)
	{
		this.owner = owner;
		this.index = index;
		this.bounds = bounds;
	}

	public ImageCollection GetOwner()
	{
		return owner;
	}

	public void SetOwner(ImageCollection value)
	{
		owner = value;
	}

	/// <summary>
	/// A positive-size rectangle is returned as stored. Otherwise the rectangle is recomputed only
	/// when either anchor differs from its snapshot, using CacheKey's Equals through object.Equals.
	/// New snapshots are then taken with the copying constructor. If the anchors are unchanged, the
	/// stored empty rectangle is returned as it is.
	/// </summary>
	public DoubleRect GetBounds()
	{
		if (bounds.Width() > 0.0 && bounds.Height() > 0.0)
		{
			return bounds;
		}
		if (!object.Equals(cachedMinAnchor, GetMinAnchor()) || !object.Equals(cachedMaxAnchor, GetMaxAnchor()))
		{
			bounds = ComputeBounds();
			cachedMinAnchor = new CacheKey(GetMinAnchor());
			cachedMaxAnchor = new CacheKey(GetMaxAnchor());
		}
		return bounds;
	}

	/// <summary>
	/// Stores the rectangle and then rebuilds both anchors from it. With a zero-size value, the
	/// GetBounds call inside RecalculateAnchors may first replace it using the existing anchors.
	/// </summary>
	public void SetBounds(DoubleRect value)
	{
		bounds = value;
		RecalculateAnchors();
	}

	internal int GetIndex()
	{
		return index;
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	public Compression2 GetStyle()
	{
		return style;
	}

	public void SetStyle(Compression2 value)
	{
		style = value;
	}

	public CacheKey GetMinAnchor()
	{
		return minAnchor;
	}

	public void SetMinAnchor(CacheKey value)
	{
		minAnchor = value;
	}

	public CacheKey GetMaxAnchor()
	{
		return maxAnchor;
	}

	public void SetMaxAnchor(CacheKey value)
	{
		maxAnchor = value;
	}

	public void Refresh()
	{
		// Removes the item at the stored index from the owner, so index must match this layout's
		// position there.
		owner.RemoveItem(index);
	}

	/// <summary>
	/// Unlike SetBounds, this leaves the anchors unchanged.
	/// </summary>
	internal void SetCachedBounds(DoubleRect value)
	{
		bounds = value;
	}

	/// <summary>
	/// Requires start to precede end. The start column (source khm) and start row (target khm) may
	/// not exceed the end's. On a shared column the start offset may not exceed the end offset, and
	/// on a shared row the same holds for the limit. For example, start column 3 at offset 500 and
	/// end column 3 at offset 200 fails the second check. The style and anchors are set only after
	/// all checks pass.
	/// </summary>
	internal void Initialize(Compression2 value, CacheKey start, CacheKey end)
	{
		string prefix = EmbeddedStrings.GetString(-1351976050);
		if (start.GetSource().khm() > end.GetSource().khm() || start.GetTarget().khm() > end.GetTarget().khm())
		{
			throw new ConfigException(prefix + EmbeddedStrings.GetString(-1351976019));
		}
		if (start.GetSource().khm() == end.GetSource().khm() && start.GetOffset() > end.GetOffset())
		{
			throw new ConfigException(prefix + EmbeddedStrings.GetString(-1351976424));
		}
		if (start.GetTarget().khm() == end.GetTarget().khm() && start.GetLimit() > end.GetLimit())
		{
			throw new ConfigException(prefix + EmbeddedStrings.GetString(-1351976345));
		}
		SetStyle(value);
		SetMinAnchor(start);
		SetMaxAnchor(end);
	}

	/// <summary>
	/// Scales start and end by 12700 into units. It walks the items, each sized at JiFgC() times
	/// scale. With scale 260 and widths of 10, each item spans 2600. A start of 0.3 gives 3810,
	/// which lands in item 1 at offset 1210. A end of 0.5 gives 6350, which lands in item 2 at
	/// offset 1150. Offsets are rounded by Convert.ToInt64.
	/// </summary>
	private static void FindAnchor(IndexedList items, int count, double start, double end, double scale, out int startIndex, out int endIndex, out long startOffset, out long endOffset)
	{
		int position = 0;
		double offset = 0.0;
		double size = 0.0;
		double startUnits = start * 12700.0;
		double endUnits = end * 12700.0;
		startIndex = (endIndex = 0);
		startOffset = (endOffset = 0L);
		while (position < count)
		{
			size = (double)items.GetItem(position).JiFgC() * scale;
			if (startUnits - offset < size)
			{
				startIndex = position;
				startOffset = System.Convert.ToInt64(startUnits - offset);
				break;
			}
			position++;
			offset += size;
		}
		// The end search resumes from the start item without resetting offset, so both anchors
		// share one running total.
		while (position < count)
		{
			size = (double)items.GetItem(position).JiFgC() * scale;
			if (endUnits - offset < size)
			{
				endIndex = position;
				endOffset = System.Convert.ToInt64(endUnits - offset);
				break;
			}
			position++;
			offset += size;
		}
		// Also reached when the start search runs past the end, so an out-of-range start or end
		// throws the same exception.
		if (position == count)
		{
			throw new ConfigException(EmbeddedStrings.GetString(-1351976200));
		}
	}

	internal void RecalculateAnchors()
	{
		DoubleRect current = GetBounds();
		// Fresh keys replace the old anchors, so the snapshots taken in GetBounds no longer match
		// them.
		SetMinAnchor(new CacheKey());
		SetMaxAnchor(new CacheKey());
		Worksheet sheet = owner.GetOwner();
		// The column side searches up to 16384 items at scale 260, and the row side below searches
		// up to 1048576 items at scale 742. These pairs must match the ones in ComputeBounds and
		// CreateBounds.
		FindAnchor(sheet.GetColumns(), 16384, current.Left(), current.Right(), 260.0, out var startIndex, out var endIndex, out var startOffset, out var endOffset);
		GetMinAnchor().SetSource(sheet.GetColumns()[startIndex]);
		GetMaxAnchor().SetSource(sheet.GetColumns()[endIndex]);
		GetMinAnchor().SetOffset(startOffset);
		GetMaxAnchor().SetOffset(endOffset);
		FindAnchor(sheet.GetRows(), 1048576, current.Top(), current.Bottom(), 742.0, out startIndex, out endIndex, out startOffset, out endOffset);
		GetMinAnchor().SetTarget(sheet.GetRows()[startIndex]);
		GetMaxAnchor().SetTarget(sheet.GetRows()[endIndex]);
		GetMinAnchor().SetLimit(startOffset);
		GetMaxAnchor().SetLimit(endOffset);
	}

	private DoubleRect ComputeBounds()
	{
		Worksheet sheet = owner.GetOwner();
		// The inverse of RecalculateAnchors: column anchors give left and width, and row anchors
		// give top and height.
		MeasureSpan(sheet.GetColumns(), GetMinAnchor().GetSource().khm(), GetMaxAnchor().GetSource().khm(), GetMinAnchor().GetOffset(), GetMaxAnchor().GetOffset(), out var left, out var width, 260.0);
		MeasureSpan(sheet.GetRows(), GetMinAnchor().GetTarget().khm(), GetMaxAnchor().GetTarget().khm(), GetMinAnchor().GetLimit(), GetMaxAnchor().GetLimit(), out var top, out var height, 742.0);
		return new DoubleRect(left, top, width, height);
	}

	internal DoubleRect CreateBounds(CacheKey anchor, DoublePoint size)
	{
		Worksheet sheet = owner.GetOwner();
		// Start and end are the same anchor, so only the position is used. The measured span is
		// dropped, and the size comes from the size argument.
		SegmentLayout.MeasureSpan(sheet.GetColumns(), anchor.GetSource().khm(), anchor.GetSource().khm(), anchor.GetOffset(), anchor.GetOffset(), out var left, out var width, 260.0);
		SegmentLayout.MeasureSpan(sheet.GetRows(), anchor.GetTarget().khm(), anchor.GetTarget().khm(), anchor.GetLimit(), anchor.GetLimit(), out var top, out var height, 742.0);
		return new DoubleRect(left, top, size.X(), size.Y());
	}

	/// <summary>
	/// Sums the item sizes before startIndex. The offset is clamped to the size of the item at that
	/// index before converting back by dividing by 12700, and the same is done for the end. With
	/// scale 260 and widths of 100, start index 1 at offset 13000 gives 39000 / 12700, rounded to
	/// 3. End index 3 at offset 0 gives 78000 / 12700, rounded to 6, so the length is 3.
	/// </summary>
	private static void MeasureSpan(IndexedList items, int startIndex, int endIndex, long startOffset, long endOffset, out int position, out int length, double scale)
	{
		int index = 0;
		int total = 0;
		while (index < startIndex)
		{
			total += items.GetItem(index).JiFgC();
			index++;
		}
		position = System.Convert.ToInt32(((double)total * scale + System.Math.Min((double)startOffset, items.GetItem(index).JiFgC() * scale)) / 12700.0);
		// Continues from startIndex with the running total, so the end position includes every
		// item between the two anchors.
		while (index < endIndex)
		{
			total += items.GetItem(index).JiFgC();
			index++;
		}
		int endPosition = System.Convert.ToInt32(((double)total * scale + System.Math.Min((double)endOffset, items.GetItem(index).JiFgC() * scale)) / 12700.0);
		length = endPosition - position;
	}
}
internal sealed class Utf8TextOptions : CodecProviderBase
{
	private System.Text.Encoding encoding;

	private bool writeBom;

	public Utf8TextOptions()
	{
		// Encoding.UTF8 carries a byte-order-mark preamble, but writeBom starts false, opposite to
		// the TextEncodingOptions default.
		encoding = System.Text.Encoding.UTF8;
		SetWriteBom(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ParserBase CreateHandler()
	{
		// Returns a new importer with fresh settings on each call.
		return new TextImporter(new CacheSettings());
	}

	public System.Text.Encoding CreatePkHandler()
	{
		return encoding;
	}

	public void SetUtf8Encoding(System.Text.Encoding value)
	{
		// A null value throws ArgumentNullException and leaves the current encoding in place.
		if (value == null)
		{
			throw new System.ArgumentNullException();
		}
		encoding = value;
	}

	public bool GetWriteBom()
	{
		return writeBom;
	}

	public void SetWriteBom(bool value)
	{
		writeBom = value;
	}
}
internal sealed class EmptyKind : ModelBase
{
	internal EmptyKind()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ScopeKind Scope()
	{
		return ScopeKind.None;
	}

	/// <summary>
	/// Returns a new instance on each call rather than this one.
	/// </summary>
	internal override ModelBase CreateKind()
	{
		return new EmptyKind();
	}
}
