/*
 * Wraps the document's dictionary and array tokens in typed views. Each view reads and writes
 * keyed entries of its backing map through PropertyLookup and PropertyAccess rather than holding
 * copies of the data. The views covered are a list of dictionary entries whose array is created on
 * demand, an exponential interpolation function, a parent-tracking node base, a launch text
 * action, and a choice field's selection. Also here are regex search over token runs, a simple
 * font's code-to-glyph mapping, a shape element that caches its rendered content, and tree-walking
 * iterators.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// List view over an array of dictionaries, reached through sourceGetter so the array can be absent
/// until the first item is added; emptyCallback is raised when the list becomes empty.
/// </summary>
internal sealed class NodeList : ObjectSetBase<PropertyDictionaryReader>, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.Generic.IList<PropertyDictionaryReader>, System.Collections.Generic.ICollection<PropertyDictionaryReader>, System.Collections.Generic.IEnumerable<PropertyDictionaryReader> {

	/// <summary>
	/// Called after the last item is removed and for Clear, so the owner can drop the now-empty
	/// array.
	/// </summary>
	private readonly Action emptyCallback;

	internal NodeList(Func<TokenArray> arrayGetter, Func<ParentedNode> ownerGetter, Action onEmpty) : base(arrayGetter, ownerGetter) {
		emptyCallback = onEmpty;
	}

	internal override ParentedNode Owner() {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Yields nothing when no array exists yet; each element must resolve to a dictionary and is
	/// wrapped in a new reader.
	/// </summary>
	private protected override IEnumerable<PropertyDictionaryReader> GetEnumerator() {

		var items = sourceGetter() as TokenArray;
		if (items == null) yield break;

		// Both the version and the count are captured so that edits made through this list or
		// directly on the array during enumeration throw instead of yielding stale items.
		var changeStamp = version;
		var expectedCount = items.Count;

		for (var index = 0; index < expectedCount; index++) {
			if (changeStamp != version || expectedCount != items.Count) throw ExceptionFactory.CollectionModified();
			yield return PropertyDictionaryReader.FromMap((ChainedHashMap)TagHelpers.GetItem(items, index, new ValueKind[] { ValueKind.Dictionary }));
		}
	}

	/// <summary>
	/// An absent array is reported as out of range, since every index is invalid for an empty list.
	/// </summary>
	private protected override PropertyDictionaryReader GetItemAt(int index) {

		var array = sourceGetter() as TokenArray;
		if (array == null) throw new ArgumentOutOfRangeException(Messages.Get(-835443171));

		return PropertyDictionaryReader.FromMap((ChainedHashMap)TagHelpers.GetItem(array, index, new ValueKind[] { ValueKind.Dictionary }));
	}

	/// <summary>
	/// The array is created lazily by the first add; the stored value is the item's map reference,
	/// not the reader.
	/// </summary>
	private protected override void AddItem(PropertyDictionaryReader item) {

		if (item == null) throw new ArgumentNullException(Messages.Get(-835443194));

		var array = sourceGetter() as TokenArray;
		if (array == null) {
			array = (TokenArray)CreateContainer();
		}

		array.Add(PropertyAccess.GetMap(item).GetReference());
	}

	private protected override void InsertItem(int index, PropertyDictionaryReader item) {

		if (item == null) throw new ArgumentNullException(Messages.Get(-835443149));

		var array = sourceGetter() as TokenArray;
		if (array == null) {
			// With no array the list is empty, so 0 is the only valid insert position.
			if (index != 0) throw new ArgumentOutOfRangeException(Messages.Get(-835443140));
			array = (TokenArray)CreateContainer();
		}

		array.Insert(index, PropertyAccess.GetMap(item).GetReference());
	}

	/// <summary>
	/// Unlike add and insert, this never creates the array; removing from an absent array throws.
	/// </summary>
	private protected override void RemoveItemAt(int index) {

		var array = (TokenArray)sourceGetter();
		if (array == null) throw new ArgumentOutOfRangeException(Messages.Get(-835443159));

		array.RemoveAt(index);

		// Removing the last remaining item hands the empty list to the owner.
		if (array.Count == 0) emptyCallback();
	}

	/// <summary>
	/// Clearing is delegated entirely to the callback; the array itself is not emptied here.
	/// </summary>
	private protected override void ClearItems() => emptyCallback();

	/// <summary>
	/// With a format, the entry comes from format.CreateEntry(name); without one, name is mandatory
	/// and a default reader is built and named directly. The value and optional caption are set
	/// before the entry is appended.
	/// </summary>
	public PropertyDictionaryReader AddNewElement(ElementValue value, string name, string caption, NamedTagMap format) {

		PropertyDictionaryReader point;

		if (format != null) point = format.CreateEntry(name).Value;
		else {
			if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(Messages.Get(-835443118));
			point = PropertyDictionaryReader.Create();
			point.InitializeDefaults();
			point.SetString(name);
		}

		point.SetValue(value);

		if (caption != null) point.GetCaption().SetText(caption);

		Add(point);

		return point;
	}

	/// <summary>
	/// Same as AddNewElement, except the name is parsed (by the format or by
	/// PropertyDictionaryReader.Parse) instead of being used as a literal name.
	/// </summary>
	public PropertyDictionaryReader AddOrCreateElement(ElementValue value, string name, string caption, NamedTagMap format) {

		PropertyDictionaryReader point;

		if (format != null) point = format.CreateEntryFromString(name).Value;
		else point = PropertyDictionaryReader.Parse(name);

		point.SetValue(value);

		if (caption != null) point.GetCaption().SetText(caption);

		Add(point);

		return point;
	}
}

/// <summary>
/// Exponential interpolation function: the output is C0 + x^N * (C1 - C0) per component, with
/// defaults C0 = [0] and C1 = [1].
/// </summary>
internal sealed class ValueInterpolator : FunctionBase {

	private ValueInterpolator(ChainedHashMap map) : base(map) {
	}

	public override FunctionType ValueKind() {
		return FunctionType.Exponential;
	}

	/// <summary>
	/// Component count is taken from C0 if present, else from C1, else 1.
	/// </summary>
	public override int ComponentCount() {
		var startValues = PropertyLookup.Resolve(PropertyAccess.GetMap(this), PropertyKey.C0, true, new global::ValueKind[] { global::ValueKind.Array }) as TokenArray;
		if (startValues != null) return startValues.Count;
		var endValues = PropertyLookup.Resolve(PropertyAccess.GetMap(this), PropertyKey.C1, true, new global::ValueKind[] { global::ValueKind.Array }) as TokenArray;
		if (endValues != null) return endValues.Count;
		return 1;
	}

	public double Exponent() => ((NumberValue)PropertyLookup.Resolve(PropertyAccess.GetMap(this), PropertyKey.N, new global::ValueKind[] { global::ValueKind.Number })).ToDouble();

	/// <summary>
	/// Missing C0 yields a single 0, matching the one component reported by ComponentCount.
	/// </summary>
	public double[] StartValues() {

		var list = (TokenArray)PropertyLookup.Resolve(PropertyAccess.GetMap(this), PropertyKey.C0, true, new global::ValueKind[] { global::ValueKind.Array });
		if (list != null) {
			return list.Select(value => ((NumberValue)value).ToDouble()).ToArray();
		}

		return new double[1];
	}

	public double[] EndValues() {

		var list = (TokenArray)PropertyLookup.Resolve(PropertyAccess.GetMap(this), PropertyKey.C1, true, new global::ValueKind[] { global::ValueKind.Array });
		if (list != null) {
			return list.Select(value => ((NumberValue)value).ToDouble()).ToArray();
		}

		return new[] { 1d, };
	}

	/// <summary>
	/// Only position[0] is used. For example, with domain [0,1], x = 0.5, N = 2, C0 = [0] and C1 =
	/// [10], the scale is 0.25 and the output is [2.5].
	/// </summary>
	public override double[] Evaluate(double[] position) {

		var ret = new double[ComponentCount()];

		// The input is clipped to the domain before exponentiation, so x never leaves the domain's
		// bounds.
		var relativeScaling = Math.Pow(FunctionBase.Clip(position[0], Domain()[0], Domain()[1]), Exponent());

		var array = Range();

		for (var i = 0; i < ret.Length; i++) {

			var fromValue = StartValues()[i];
			var toValue = EndValues()[i];

			ret[i] = fromValue + relativeScaling * (toValue - fromValue);

			// Range holds min/max pairs, so component i is clipped to entries 2i and 2i+1.
			if (array != null) ret[i] = FunctionBase.Clip(ret[i], array[i * 2], array[i * 2 + 1]);
		}

		return ret;
	}
}

/// <summary>
/// Base for nodes that know their parent and an optional source node; the container is found by
/// walking up to the root.
/// </summary>
internal abstract class ParentedNode : PdfNode, System.Collections.ICollection, System.Collections.IEnumerable {

	private PdfNode parent;

	private ChartNode sourceNode;

	protected ParentedNode() { }

	internal override PdfNode GetParent() => parent;

	/// <summary>
	/// Setting null detaches without checks. Attaching fails if the node already has a parent, if
	/// its source is a context, or if the new parent lies in this node's own subtree, which would
	/// create a cycle.
	/// </summary>
	internal override void SetParent(PdfNode value) {

		if (value != null) {

			if (GetParent() != null || GetSource() is ChartContext) throw new ArgumentException(Messages.Get(-835448813));

			// GetAncestors(true) includes value itself, so attaching a node to itself is also
			// rejected.
			if (value.GetAncestors(true).Any(node => ReferenceEquals(node, this))) throw new ArgumentException(Messages.Get(-835448741));

			PropagateOwner(value.GetContainer());
		}

		parent = value;
	}

	internal override ChartContext GetContainer()
	{
		if (GetParent() == null)
			return GetSource() as ChartContext;

		return GetParent().GetContainer();
	}

	internal ChartNode GetSource() => sourceNode;

	internal void SetSource(ChartNode value) => sourceNode = value;

	/// <summary>
	/// Returns a reference form of the node: an existing reference is returned first. Otherwise the
	/// node's slot in a parent map or array is replaced by a LeafValue wrapper, a config-source
	/// parent is asked to wrap itself, and only with create set is a detached wrapper made.
	/// </summary>
	internal override PdfNode GetContainerOrWrap(bool create) {

		if (GetReference() != null) return GetReference();

		if (GetParent() is ChainedHashMap map) {
			var entry = ((IEnumerable<MapEntry>)map).First(item => ReferenceEquals(item.GetValue(), this));
			map.Remove(entry.GetKey());
			var leaf = LeafValue.Create(this);
			map.Add(entry.GetKey(), leaf);
			return leaf;
		}

		if (GetParent() is TokenArray list) {
			var index = list.IndexOf(this);
			// The slot is set to a placeholder before the wrapper is created, so the array briefly
			// stops holding the node itself.
			list[index] = DataValue.CreatePlaceholder();
			var leaf = LeafValue.Create(this);
			list[index] = leaf;
			return leaf;
		}

		if (GetParent() is ConfigSource source) return source.GetContainerOrWrap(true);

		if (!create) return this;

		return LeafValue.Create(this);
	}

	bool global::System.Collections.ICollection.IsSynchronized => false;

	object global::System.Collections.ICollection.SyncRoot => null;

	void global::System.Collections.ICollection.CopyTo(System.Array array, int index) => throw new NotSupportedException();

	global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() => throw new NotSupportedException();
}

internal sealed partial class TextValue : ContentBase {

	private TextValue(ChainedHashMap map) : base(map) {
	}

	public override ElementKind2 Kind() {
		return ElementKind2.Launch;
	}

	/// <summary>
	/// F may be a plain string or a dictionary; the dictionary form is read through a reader's text
	/// conversion.
	/// </summary>
	public string Text() {
		var x = PropertyLookup.Resolve(PropertyAccess.GetMap(this), PropertyKey.F, true, new ValueKind[] { ValueKind.String, ValueKind.Dictionary });
		var x2 = x as StringValue;
		if (x2 == null) return PropertyDictionaryReader.FromMap((ChainedHashMap)x).ToText();
		else return x2.ToString();
	}

	/// <summary>
	/// Empty text is rejected. The string is stored as a new dictionary, referenced through
	/// GetContainerOrWrap, replacing whatever F held.
	/// </summary>
	public void SetText(string value) {
		if (string.IsNullOrEmpty(value)) throw new ArgumentNullException(Messages.Get(-835454547));
		var reader = PropertyDictionaryReader.Create();
		reader.SetString(value);
		PropertyAccess.GetMap(this)[PropertyKey.F] = PropertyAccess.GetMap(reader).GetContainerOrWrap(true);
	}

	/// <summary>
	/// A fresh action has S set to Launch and an empty string as F.
	/// </summary>
	internal static TextValue CreateDefault() {
		var bx = ChainedHashMap.CreateEmpty();
		bx[PropertyKey.S] = PropertyKey.Launch;
		bx[PropertyKey.F] = StringValue.Empty;
		return FromMap(bx);
	}
}

internal sealed partial class TokenRange {

	/// <summary>
	/// Returns one range per regex match. Each range is widened so it never cuts a group of tokens
	/// in half, but it stays inside this range's own bounds.
	/// </summary>
	internal IEnumerable<TokenRange> FindMatches(Regex pattern) {

		if (pattern == null) throw new ArgumentNullException(Messages.Get(-835467733));

		// One character per token, so a match index maps directly to a token offset from start.
		var concatenated = new string(IterateKeys().Select((token) => token.GetChar()).ToArray());

		foreach (Match match in pattern.Matches(concatenated)) {
			var min = start + match.Index;
			var max = min + match.Length - 1;
			// Example: start = 10 and a match at index 3, length 2, gives tokens 13..14. If token
			// 12 shares token 13's group, min moves back to 12 but never below 10.
			if (tokens[min].GetGroup() != null)
				while (min > start && ReferenceEquals(tokens[min].GetGroup(), tokens[min - 1].GetGroup())) min = min - 1;
			if (tokens[max].GetGroup() != null) {
				var lastIndex = start + length - 1;
				while (max < lastIndex && ReferenceEquals(tokens[max].GetGroup(), tokens[max + 1].GetGroup())) max = max + 1;
			}
			yield return new TokenRange(owner, tokens, min, max - min + 1);
		}
	}

	private IEnumerable<Token> IterateKeys()
	{
		var max = start + length;
		for (var i = start; i < max; ++i) yield return tokens[i];
	}
}

/// <summary>
/// Choice field whose options come from Items(); the selection is kept as export values in V (with
/// their indices in I) and, for text selection, as export values in DV.
/// </summary>
internal abstract class SelectableControl : ChoiceFieldBase {

	private readonly ChoiceItemList itemList;

	private protected SelectableControl(ChainedHashMap map) : base(map) {
		itemList = new ChoiceItemList(this);
	}

	public bool IsMultiSelect() => this.GetFlag(67108864);

	public void SetMultiSelect(bool flag) => this.SetFlag(flag, 67108864);

	public ChoiceItemList Items() => itemList;

	/// <summary>
	/// -1 clears the selection; any other value must be a valid item index.
	/// </summary>
	public void SetSelectedIndex(int index) {
		if (index == -1)
			ApplyValueSelection(null);
		else if (index >= 0 && index < Items().Count)
			ApplyValueSelection(Items()[index].GetExportValue());
		else
			throw new ArgumentOutOfRangeException(Messages.Get(-835454453));
	}

	public DataPoint? SelectedItem() {
		if (SelectedIndex() != -1) return Items()[SelectedIndex()];
		else return null;
	}

	public void SetSelectedItem(DataPoint? value) {
		if (!value.HasValue) ApplyValueSelection(null);
		else ApplyValueSelection(value.Value.GetExportValue());
	}

	private protected override object GetSelectedTexts() {
		var value = base.GetSelectedTexts();
		if (value is TokenArray list) return list.Select(item => item.ToString()).ToArray();
		else if (value is StringValue text) {
			return text.ToString();
		}
		return null;
	}

	/// <summary>
	/// Writes the default selection (DV). Only names matching an item's export value are kept,
	/// sorted by item index; a single match is stored as a string and several as an array.
	/// </summary>
	private protected override void ApplyTextSelection(object newValue) {

		var newValueS = newValue as string;

		if (newValueS != null) {
			if (PropertyAccess.FindIndex(Items(), (item) => item.GetExportValue() == newValueS) != -1) {
				(GetTerminalMap() ?? FieldMap)[PropertyKey.DV] = StringValue.Create(newValueS);
				return;
			}
		}
		else if (newValue is string[] namedArray) {

			// Unknown names are dropped, so ["c", "x", "a"] over items a, b, c keeps (a, 0) and
			// (c, 2).
			var occurances = namedArray.Select((itemAsString) => (Name: itemAsString, Index: PropertyAccess.FindIndex(Items(), (item) => item.GetExportValue() == itemAsString))).Where(x => x.Index != -1).OrderBy(x => x.Index).ToArray();

			if (occurances.Length > 0) {
				var target = GetTerminalMap() ?? FieldMap;
				DataValue selection;
				if (occurances.Length != 1) selection = TokenArray.CreateFrom(occurances.Select((item) => StringValue.Create(item.Name)));
				else selection = StringValue.Create(occurances[0].Name);
				target[PropertyKey.DV] = selection;
				return;
			}
		}

		// Reached for null, unmatched names or any other type: DV is removed from the first map up
		// the hierarchy that holds it.
		var holder = PropertyLookup.GetHierarchy(FieldMap, true).FirstOrDefault((candidate) => candidate.ContainsKey(PropertyKey.DV));
		if (holder != null) holder.Remove(PropertyKey.DV);
	}

	private protected override object GetValues() {

		var value = base.GetValues();
		if (value is TokenArray list) return list.Select(item => item.ToString()).ToArray();
		else if (value is StringValue enumValue) return enumValue.ToString();
		else return null;
	}

	private protected override void ApplyValueSelection(object newValue) {

		ChainedHashMap target = null;

		if (newValue is string newValueS) {
			var index = PropertyAccess.FindIndex(Items(), (item) => item.GetExportValue() == newValueS);
			if (index != -1) {
				target = GetTerminalMap() ?? FieldMap;
				target[PropertyKey.V] = StringValue.Create(newValueS);
				target[PropertyKey.I] = TokenArray.CreateFromArray(new AlignmentCode[] { AlignmentCode.FromInt(index) });
			}
		}
		else if (newValue is string[] namedArray)
		{
			var occurances = namedArray.Select((itemAsString) => (Name: itemAsString, Index: PropertyAccess.FindIndex(Items(), (item) => item.GetExportValue() == itemAsString))).Where((x) => x.Index != -1).OrderBy(x => x.Index).ToArray();

			if (occurances.Length > 0) {
				target = GetTerminalMap() ?? FieldMap;
				DataValue selection;
				if (occurances.Length != 1) selection = TokenArray.CreateFrom(occurances.Select((item) => StringValue.Create(item.Name)));
				else selection = StringValue.Create(occurances[0].Name);
				target[PropertyKey.V] = selection;
				target[PropertyKey.I] = TokenArray.CreateFrom(occurances.Select((item) => AlignmentCode.FromInt(item.Index)));
			}
		}

		if (target == null) {
			target = PropertyLookup.GetHierarchy(FieldMap, true).FirstOrDefault((candidate) => candidate.ContainsKey(PropertyKey.V));
			if (target == null) return;
			target.Remove(PropertyKey.V);
			target.Remove(PropertyKey.I);
		}

		// A value written on the field's own map only needs its own widget refreshed; otherwise
		// every shape under the target map is invalidated.
		if (ReferenceEquals(target, FieldMap))
		{
			GetWidget().Invalidate();
			return;
		}

		foreach (var owner in ShapeCollection.EnumerateShapes(target)) owner.GetWidget().Invalidate();
	}

	private protected override void CopyFrom(ChartLayer args) {
		base.CopyFrom(args);
		var ctx = ((PdfNode)PropertyAccess.GetMap(this)).GetContainer();
		if (PropertyLookup.Resolve(PropertyAccess.GetMap(args), PropertyKey.Opt, true, new ValueKind[] { ValueKind.Array }) is TokenArray array) PropertyAccess.GetMap(this)[PropertyKey.Opt] = ValueMapper.Clone(array, ctx).GetContainerOrWrap(false);
		if (PropertyLookup.Resolve(PropertyAccess.GetMap(args), PropertyKey.TI, true, new ValueKind[] { ValueKind.Number }) is AlignmentCode number) PropertyAccess.GetMap(this)[PropertyKey.TI] = number;
		if (PropertyLookup.Resolve(PropertyAccess.GetMap(args), PropertyKey.I, true, new ValueKind[] { ValueKind.Array }) is TokenArray array2) PropertyAccess.GetMap(this)[PropertyKey.I] = ValueMapper.Clone(array2, ctx).GetContainerOrWrap(false);
	}
}

/// <summary>
/// Simple font whose dictionary is built by Create; construction runs Initialize, which builds
/// glyph mappings and then loads widths.
/// </summary>
internal sealed class GlyphMap : SimpleFontBase {

	private GlyphMap(ChainedHashMap host, FontSource source) : base(host, source) {
		Initialize();
	}

	/// <summary>
	/// The array mixes numbers and names: a number sets the current code, and each name applies to
	/// that code and then advances it. For example, [32, /a, /b] updates codes 32 and 33.
	/// </summary>
	private protected override void ApplyCodeMap(TokenArray array) {

		var x = 0;
		for (var i = 0; i < array.Count; i++) {
			var obj = TagHelpers.GetItem(array, i, new ValueKind[] { ValueKind.Number, ValueKind.Name });
			if (obj is AlignmentCode number) x = number.ToInt();
			else {
				int unicode;
				// Only codes already in codeMap are updated, and names without a known code point
				// leave the entry unchanged; either way the code still advances.
				if ((unicode = GlyphList.GetCodePoint(((PropertyKey)obj).GetName())) != 0 && codeMap.TryGetValue(x, out var middle)) {
					codeMap[x] = (middle.Item1, new[] { (char)unicode }, middle.Item3, middle.Item4);
				}
				x++;
			}
		}
	}

	internal override void Initialize() {

		base.Initialize();

		BuildGlyphMappings();
		LoadWidths();
	}

	internal override StringValue FormatText(params char[] moarNames) {
		return StringValue.Create(new string(moarNames), (NameTable)EncodingProvider.GetDefault(), NameFlags.Encoded);
	}

	/// <summary>
	/// Builds an indirect font dictionary named after the typeface's PostScript name, with
	/// FirstChar and LastChar at 0, an empty Widths array, and the source's descriptor.
	/// </summary>
	public static GlyphMap Create(FontSource source) {

		var attributes = ChainedHashMap.CreateEmpty();
		attributes.MarkIndirect();
		attributes[PropertyKey.Type] = PropertyKey.Font;
		attributes[PropertyKey.Subtype] = PropertyKey.Type1;
		attributes[PropertyKey.BaseFont] = PropertyKey.FromName(source.GetTypeface().GetPostScriptName());

		attributes[PropertyKey.FirstChar] = AlignmentCode.FromInt(0);
		attributes[PropertyKey.LastChar] = AlignmentCode.FromInt(0);

		attributes[PropertyKey.Widths] = TokenArray.CreateEmpty().GetContainerOrWrap(true);
		attributes[PropertyKey.FontDescriptor] = PropertyAccess.GetMap(source.GetDescriptor()).GetContainerOrWrap(true);
		attributes[PropertyKey.Encoding] = PropertyKey.WinAnsiEncoding;

		return new GlyphMap(attributes, source);
	}
}

internal sealed partial class ShapeElement : ContentCollection {

	/// <summary>
	/// The geometry is held as ToolBase; Geometry() casts it to ChartModel and gives null for other
	/// kinds.
	/// </summary>
	private ToolBase content;

	/// <summary>
	/// Hash of the geometry's raw stream at the last render, used to detect changed content.
	/// </summary>
	private int contentHash;

	/// <summary>
	/// Cached render result, reused while the content hash, graphics state and resources all match.
	/// </summary>
	private Canvas renderedCanvas;

	internal ShapeElement(ChartContext ctx, ToolBase image = null) : base(ctx, null) {
		this.content = image;
	}

	public override ElementType ElementKind() {
		return ElementType.FormObject;
	}

	/// <summary>
	/// The bounding box is mapped by the geometry's matrix and then by this element's transform.
	/// </summary>
	public override ObjectItem ComputeBounds() {
		return (Geometry().GetMatrix() * GetTransform()).Transform(ObjectItem.FromRectangle(Geometry().GetBounds()));
	}

	public ChartModel Geometry() => content as ChartModel;

	/// <summary>
	/// The given geometry is deep-cloned into this element's context, so later edits to the
	/// argument do not affect it.
	/// </summary>
	public void SetGeometry(ChartModel value) {
		if (value == null) throw new ArgumentNullException(Messages.Get(-835468710));
		OnChanging();
		this.content = ChartModel.FromSource((ConfigSource)ValueMapper.Clone(PropertyAccess.GetMap(value).ToKindObject(), GetContext()));
	}

	/// <summary>
	/// Re-renders when there is no cache, when the content hash changes, when the graphics state
	/// differs, or when a different resources object applies.
	/// </summary>
	public Canvas GetRenderedOutput() {

		if (Geometry() == null) {
			renderedCanvas = null;
		}
		else {
			int hash;
			using (var stream = PropertyAccess.GetMap(Geometry()).ToKindObject().OpenStream(DecodeMode.Raw, StreamAccess.Read)) {
				hash = StreamHasher.Compute(stream, null);
			}

			// Without resources of its own, the geometry uses those of the outermost ancestor
			// canvas.
			var resources = Geometry().GetResources() ?? ((Canvas)GetAncestors(false).Last()).GetResources();
			if (renderedCanvas == null || hash != contentHash || !GetGraphicsState().Equals(renderedCanvas.GetGraphicsState()) || !ReferenceEquals(renderedCanvas.GetResources(), resources)) {
				var settings = GetGraphicsState().Clone();
				// Rendering uses the identity transform because this element's own transform is
				// applied by Draw or by the realizing group.
				settings.Transform = MatrixTransform.Identity();
				renderedCanvas = Canvas.Render(Geometry(), settings, true, resources);
				contentHash = hash;
			}
		}

		return renderedCanvas;
	}

	/// <summary>
	/// Replaces this element in its owner collection with a group holding a clip rectangle and a
	/// copy of the rendered content. Requires an owner collection.
	/// </summary>
	internal FontCollector RealizeWithCallback(bool option, Action<ContentItem, ContentItem> callback) {

		if (GetOwnerCollection() == null) throw new InvalidOperationException(Messages.Get(-835468729));

		Canvas previous = null;
		if (GetAncestors(false).LastOrDefault() is Canvas last) {
			previous = last;
			// The outermost canvas is reset and its resource items cleared before the new group is
			// built.
			previous.Reset();
			previous.GetResources().GetItems().Clear();
		}

		var collector = GetOwnerCollection().CreateGroupAt(this);
		collector.Assign(GetFormat());
		collector.Assign(GetTransform());

		// The clip path is the geometry's bounding box placed by the geometry's matrix, so copied
		// content outside the box is hidden.
		var clip = collector.GetContent().AddPath((Node2)null);
		var bounds = Geometry().GetBounds();
		clip.AddRectangle(bounds.Left(), bounds.Bottom(), bounds.Width(), bounds.Height());
		clip.GetFormat().GetClipping().SetEnabled(true);
		clip.Assign(Geometry().GetMatrix());

		var canvas = GetRenderedOutput();
		if (canvas != null) {
			CopyContent(canvas.GetContent(), collector.GetContent(), Geometry().GetMatrix(), option, callback);
		}

		// Removal happens only after the group has been inserted at this element's position.
		GetOwnerCollection().Remove(this);

		// The earlier canvas is released unless its source is a font entry.
		if (previous != null && !(previous.GetSource() is IFontEntry)) {
			previous.Release(false);
		}

		return collector;
	}

	public FontCollector Realize(bool option) {
		return RealizeWithCallback(option, null);
	}

	/// <summary>
	/// The element's transform is composed with the incoming one before drawing.
	/// </summary>
	internal override void Draw(Renderer renderer, MatrixTransform transform) {
		transform = MatrixTransform.Multiply(GetTransform(), transform);
		renderer.DrawShape(this, transform);
	}

	/// <summary>
	/// Deep-copies the geometry into the target context and carries over format and transform; the
	/// rendered cache is not copied.
	/// </summary>
	internal override Node2 CloneFor(ChartContext ctx) {
		var copy = ToolBase.FromSource((ConfigSource)ValueMapper.Clone(PropertyAccess.GetMap((ChartNode)content).ToKindObject(), ctx));
		var clone = new ShapeElement(ctx, copy);
		clone.Assign(GetFormat());
		clone.Assign(GetTransform());
		return clone;
	}
}

/// <summary>
/// Lazy iterators over IEntry trees; each one expects a non-null starting node.
/// </summary>
internal static class NodeEnumerators {

	internal static IEnumerable<IEntry> SelfAndFollowingSiblings(IEntry node) {
		do {
			yield return node;
		} while ((node = node.NextSibling) != null);
	}

	/// <summary>
	/// Pre-order walk with an explicit stack, so deep trees cause no recursion.
	/// </summary>
	internal static IEnumerable<IEntry> DescendantsAndSelf(IEntry root) {
		var stack = new Stack<IEntry>();
		stack.Push(root);
		while (stack.Count > 0) {
			var node = stack.Pop();
			yield return node;
			var index = node.Children.Count;
			while (index > 0) {
				// Children are pushed last-to-first so the first child is popped first: children
				// A, B yield root, A's subtree, then B.
				stack.Push(node.Children[index = (index - 1)]);
			}
		}
	}

	/// <summary>
	/// Unlike SelfAndFollowingSiblings, the starting node itself is not yielded.
	/// </summary>
	internal static IEnumerable<IEntry> FollowingSiblings(IEntry node) {
		while ((node = node.NextSibling) != null) {
			yield return node;
		}
	}
}

internal sealed partial class ElementCollection3 : global::System.Collections.ICollection, global::System.Collections.IEnumerable, global::System.Collections.Generic.ICollection<Node2>, global::System.Collections.Generic.IEnumerable<Node2> {

	public readonly partial struct ElementView : global::System.Collections.Generic.IEnumerable<Node2>, global::System.Collections.IEnumerable {

		/// <summary>
		/// Pairs the owning collection with a transform that applies to the elements this view
		/// enumerates.
		/// </summary>
		private readonly ElementCollection3 collection;

		private readonly MatrixTransform transform;

		internal ElementView(ElementCollection3 owner, MatrixTransform matrix) {
			collection = owner;
			transform = matrix;
		}
	}
}
