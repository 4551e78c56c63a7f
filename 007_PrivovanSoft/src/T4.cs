/*
 * Holds several independent helpers that share no state. MarkupSerializer turns markup nodes into
 * text, and escapes attribute values and text content character by character. NodeKeyExtensions
 * binds nodes to a Document4, cloning any node graph that already belongs to another document.
 * TransparentBltRecord reads one metafile record's fields in a fixed order. ColumnRangeEnumerator
 * walks a cell range row by row. LayoutBuilder turns a document's element tree into a layout tree,
 * and IntegerMath provides checked integer log, LCM and GCD helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

internal sealed class MarkupSerializer : IElementFormatter
{
	public MarkupSerializer() : base()
	{
	}

	/// <summary>
	/// Shared instance; the class keeps no fields, so one object can serve every caller.
	/// </summary>
	public static readonly IElementFormatter Instance = new MarkupSerializer();

	/// <summary>
	/// Produces the text that follows an element's content: the qualified name wrapped between two
	/// embedded strings. It returns an empty string when the element is self-closing or has no
	/// children, which is exactly the case where FormatElement emits its self-close suffix, so the
	/// two methods always agree.
	/// </summary>
	public string FormatElementText(IMeasurable element, bool selfClosing)
	{
		string text;
		string prefix = element.Prefix;
		string localName = element.LocalName;
		// The prefix and local name are joined by an embedded separator only when a prefix exists;
		// otherwise the bare local name is used.
		if (!string.IsNullOrEmpty(prefix))
		{
			text = prefix + EmbeddedStrings.GetString(-1352013753) + localName;
		}
		else
		{
			text = localName;
		}
		string text2 = text;
		bool flag2 = !selfClosing && ((CompletionOption)element).HasChildNodes;
		string text3;
		if (flag2)
		{
			text3 = string.Concat(new string[]
			{
				EmbeddedStrings.GetString(-1352067625),
				text2,
				EmbeddedStrings.GetString(-1352011453)
			});
		}
		else
		{
			text3 = string.Empty;
		}
		return text3;
	}

	/// <summary>
	/// Wraps the node's Data between two embedded delimiters without escaping it; the node must be
	/// a TextNode2 for the cast to yield data.
	/// </summary>
	public string FormatBorder(ProcessingNode node)
	{
		return string.Concat(new string[]
		{
			EmbeddedStrings.GetString(-1352019609),
			(node as TextNode2).Data,
			EmbeddedStrings.GetString(-1352019558)
		});
	}

	public string FormatAlignment(DocumentTypeNode doctype)
	{
		string publicId = doctype.PublicId;
		string systemId = doctype.SystemId;
		// Three cases: with no public or system id, only the name is written. With only a system
		// id, one quoted form is written. With a public id, both ids are appended, and the system
		// id is included even when it is empty.
		string text = string.IsNullOrEmpty(publicId) && string.IsNullOrEmpty(systemId) ? string.Empty : (EmbeddedStrings.GetString(-1352011435) + (string.IsNullOrEmpty(publicId) ? (EmbeddedStrings.GetString(-1352093634) + systemId + EmbeddedStrings.GetString(-1352068081)) : (EmbeddedStrings.GetString(-1352093681) + publicId + EmbeddedStrings.GetString(-1352068041) + systemId + EmbeddedStrings.GetString(-1352068081))));
		return string.Concat(new string[]
		{
			EmbeddedStrings.GetString(-1352067663),
			doctype.Name,
			text,
			EmbeddedStrings.GetString(-1352011453)
		});
	}

	/// <summary>
	/// Writes '&lt;', an optional "prefix:" and the local name, then each attribute preceded by a
	/// space, in the order the element's Attributes collection yields them.
	/// </summary>
	public string FormatElement(IMeasurable element, bool selfClosing)
	{
		string prefix = element.Prefix;
		System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder();
		stringBuilder.Append('<');
		if (!string.IsNullOrEmpty(prefix))
		{
			stringBuilder.Append(prefix).Append(':');
		}
		stringBuilder.Append(element.LocalName);
		foreach (EntryItem attribute in element.Attributes)
		{
			stringBuilder.Append(' ').Append(FormatAttribute(attribute));
		}
		// The self-close suffix goes before '>' when the caller forces self-closing or the element
		// has no children, mirroring the empty result of FormatElementText.
		if (selfClosing || !((CompletionOption)element).HasChildNodes)
		{
			stringBuilder.Append(EmbeddedStrings.GetString(-1352093647));
		}
		stringBuilder.Append('>');
		// ReturnBuilder hands the rented builder back and yields its string, so the builder must
		// not be used after this call.
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	public string FormatSpacing(IElementName node)
	{
		// The node's Target and its Data (via the TextNode2 cast) are joined by the same embedded
		// separator that FormatAlignment places before its ids.
		string text = node.Target + EmbeddedStrings.GetString(-1352011435) + (node as TextNode2).Data;
		return string.Concat(new string[]
		{
			EmbeddedStrings.GetString(-1352067618),
			text,
			EmbeddedStrings.GetString(-1352031965)
		});
	}

	/// <summary>
	/// Returns the text unescaped, unlike FormatColor, which runs the same data through EscapeText.
	/// </summary>
	public string FormatValue(TextNode2 text)
	{
		return text.Data;
	}

	public string FormatColor(TextNode2 text)
	{
		return MarkupSerializer.EscapeText(text.Data);
	}

	/// <summary>
	/// Builds name="value". The written name depends on the namespace: no namespace gives the local
	/// name; KeyFour and KeyThree give fixed KeyNine or KeyEight prefixes; KeyTwo goes through
	/// NormalizeNamespace; any other namespace uses the attribute's own Name.
	/// </summary>
	protected string FormatAttribute(EntryItem attribute)
	{
		string namespaceUri = attribute.NamespaceUri;
		string localName = attribute.LocalName;
		string value = attribute.Value;
		System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder();
		if (string.IsNullOrEmpty(namespaceUri))
		{
			stringBuilder.Append(localName);
		}
		else
		{
			if (StringUtil.Is(namespaceUri, NameScopes.KeyFour))
			{
				stringBuilder.Append(NameScopes.KeyNine).Append(':').Append(localName);
			}
			else
			{
				if (StringUtil.Is(namespaceUri, NameScopes.KeyThree))
				{
					stringBuilder.Append(NameScopes.KeyEight).Append(':').Append(localName);
				}
				else
				{
					if (StringUtil.Is(namespaceUri, NameScopes.KeyTwo))
					{
						stringBuilder.Append(MarkupSerializer.NormalizeNamespace(localName));
					}
					else
					{
						stringBuilder.Append(attribute.Name);
					}
				}
			}
		}
		stringBuilder.Append('=').Append('"');
		// Replaces '&', non-breaking space, '<' and '"' with embedded replacement strings. '>' is
		// copied as is here, while EscapeText replaces it but leaves '"' alone.
		for (int i = 0; i < value.Length; i++)
		{
			if (value[i] == '&')
			{
				stringBuilder.Append(EmbeddedStrings.GetString(-1352067636));
			}
			else
			{
				if (value[i] == '\u00a0')
				{
					stringBuilder.Append(EmbeddedStrings.GetString(-1352093658));
				}
				else
				{
					if (value[i] == '<')
					{
						stringBuilder.Append(EmbeddedStrings.GetString(-1352067608));
					}
					else
					{
						if (value[i] == '"')
						{
							stringBuilder.Append(EmbeddedStrings.GetString(-1352067648));
						}
						else
						{
							stringBuilder.Append(value[i]);
						}
					}
				}
			}
		}
		stringBuilder.Append('"');
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	/// <summary>
	/// Scans once, replacing '&amp;', non-breaking space, '&gt;' and '&lt;' with embedded
	/// replacements and copying every other character; an empty input yields an empty string.
	/// </summary>
	public static string EscapeText(string content)
	{
		System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder();
		for (int i = 0; i < content.Length; i++)
		{
			if (content[i] == '&')
			{
				stringBuilder.Append(EmbeddedStrings.GetString(-1352067636));
			}
			else
			{
				if (content[i] == '\u00a0')
				{
					stringBuilder.Append(EmbeddedStrings.GetString(-1352093658));
				}
				else
				{
					if (content[i] == '>')
					{
						stringBuilder.Append(EmbeddedStrings.GetString(-1352067595));
					}
					else
					{
						if (content[i] == '<')
						{
							stringBuilder.Append(EmbeddedStrings.GetString(-1352067608));
						}
						else
						{
							stringBuilder.Append(content[i]);
						}
					}
				}
			}
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	/// <summary>
	/// Prefixes the local name with KeySeven and a separator, except when the local name already
	/// equals KeySeven, which is returned bare.
	/// </summary>
	public static string NormalizeNamespace(string localName)
	{
		bool flag = localName != NameScopes.KeySeven;
		string text;
		if (flag)
		{
			text = NameScopes.KeySeven + EmbeddedStrings.GetString(-1352013753) + localName;
		}
		else
		{
			text = localName;
		}
		return text;
	}
}

internal abstract partial class OwnedNodeBase : DeferredBase
{
	/// <summary>
	/// Registers this node as the dictionary's owner right after storing it, so the dictionary can
	/// reach its owner from construction on.
	/// </summary>
	protected OwnedNodeBase(HashDictionary dictionary)
	{
		this.dictionary = dictionary;
		this.dictionary.Owner(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override TreeNodeBase GetOrCreateResult()
	{
		// The owned dictionary is the result this deferred node resolves to.
		return this.dictionary;
	}

	internal virtual void OnAttached()
	{
	}

	internal abstract byte[] Encrypt(byte[] data);

	internal abstract byte[] Decrypt(byte[] data);

	internal abstract void Visit(Size2 size);

	/// <summary>
	/// Reads the dictionary's Filter entry, defaulting to Symbol.Empty. Only the Standard filter
	/// produces an object, built by PdfSecurity.Create; any other filter, including a missing one,
	/// returns null, so callers must handle null.
	/// </summary>
	internal static OwnedNodeBase Create(HashDictionary dictionary, ChangeNotifier notifier, byte[] key)
	{
		Symbol filter = DictionaryChain.GetValueOrDefault<Symbol>(dictionary, Symbol.Filter, Symbol.Empty);
		bool flag = filter.Equals(Symbol.Standard);
		OwnedNodeBase result;
		if (flag)
		{
			result = PdfSecurity.Create(dictionary, notifier, key);
		}
		else
		{
			result = null;
		}
		return result;
	}
}

[Serializable]
internal sealed class MarkupException : ReaderException
{
	public MarkupException() : base()
	{
	}

	public MarkupException(string message) : base(message)
	{
	}

	public MarkupException(string message, Exception innerException) : base(message, innerException)
	{
	}

	protected MarkupException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}

internal static class NodeKeyExtensions
{
	/// <summary>
	/// Nodes that are not ClonableNode are returned unchanged; clonable ones go through
	/// AssignKeyToNode.
	/// </summary>
	internal static VisitableNode AssignKey(this VisitableNode node, Document4 document)
	{
		ClonableNode clonable = node as ClonableNode;
		bool flag = clonable == null;
		VisitableNode result;
		if (flag)
		{
			result = node;
		}
		else
		{
			result = clonable.AssignKeyToNode(document);
		}
		return result;
	}

	/// <summary>
	/// ValidateWritable reports the document the node is currently bound to. An unbound node is
	/// bound in place. A node bound to the same document is returned untouched. A node bound to a
	/// different document is deep-cloned with references remapped, and the clone is bound instead,
	/// so the original stays with its document.
	/// </summary>
	internal static ClonableNode AssignKeyToNode(this ClonableNode node, Document4 document)
	{
		Document4 current = node.ValidateWritable();
		if (current == null)
		{
			node.ApplyValue(document);
		}
		else
		{
			if (current != document)
			{
				NodeKeyExtensions.KeyRemapper remapper = new NodeKeyExtensions.KeyRemapper(document);
				node = node.CloneWith(new Func<LazyNode, VisitableNode>(remapper.Remap));
				node.ApplyValue(document);
			}
		}
		return node;
	}

	internal static ColorValue AssignKeyToPair(this ColorValue pair, Document4 document)
	{
		// A key whose deferred result exists is rebound and parsed back into a TypedValue;
		// otherwise the original key object is reused.
		TypedValue key = (pair.GetKey() as DeferredBase).GetOrCreateResult() != null ? TypedValue.ParseFrom(((pair.GetKey() as DeferredBase).GetOrCreateResult() as ClonableNode).AssignKeyToNode(document) as NodeList2) : pair.GetKey();
		// A null value stays null; a non-null one is rebound and wrapped with ValueNode2.FromNode.
		// The tag is carried over unchanged.
		ValueNode2 value = pair.GetValue() != null ? ValueNode2.FromNode(((pair.GetValue() as DeferredBase).GetOrCreateResult() as ClonableNode).AssignKeyToNode(document) as HashDictionary) : null;
		return new ColorValue(key, value, pair.GetTag());
	}

	/// <summary>
	/// Maps each LazyNode to one copy per target document, memoized in a dictionary stored on the
	/// source node, so repeated references to one node share one copy.
	/// </summary>
	private readonly struct KeyRemapper
	{
		public KeyRemapper(Document4 document)
		{
			this.document = document;
		}

		public VisitableNode Remap(LazyNode node)
		{
			Dictionary<Document4, LazyNode> dictionary = node.GetEmpty();
			LazyNode copy;
			if (dictionary != null)
			{
				if (dictionary.TryGetValue(this.document, out copy))
				{
					return copy;
				}
			}
			else
			{
				node.Children(new Dictionary<Document4, LazyNode>());
			}
			// The empty copy is registered before its content is cloned. A reference cycle back to
			// this node then finds the registered copy and stops, instead of recursing without
			// end.
			copy = LazyNode.CreateEmpty();
			node.GetEmpty()[this.document] = copy;
			VisitableNode value = node.EnsureValue();
			ClonableNode clonable = value as ClonableNode;
			// Clonable values are cloned with this same remapper applied to nested references;
			// other values are shared as is.
			copy.SetValue((clonable != null) ? clonable.CloneMapped(new Func<LazyNode, VisitableNode>(this.Remap)) : node.EnsureValue());
			return copy;
		}

		private readonly Document4 document;
	}
}

[RecordAttribute(Type = RecordType.EMR_TRANSPARENTBLT, IsSupported = true)]
internal sealed class TransparentBltRecord : RecordBase5
{
	/// <summary>
	/// The nested components are allocated here because ReadRecord fills them in place through
	/// their ReadFrom methods.
	/// </summary>
	public TransparentBltRecord()
	{
		this.Bounds(new BoundsRecord2());
		this.SourceRectangle(new Trailer());
		this.SourceSize(new ColorData());
		this.SourceTransform(new ColorData());
	}

	public long RecordOffset()
	{
		return this.recordOffset;
	}

	public void RecordOffset(long value)
	{
		this.recordOffset = value;
	}

	public BoundsRecord2 Bounds()
	{
		return this.bounds;
	}

	public void Bounds(BoundsRecord2 value)
	{
		this.bounds = value;
	}

	public int DestX()
	{
		return this.destX;
	}

	public void DestX(int value)
	{
		this.destX = value;
	}

	public int DestY()
	{
		return this.destY;
	}

	public void DestY(int value)
	{
		this.destY = value;
	}

	public int DestWidth()
	{
		return this.destWidth;
	}

	public void DestWidth(int value)
	{
		this.destWidth = value;
	}

	public int DestHeight()
	{
		return this.destHeight;
	}

	public void DestHeight(int value)
	{
		this.destHeight = value;
	}

	public ColorData SourceTransform()
	{
		return this.sourceTransform;
	}

	public void SourceTransform(ColorData value)
	{
		this.sourceTransform = value;
	}

	public int SourceX()
	{
		return this.sourceX;
	}

	public void SourceX(int value)
	{
		this.sourceX = value;
	}

	public int SourceY()
	{
		return this.sourceY;
	}

	public void SourceY(int value)
	{
		this.sourceY = value;
	}

	public Trailer SourceRectangle()
	{
		return this.sourceRectangle;
	}

	public void SourceRectangle(Trailer value)
	{
		this.sourceRectangle = value;
	}

	public ColorData SourceSize()
	{
		return this.sourceSize;
	}

	public void SourceSize(ColorData value)
	{
		this.sourceSize = value;
	}

	public ColorUsageKind RasterOp()
	{
		return this.rasterOp;
	}

	public void RasterOp(ColorUsageKind value)
	{
		this.rasterOp = value;
	}

	public uint BackgroundColor()
	{
		return this.backgroundColor;
	}

	public void BackgroundColor(uint value)
	{
		this.backgroundColor = value;
	}

	public uint UsageSource()
	{
		return this.usageSource;
	}

	public void UsageSource(uint value)
	{
		this.usageSource = value;
	}

	public uint BitmapOffset()
	{
		return this.bitmapOffset;
	}

	public void BitmapOffset(uint value)
	{
		this.bitmapOffset = value;
	}

	public uint BitmapSize()
	{
		return this.bitmapSize;
	}

	public void BitmapSize(uint value)
	{
		this.bitmapSize = value;
	}

	public int SourceWidth()
	{
		return this.sourceWidth;
	}

	public void SourceWidth(int value)
	{
		this.sourceWidth = value;
	}

	public int SourceHeight()
	{
		return this.sourceHeight;
	}

	public void SourceHeight(int value)
	{
		this.sourceHeight = value;
	}

	public IconImage BitmapData()
	{
		return this.bitmapData;
	}

	public void BitmapData(IconImage value)
	{
		this.bitmapData = value;
	}

	public override void ReadRecord(BinaryReader reader)
	{
		// The stream has already passed 8 bytes of this record, the type and size fields that
		// begin every EMF record, so subtracting 8 gives the record's starting position.
		this.RecordOffset(reader.BaseStream.Position - 8L);
		// Fields are read strictly in the order below; reading them in any other order would shift
		// every later value.
		this.Bounds().ReadFrom(reader);
		this.DestX(reader.ReadInt32());
		this.DestY(reader.ReadInt32());
		this.DestWidth(reader.ReadInt32());
		this.DestHeight(reader.ReadInt32());
		this.SourceTransform().ReadFrom(reader);
		this.SourceX(reader.ReadInt32());
		this.SourceY(reader.ReadInt32());
		this.SourceRectangle().ReadFrom(reader);
		this.SourceSize().ReadFrom(reader);
		this.RasterOp((ColorUsageKind)reader.ReadInt32());
		this.BackgroundColor(reader.ReadUInt32());
		this.UsageSource(reader.ReadUInt32());
		this.BitmapOffset(reader.ReadUInt32());
		this.BitmapSize(reader.ReadUInt32());
		this.SourceWidth(reader.ReadInt32());
		this.SourceHeight(reader.ReadInt32());
		// The bitmap is read only when the value stored as UsageSource is nonzero. It is built
		// from four of the values just read plus the record's start position.
		if (this.UsageSource() != 0U)
		{
			this.BitmapData(new IconImage(this.BackgroundColor(), this.UsageSource(), this.BitmapOffset(), this.BitmapSize(), this.RecordOffset()));
			this.BitmapData().ReadFrom(reader);
		}
	}

	private long recordOffset;

	private BoundsRecord2 bounds;

	private int destX;

	private int destY;

	private int destWidth;

	private int destHeight;

	private ColorData sourceTransform;

	private int sourceX;

	private int sourceY;

	private Trailer sourceRectangle;

	private ColorData sourceSize;

	private ColorUsageKind rasterOp;

	private uint backgroundColor;

	private uint usageSource;

	private uint bitmapOffset;

	private uint bitmapSize;

	private int sourceWidth;

	private int sourceHeight;

	private IconImage bitmapData;
}

/// <summary>
/// Enumerates cells in row-major order within a range. With usedOnly, it stops at the rows and
/// cells that actually exist, so absent cells are never visited.
/// </summary>
internal sealed class ColumnRangeEnumerator : System.Collections.IEnumerator
{
	internal ColumnRangeEnumerator(CellRange range, bool usedOnly)
	{
		this.range = range;
		this.usedOnly = usedOnly;
		// The row collection and lastRow are captured once here, so rows added later are not
		// reached in usedOnly mode.
		this.rows = ((Renderer)this.range).Context().GetRows();
		if (this.usedOnly)
		{
			// Example: for range rows 0..9 with only 4 rows present, lastRow becomes min(3, 9) =
			// 3.
			this.lastRow = System.Math.Min(this.rows.GetCount() - 1, this.range.LastRow());
		}
		else
		{
			this.lastRow = this.range.LastRow();
		}
		this.Reset();
	}

	public CellRange Source()
	{
		return this.range;
	}

	public int RowIndex()
	{
		return this.rowIndex;
	}

	public int ColumnIndex()
	{
		return this.columnIndex;
	}

	public void Reset()
	{
		this.rowIndex = this.range.FirstRow();
		// The column starts one before the range, so the first MoveNext increment lands on
		// FirstColumn.
		this.columnIndex = this.range.FirstColumn() - 1;
	}

	public object Current
	{
		get
		{
			return this.CurrentValue();
		}
	}

	/// <summary>
	/// Throws InvalidOperationException when the range reports the current position as out of
	/// bounds; otherwise it indexes the captured rows directly.
	/// </summary>
	public Cell CurrentValue()
	{
		if (this.range.IsOutOfBounds(this.rowIndex, this.columnIndex))
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351977604));
		}
		return this.rows[this.rowIndex].GetCells()[this.columnIndex];
	}

	/// <summary>
	/// Advances the column, and on passing the row's last column, resets it and moves to the next
	/// row. Example: rows 0..1 and columns 2..3 yield (0,2), (0,3), (1,2), (1,3). With usedOnly, a
	/// row holding 3 cells yields only column 2, and a row shorter than FirstColumn yields nothing
	/// and is skipped.
	/// </summary>
	public bool MoveNext()
	{
		while (this.rowIndex <= this.lastRow)
		{
			int num;
			if (this.usedOnly)
			{
				num = System.Math.Min(this.rows[this.rowIndex].GetCells().GetCount() - 1, this.range.LastColumn());
			}
			else
			{
				num = this.range.LastColumn();
			}
			this.columnIndex++;
			if (this.columnIndex <= num)
			{
				return true;
			}
			this.columnIndex = this.range.FirstColumn() - 1;
			this.rowIndex++;
		}
		return false;
	}

	private readonly CellRange range;

	private int rowIndex;

	private int columnIndex;

	private bool usedOnly;

	private RowCollection rows;

	private int lastRow;
}

internal sealed class LayoutBuilder
{
	/// <summary>
	/// Metrics come from the argument or, when it is null, from the host service. Each style
	/// provider's default sheet is selected and nulls are dropped. The LINQ query is deferred, so
	/// the providers are asked again on every Build.
	/// </summary>
	public LayoutBuilder(IWindow window, IBoxMetrics metrics = null)
	{
		Host host = window.Document.GetHost();
		System.Collections.Generic.IEnumerable<IStyleSheetProvider> providers = host.GetServices<IStyleSheetProvider>();
		this.metrics = (metrics ?? host.GetService<IBoxMetrics>());
		this.styleSheets = System.Linq.Enumerable.Where<Context2>(System.Linq.Enumerable.Select<IStyleSheetProvider, Context2>(providers, LayoutBuilder.SelectionCache.selector ?? (LayoutBuilder.SelectionCache.selector = new Func<IStyleSheetProvider, Context2>(LayoutBuilder.SelectionCache.Instance.SelectItem))), LayoutBuilder.SelectionCache.predicate ?? (LayoutBuilder.SelectionCache.predicate = new Func<Context2, bool>(LayoutBuilder.SelectionCache.Instance.IsNotNull)));
		this.window = window;
	}

	public Element3 Build()
	{
		IDocument document = this.window.Document;
		// The provider sheets come before the document's own Context2 items in the sequence used
		// for style matching.
		System.Collections.Generic.IEnumerable<Context2> styles = System.Linq.Enumerable.OfType<Context2>(CollectionExtensions2.EnumerateItems((CompletionOption)document));
		ExpandedSequence sequence = new ExpandedSequence(System.Linq.Enumerable.Concat<Context2>(this.styleSheets, styles), this.metrics);
		return this.RenderElement(document.DocumentElement, sequence, null);
	}

	/// <summary>
	/// Computes the element's style from the sequence and the parent's style; the root receives
	/// null. Child elements recurse with this style as their parent's, text children become
	/// ParentedNode leaves, and any other child kind is skipped.
	/// </summary>
	private LayoutNode4 RenderElement(IMeasurable element, ExpandedSequence sequence, ElementKind2 parentStyle)
	{
		ElementKind2 style = NodeQueryExtensions.CollectOwnedBoxes((System.Collections.Generic.IEnumerable<ICssStyleRule>)sequence, element, parentStyle);
		System.Collections.Generic.List<Element3> children = new System.Collections.Generic.List<Element3>();
		foreach (CompletionOption child in ((CompletionOption)element).ChildNodes)
		{
			// The text check comes first, so a child that is both SplittableText and IMeasurable
			// is treated as text.
			if (child is SplittableText)
			{
				children.Add(this.RenderText(child as SplittableText, sequence));
			}
			else
			{
				if (child is IMeasurable)
				{
					children.Add(this.RenderElement(child as IMeasurable, sequence, style));
				}
			}
		}
		LayoutNode4 node = new LayoutNode4();
		node.Header((CompletionOption)element);
		node.Origin(style);
		// The node's extent is derived from the computed style and the shared box metrics.
		node.Extent(LookupExtensions.WithOption(style, this.metrics));
		node.Children(children);
		return node;
	}

	private Element3 RenderText(SplittableText text, ExpandedSequence sequence)
	{
		ParentedNode node = new ParentedNode();
		node.Parent(text);
		return node;
	}

	private readonly IWindow window;

	private readonly System.Collections.Generic.IEnumerable<Context2> styleSheets;

	private readonly IBoxMetrics metrics;

	/// <summary>
	/// Holds the selector and predicate delegates, created on first use and then reused through
	/// static fields.
	/// </summary>
	[Serializable]
	private sealed class SelectionCache
	{
		internal Context2 SelectItem(IStyleSheetProvider provider)
		{
			return provider.GetDefault();
		}

		internal bool IsNotNull(Context2 context)
		{
			return context != null;
		}

		public static readonly LayoutBuilder.SelectionCache Instance = new LayoutBuilder.SelectionCache();

		public static Func<IStyleSheetProvider, Context2> selector;

		public static Func<Context2, bool> predicate;
	}
}

internal sealed class IntegerMath
{
	public IntegerMath()
	{
	}

	/// <summary>
	/// Returns the floor of the base-2 logarithm by counting right shifts. Example: 10 shifts to 5,
	/// 2, 1 and 0 while the result goes from -1 to 3, giving 3. Zero and negative values throw.
	/// </summary>
	public static int Log2(int value)
	{
		if (value <= 0)
		{
			throw new System.ArgumentException(value.ToString() + EmbeddedStrings.GetString(-1351897989));
		}
		int result = -1;
		while (value > 0)
		{
			value >>= 1;
			result++;
		}
		return result;
	}

	/// <summary>
	/// Tries multiples of the larger operand until the smaller one divides them. Example: 4 and 6
	/// test 6 (6 % 4 = 2), then 12, returning 12. Since larger × smaller is always such a multiple,
	/// at most "smaller" steps are taken.
	/// </summary>
	public static int LeastCommonMultiple(int first, int second)
	{
		if (first <= 0 || second <= 0)
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351898001));
		}
		int num;
		int num2;
		if (first > second)
		{
			num = first;
			num2 = second;
		}
		else
		{
			num = second;
			num2 = first;
		}
		int i = 1;
		while (i <= num2)
		{
			if (num * i % num2 == 0)
			{
				return i * num;
			}
			i++;
		}
		throw new System.Exception(EmbeddedStrings.GetString(-1351897901) + first.ToString() + EmbeddedStrings.GetString(-1352013789) + second.ToString());
	}

	/// <summary>
	/// Needs at least two values. It combines the last two first, then folds in the rest from the
	/// end toward index 0; each earlier value is checked for being positive before use.
	/// </summary>
	public static int LeastCommonMultiple(int[] values)
	{
		if (values.Length < 2)
		{
			throw new System.Exception(EmbeddedStrings.GetString(-1351897317));
		}
		int num = IntegerMath.LeastCommonMultiple(values[values.Length - 1], values[values.Length - 2]);
		for (int i = values.Length - 3; i >= 0; i--)
		{
			if (values[i] <= 0)
			{
				throw new System.ArgumentException(EmbeddedStrings.GetString(-1351897256));
			}
			num = IntegerMath.LeastCommonMultiple(num, values[i]);
		}
		return num;
	}

	/// <summary>
	/// Uses Euclid's remainder loop on the ordered pair. Example: 12 and 18 go 18 % 12 = 6, then 12
	/// % 6 = 0, returning 6. Two zeros return 0.
	/// </summary>
	public static int GreatestCommonDivisor(int first, int second)
	{
		if (first < 0 || second < 0)
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351897161));
		}
		int num;
		int num2;
		if (first > second)
		{
			num = first;
			num2 = second;
		}
		else
		{
			num = second;
			num2 = first;
		}
		// When the smaller operand is zero the result is the larger one: gcd(0, 5) == 5.
		bool flag3 = num2 == 0;
		int result;
		if (flag3)
		{
			result = num;
		}
		else
		{
			int num3 = num2;
			while (num3 != 0)
			{
				int num4 = num % num3;
				num = num3;
				num3 = num4;
			}
			result = num;
		}
		return result;
	}

	/// <summary>
	/// Folds from the end like the LCM overload and needs at least two values; zero is allowed, but
	/// a negative earlier value throws.
	/// </summary>
	public static int GreatestCommonDivisor(int[] values)
	{
		if (values.Length < 2)
		{
			throw new System.Exception(EmbeddedStrings.GetString(-1351897317));
		}
		int num = IntegerMath.GreatestCommonDivisor(values[values.Length - 1], values[values.Length - 2]);
		for (int i = values.Length - 3; i >= 0; i--)
		{
			if (values[i] < 0)
			{
				throw new System.ArgumentException(EmbeddedStrings.GetString(-1351897256));
			}
			num = IntegerMath.GreatestCommonDivisor(num, values[i]);
		}
		return num;
	}
}
