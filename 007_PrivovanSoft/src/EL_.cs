/*
 * Gathers several independent internal helpers. A factory validates a two-token 0/1 argument
 * before it builds a filter-options object. A loader sends either a built script or a response
 * through the host and stores the resulting document once the task completes. Host extensions turn
 * registry entries into ScopedNode2 nodes, but only when the entry is available. A fax handler
 * maps compression options onto a BlockReader's fields, reads them back and writes them out. The
 * remaining types are plain holders and token parsers; the range-checking parsers rewind the
 * reader whenever they reject a value.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

/// <summary>
/// Subclasses decide how a worksheet becomes an int-keyed Span2 map; the base only stores the two
/// constructor arguments for them.
/// </summary>
internal abstract class DataSourceBase
{
	internal DataSourceBase(DocumentModel context, PageSetup2 logger)
	{
		this.Context = context;
		this.Logger = logger;
	}

	internal abstract Dictionary<int,Span2> BuildMap(Worksheet sheet);

	/// <summary>
	/// Returns a neutral factor of 1.0 unless a subclass overrides it.
	/// </summary>
	internal virtual double GetScale()
	{
		return 1.0;
	}
	/// <summary>
	/// Both fields are set once by the constructor; Logger holds the PageSetup2 passed as the
	/// second argument.
	/// </summary>
	protected DocumentModel Context;
	protected PageSetup2 Logger;
}

/// <summary>
/// Abstract accessors for rows, columns, cells, segments and channels are left to subclasses; the
/// static part validates arguments and constructs the concrete v6 instance.
/// </summary>
internal abstract class FilterOptionsBase : DelegatingNodeBase,x6,U6,ICodec2,IIndexSource,CellTable
{
	#region Constructors, Factories, Static

	public abstract int GetRowCount();

	public abstract int GetColumnCount();

	public abstract bool CanCombine(int first, int second);

	public abstract StatisticsBase AppendSegment(int index, StatisticsBase segment);

	public abstract int GetSegmentIndex(int index);

	public abstract CellValue GetCell(int row, int column);

	public abstract StatisticsBase SetSegment(int index, StatisticsBase segment);

	public abstract int GetRunLength(int index);

	public abstract int GetChannelValue(int index, int channel);

	protected internal FilterOptionsBase(ICodec2 codec):base(codec)
	{
	}

	/// <summary>
	/// Holds three groups of four strings, filled by the static constructor and flattened by Create
	/// to check argument keys.
	/// </summary>
	private static readonly string[][] lookupTables;

	public static string[][] GetLookupTables()
	{
		return lookupTables;
	}

	/// <summary>
	/// Key validation runs first, and then the two-token argument is parsed. For example, "1 0"
	/// gives first=1 and second=0; because one value is nonzero, FMFgZ(2, ...) is called before v6
	/// is built. "0 0" skips that call. "2 0" throws ArgumentException for the range, and "x 0"
	/// throws ArgumentException with "x" appended.
	/// </summary>
	public static FilterOptionsBase Create(ICellTransform transform, ArgumentCollection arguments, ComponentSet components)
	{
		arguments.ValidateKeysWithPrefix('W', ArgumentCollection.FlattenFirstValues(lookupTables));

		int functionType = (int)((CellGrid) components.D).Clone();

		string text = System.String.Empty;

		// A missing argument raises a plain Exception, while malformed values below raise
		// ArgumentException, so callers can tell the two apart.
		if (arguments.GetBoolean(EmbeddedStrings.GetString(-1351903558)) == null)
		{
			throw new System.Exception(EmbeddedStrings.GetString(-1351904865));
		}
	
		ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(arguments.GetBoolean(EmbeddedStrings.GetString(-1351903558)));
		// Exactly two tokens are required; one or three tokens are rejected before any parsing.
		if (tokenizer.CountTokens() != 2)
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351904830));
		}
		int first = 0;
		text = tokenizer.NextToken();
		try
		{
			// Only FormatException is turned into ArgumentException; numbers outside the Int32
			// range make Int32.Parse raise OverflowException, which propagates unchanged.
			first = System.Int32.Parse(text);
		}
		catch (System.FormatException)
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351905226) + text);
		}
		if (first < 0 || first > 1)
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351905213));
		}
		int second = 0;
		text = tokenizer.NextToken();
		try
		{
			second = System.Int32.Parse(text);
		}
		catch (System.FormatException)
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351905139) + text);
		}
		if (second < 0 || second > 1)
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351905065));
		}
		// Both flags are limited to 0 or 1, so this branch runs for the pairs 0 1, 1 0 and 1 1.
		if (first != 0 || second != 0)
		{
			HandlerRegistry4.CurrentFormat().FMFgZ(2, EmbeddedStrings.GetString(-1351905053));
		}
		return new v6(transform, components, first, second);
	}

	/// <summary>
	/// Runs before any static member is used, so Create and GetLookupTables always see the filled
	/// tables.
	/// </summary>
	static FilterOptionsBase()
	{
		lookupTables = new string[][]{new string[]{EmbeddedStrings.GetString(- 1351883164), EmbeddedStrings.GetString(- 1351903482), EmbeddedStrings.GetString(- 1351903455), EmbeddedStrings.GetString(- 1351903718)}, new string[]{EmbeddedStrings.GetString(- 1351903726), EmbeddedStrings.GetString(- 1351903736), EmbeddedStrings.GetString(- 1351903683), EmbeddedStrings.GetString(- 1351883052)}, new string[]{EmbeddedStrings.GetString(- 1351903558), EmbeddedStrings.GetString(- 1351903569), EmbeddedStrings.GetString(- 1351903581), EmbeddedStrings.GetString(- 1352128439)}};
	}
	#endregion
}

/// <summary>
/// The base receives the host's ContextProvider, or null when no host is given. The document stays
/// null until one of the load paths finishes.
/// </summary>
internal sealed class AsyncResultLoader:RequestHandlerBase
{
	private readonly ScopedNode scope;

	private IDocument document;

	public AsyncResultLoader(Host host, ScopedNode scope):base(host != null?host.UAFgZ<ContextProvider>():null)
	{
		this.scope = scope;
	}

	/// <summary>
	/// Returns the document stored by StoreResultAsync, or null if no load has completed yet.
	/// </summary>
	public IDocument HasSource()
	{
		return this.document;
	}

	private void SetDocument(IDocument document)
	{
		this.document = document;
	}

	/// <summary>
	/// When the scope produces a non-null script, it is sent as the body to the scope's URL and the
	/// base handler is skipped; otherwise the request goes to the base handler.
	/// </summary>
	public override System.Threading.Tasks.Task HandleRequestAsync(Envelope request)
	{
		string script = scope.BuildScript();
		if (script != null)
		{
			string url = this.scope.mvw().DSFgC();
			return this.LoadAsync(script, url);
		}
		return base.HandleRequestAsync(request);
	}

	/// <summary>
	/// Sends the response against the scope's sheet without cancellation and stores the returned
	/// document.
	/// </summary>
	protected override System.Threading.Tasks.Task ProcessAsync(ClientResponse response)
	{
		System.Threading.CancellationToken cancellationToken = System.Threading.CancellationToken.None;
		System.Threading.Tasks.Task<IDocument> t = HostExtensions.SendRequestAsync(this.scope.GetOrCreateSheet(), response, cancellationToken);
		return this.StoreResultAsync(t);
	}

	/// <summary>
	/// The builder delegate sets the body and the URL on the same request; cancellation is not
	/// possible on this path.
	/// </summary>
	private System.Threading.Tasks.Task LoadAsync(string script, string url)
	{
		System.Threading.CancellationToken cancellationToken = System.Threading.CancellationToken.None;
		System.Threading.Tasks.Task<IDocument> t = HostExtensions.SendWithBuilderAsync(this.scope.GetOrCreateSheet(), delegate(HttpRequestBuilder s)
		{
			s.WithBody(script).WithUrl(url);
		}, cancellationToken);
		return this.StoreResultAsync(t);
	}

	/// <summary>
	/// The continuation does not capture the context, so SetDocument may run on a pool thread. If
	/// the task faults, the exception flows into the returned task and the stored document is left
	/// unchanged.
	/// </summary>
	private async System.Threading.Tasks.Task StoreResultAsync(System.Threading.Tasks.Task<IDocument> task)
	{
		IDocument result = await task.ConfigureAwait(continueOnCapturedContext: false);
		this.SetDocument(result);
	}
}

/// <summary>
/// Provides the standard set of exception constructors, including the serialization one that
/// [Serializable] requires.
/// </summary>
[System.Serializable]
internal sealed class ProcessingException2 : System.Exception
{
	public ProcessingException2()
	{
	}

	public ProcessingException2(string message) : base(message)
	{
	}

	public ProcessingException2(string message, System.Exception innerException) : base(message, innerException)
	{
	}

	protected ProcessingException2(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}
}

/// <summary>
/// These fields are not readonly, so any code can replace these defaults at run time.
/// </summary>
internal static class DefaultSettings4
{
	public static string DefaultTitle = StringTable.HA;
	public static IResolver DefaultMode = RuleSets.NodeRuleCP;
	public static INode DefaultProvider = PropertyDefaults.PropertyDefault159;
	public static DisplayMode2 DefaultFlags = DisplayMode2.TIFF_6_0_1992_26;
}

internal static class ProviderExtensions
{
	/// <summary>
	/// Shortcut that resolves without cancellation.
	/// </summary>
	public static System.Threading.Tasks.Task<ElementFlags3> ResolveAsync(this Host host, ParsedUri uri, IMeasurable measurable)
	{
		return host.ResolveAsyncCancellable(uri, measurable, System.Threading.CancellationToken.None);
	}

	/// <summary>
	/// Resolution needs both a ContextProvider and a default channel; if either is absent, null is
	/// returned and nothing is sent.
	/// </summary>
	public static async System.Threading.Tasks.Task<ElementFlags3> ResolveAsyncCancellable(this Host host, ParsedUri uri, IMeasurable measurable, System.Threading.CancellationToken cancellationToken)
	{
		ContextProvider provider = host.UAFgZ<ContextProvider>();
		Channel channel = HostExtensions.GetDefaultVA(host);
		if (provider != null && channel != null)
		{
			Envelope envelope = PropertyStore.Z(measurable, uri);
			ClientResponse received = await provider.LPFgZ(envelope).kAFgZ().ConfigureAwait(continueOnCapturedContext: false);

			// The response is disposed only after the channel has finished with it, and this also
			// happens when VAFgZ throws.
			using (ClientResponse response = received)
			{
				// Uses the measurable's y when it is a CompletionOption with a non-null y;
				// otherwise it falls back to the host's UAFgZ().
				ContextHolder2 context = new ContextHolder2((measurable as CompletionOption)?.y ?? host.UAFgZ());
				context.SetPending(measurable);

				ElementFlags3 result = await channel.VAFgZ(response, context, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				return result;
			}
		}
		return null;
	}

	internal static RegistryEntry FindEntry(this Host host, string name)
	{
		return HostExtensions.GetEncoding<Registry2>(host).HTFgZ(name);
	}

	/// <summary>
	/// Nodes are combined before the availability check, but the result is discarded and null is
	/// returned when the entry is unavailable.
	/// </summary>
	internal static NodeBase2 CreateEntry(this Host host, string name, INode[] nodes, bool flag)
	{
		Registry2 registry = HostExtensions.GetEncoding<Registry2>(host);
		RegistryEntry entry = registry.HTFgZ(name);
		INode combined = NodeExtensions.Combine(entry, registry, nodes);
		if (ProviderExtensions.IsAvailable(host, entry))
		{
			return new ScopedNode2(name, entry.klg(), entry.kli(), combined, flag);
		}
		return null;
	}

	/// <summary>
	/// Expands the node's children for its registry entry and pairs them by index with the entry's
	/// names; BuildEntries returns null if the counts differ.
	/// </summary>
	internal static NodeBase2[] CreateEntries(this Host host, NodeBase2 node)
	{
		Registry2 registry = HostExtensions.GetEncoding<Registry2>(host);
		RegistryEntry entry = registry.HTFgZ(node.Z);
		INode[] expanded = NodeExtensions.ExpandFor(entry, registry, node.anFgZ());
		return ProviderExtensions.BuildEntries(registry, entry.u(), expanded, node.C);
	}

	/// <summary>
	/// Same availability rule as CreateEntry, but builds the node with no child nodes and a false
	/// flag.
	/// </summary>
	internal static ScopedNode2 FindInfo(this Host host, string name)
	{
		RegistryEntry entry = ProviderExtensions.FindEntry(host, name);
		if (ProviderExtensions.IsAvailable(host, entry))
		{
			return new ScopedNode2(name, entry.klg(), entry.kli(), null, false);
		}
		return null;
	}

	/// <summary>
	/// Entries of any kind other than DICOM_3_0_1998_26 are always available; that kind is
	/// available only when the feature check passes.
	/// </summary>
	private static bool IsAvailable(this Host host, RegistryEntry entry)
	{
		return entry.kli() != DisplayMode2.DICOM_3_0_1998_26 || ProviderExtensions.IsFeatureEnabled(host);
	}

	/// <summary>
	/// A host without a ServiceClient counts as enabled; otherwise the client's options decide.
	/// </summary>
	private static bool IsFeatureEnabled(this Host host)
	{
		ServiceClient client = HostExtensions.GetOptionalProvider<ServiceClient>(host);
		return client == null || client.GetOptions().Z();
	}

	/// <summary>
	/// Builds one ScopedNode2 per name, taking the node at the same index. For example, three names
	/// with two nodes, or null nodes, give null. No availability check is made here.
	/// </summary>
	private static NodeBase2[] BuildEntries(this Registry2 registry, string[] names, INode[] nodes, bool flag)
	{
		if (nodes != null && nodes.Length == names.Length)
		{
			NodeBase2[] entries = new NodeBase2[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				RegistryEntry entry = registry.HTFgZ(names[i]);
				entries[i] = new ScopedNode2(names[i], entry.klg(), entry.kli(), nodes[i], flag);
			}
			return entries;
		}
		return null;
	}
}

internal static class DefaultConfig2
{
	/// <summary>
	/// Like DefaultSettings4, these are mutable static defaults.
	/// </summary>
	public static string DefaultLabel = StringTable.V9;
	public static IResolver DefaultConfigMode = RuleSets.NodeRuleAL;
	public static INode DefaultConfigProvider = PropertyDefaults.PropertyDefault150;
	public static DisplayMode2 DefaultConfigFlags = DisplayMode2.Standard;
}

/// <summary>
/// Handles the fax-related compression options and passes every other option to the base reader.
/// </summary>
internal sealed class FaxParameterHandler:StreamReader2
{
	public FaxParameterHandler()
	{
	}

	/// <summary>
	/// FAXMODE and FAXFILLFUNC store their value and return true at once. The other handled options
	/// break out to the tag-marking step. Unknown options return the base class's result.
	/// </summary>
	public override bool SetParameter(BufferedStreamReader reader, CompressionOptions option, TagValue[] values)
	{
		BlockReader block = reader.Block as BlockReader;
		switch (option)
		{
		case CompressionOptions.FAXMODE:
			block.headers = (CompressionFlags)values[0].knz();
			return true;
		case CompressionOptions.FAXFILLFUNC:
			block.frame = values[0].Z() as BufferedStreamReader.FrameInfo;
			return true;
		case CompressionOptions.GROUP3OPTIONS:
			// The Group 3 value is stored only under CCITTFAX3 compression, but the option still
			// reaches the marking step below.
			if (reader.Entries.m == CompressionKind.CCITTFAX3)
			{
				block.buffer=(ImageDataFlags)values[0].knz();
			}
			break;
		case CompressionOptions.GROUP4OPTIONS:
			if (reader.Entries.m == CompressionKind.CCITTFAX4)
			{
				block.buffer=(ImageDataFlags)values[0].knz();
			}
			break;
		case CompressionOptions.BADFAXLINES:
			block.sequence=values[0].kob();
			break;
		case CompressionOptions.CLEANFAXDATA:
			block.connection = (RegenerationState)values[0].kny();
			break;
		case CompressionOptions.CONSECUTIVEBADFAXLINES:
			block.retryCount=values[0].kob();
			break;
		case CompressionOptions.FAXRECVPARAMS:
			block.timeoutMs=values[0].kob();
			break;
		case CompressionOptions.FAXSUBADDRESS:
			BufferedStreamReader.Z(out block.remoteAddress,values[0].ToString());
			break;
		case CompressionOptions.FAXRECVTIME:
			block.port=values[0].kob();
			break;
		case CompressionOptions.FAXDCS:
			BufferedStreamReader.Z(out block.hostName,values[0].ToString());
			break;
		default:
			return base.SetParameter(reader, option, values);
		}
		// Reached only by options that break out of the switch. Without a token the method returns
		// false, and the header flag is left unset even though the field may already have been
		// changed.
		SourceToken token = reader.lmb(option);
		if (token != null)
		{
			reader.lme((int)token.GetKind());
		}
		else
		{
			return false;
		}
		// ORs IFD1 into the header so that existing header flags are kept.
		reader.Header|=HeaderInfo.IFD1;
		return true;
	}

	/// <summary>
	/// Returns a one-element array. Group 3 and Group 4 options both read the same buffer field,
	/// whatever the compression is.
	/// </summary>
	public override TagValue[] GetParameter(BufferedStreamReader reader, CompressionOptions option)
	{
		BlockReader block = reader.Block as BlockReader;
		TagValue[]values = new TagValue[1];
		switch (option)
		{
		case CompressionOptions.FAXMODE:
			values[0].Z(block.headers);
			break;
		case CompressionOptions.FAXFILLFUNC:
			values[0].Z(block.frame);
			break;
		case CompressionOptions.GROUP3OPTIONS:
		case CompressionOptions.GROUP4OPTIONS:
			values[0].Z(block.buffer);
			break;
		case CompressionOptions.BADFAXLINES:
			values[0].Z(block.sequence);
			break;
		case CompressionOptions.CLEANFAXDATA:
			values[0].Z(block.connection);
			break;
		case CompressionOptions.CONSECUTIVEBADFAXLINES:
			values[0].Z(block.retryCount);
			break;
		case CompressionOptions.FAXRECVPARAMS:
			values[0].Z(block.timeoutMs);
			break;
		case CompressionOptions.FAXSUBADDRESS:
			values[0].Z(block.remoteAddress);
			break;
		case CompressionOptions.FAXRECVTIME:
			values[0].Z(block.port);
			break;
		case CompressionOptions.FAXDCS:
			values[0].Z(block.hostName);
			break;
		default:
			return base.GetParameter(reader, option);
		}
		return values;
	}

	/// <summary>
	/// Each section is written only when reader.lmd reports its tag number, so unset parameters
	/// produce no output.
	/// </summary>
	public override void WriteParameters(BufferedStreamReader reader, System.IO.Stream output, WriteOptions options)
	{
		BlockReader block = reader.Block as BlockReader;
		if (reader.lmd(73))
		{
			string separator=EmbeddedStrings.GetString(-1352011435);
			// Under CCITTFAX4 only the UNCOMPRESSED flag is listed; any other compression goes to
			// the Group 3 branch.
			if (reader.Entries.m == CompressionKind.CCITTFAX4)
			{
				BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352094083),System.Array.Empty<object>());
				if ((block.buffer & ImageDataFlags.UNCOMPRESSED) != 0)
				{
					BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352094110),new object[]{separator});
				}
			}
			else
			{
				BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352094071),System.Array.Empty<object>());
				if ((block.buffer & ImageDataFlags.ENCODING2D) != 0)
				{
					BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352094034),new object[]{separator});
					// After the first listed flag the separator changes. For example, with
					// ENCODING2D and FILLBITS set, the first flag uses the initial separator and
					// the second uses the replacement.
					separator=EmbeddedStrings.GetString(-1352011427);
				}
				if ((block.buffer & ImageDataFlags.FILLBITS) != 0)
				{
					BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352093992),new object[]{separator});
					separator=EmbeddedStrings.GetString(-1352011427);
				}
				if ((block.buffer & ImageDataFlags.UNCOMPRESSED) != 0)
				{
					BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352094110),new object[]{separator});
				}
			}
			// The raw buffer value is passed twice, to fill two placeholders in the format string.
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352094011),new object[]{block.buffer,block.buffer});
		}
		if (reader.lmd(67))
		{
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352093971),System.Array.Empty<object>());
			// A connection state other than these three adds no label but is still written on the
			// value line below.
			switch (block.connection)
			{
			case RegenerationState.CLEAN:
				BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095461),System.Array.Empty<object>());
				break;
			case RegenerationState.REGENERATED:
				BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095476),System.Array.Empty<object>());
				break;
			case RegenerationState.UNCLEAN:
				BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095440),System.Array.Empty<object>());
				break;
			}
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352094011),new object[]{block.connection,block.connection});
		}
		if (reader.lmd(66))
		{
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095402),new object[]{block.sequence});
		}
		if (reader.lmd(68))
		{
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095366),new object[]{block.retryCount});
		}
		if (reader.lmd(69))
		{
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095342),new object[]{block.timeoutMs});
		}
		if (reader.lmd(70))
		{
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095317),new object[]{block.remoteAddress});
		}
		if (reader.lmd(71))
		{
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095284),new object[]{block.port});
		}
		if (reader.lmd(72))
		{
			BufferedStreamReader.Z(output,EmbeddedStrings.GetString(- 1352095256),new object[]{block.hostName});
		}
	}
}

internal sealed partial class ObjectPlacement
{
	/// <summary>
	/// The borders, scale and transform are not set by the constructor, so they start as null or
	/// 0.0.
	/// </summary>
	private readonly SlotGroup owner;
	private Border left;
	private Border right;
	private Border top;
	private Border bottom;
	private double width;
	private uint order;
	private double scale;
	private BoxLayout transform;

	/// <summary>
	/// Sets a default style, a width of 1.0 and an order of 0 through the setters.
	/// </summary>
	public ObjectPlacement(SlotGroup owner)
	{
		this.owner = owner;

		this.SetStyle(ColorValue.dih);
		this.SetWidth(1.0);
		this.SetOrder(0);
	}

	public SlotGroup GetOwner()
	{
		return this.owner;
	}

	public Border GetLeft()
	{
		return this.left;
	}

	public void SetLeft(Border value)
	{
		this.left = value;
	}

	public Border GetRight()
	{
		return this.right;
	}

	public void SetRight(Border value)
	{
		this.right = value;
	}

	public Border GetTop()
	{
		return this.top;
	}

	public void SetTop(Border value)
	{
		this.top = value;
	}

	public Border GetBottom()
	{
		return this.bottom;
	}

	public void SetBottom(Border value)
	{
		this.bottom = value;
	}

	public ColorValue GetStyle()
	{
		return this.b;
	}

	public void SetStyle(ColorValue value)
	{
		this.b = value;
	}

	public double GetWidth()
	{
		return this.width;
	}

	public void SetWidth(double value)
	{
		this.width = value;
	}

	public uint GetOrder()
	{
		return this.order;
	}

	public void SetOrder(uint value)
	{
		this.order = value;
	}

	public double GetScale()
	{
		return this.scale;
	}

	public void SetScale(double value)
	{
		this.scale = value;
	}

	public BoxLayout GetTransform()
	{
		return this.transform;
	}

	public void SetTransform(BoxLayout value)
	{
		this.transform = value;
	}

	/// <summary>
	/// Attached means the transform's row and column match this item's actual position. For
	/// example, the third item (index 2) of a group that is first (index 0) in its parent matches
	/// only when Rows() is 0 and Columns() is 2. A missing transform, owner or grandparent gives
	/// false.
	/// </summary>
	public bool IsAttached()
	{
		if (GetTransform() == null || GetOwner() == null || GetOwner().GetOwner() == null)
		{
			return false;
		}
		int column = GetOwner().GetItems().IndexOf(this);
		int row = GetOwner().GetOwner().Z().IndexOf(GetOwner());
		return GetTransform().Rows() == row && GetTransform().Columns() == column;
	}
}

internal sealed class NamedItemCollection:IEnumerable
{
	/// <summary>
	/// Items are stored untyped in an ArrayList; the indexer casts each one back to DefinedName.
	/// </summary>
	private Workbook workbook;
	private ArrayList items;

	internal NamedItemCollection(Workbook workbook)
	{
		this.workbook = workbook;

		this.items = new ArrayList();
	}

	public void Add(DefinedName item)
	{
		this.items.Add(item);
	}

	public DefinedName this[int index]
	{
		get
		{
			// Out-of-range indexes throw ArgumentOutOfRangeException from the ArrayList.
			return (DefinedName)this.items[index];
		}
	}

	public int GetCount()
	{
		return this.items.Count;
	}

	/// <summary>
	/// Linear search with ordinal string equality. If duplicate names exist, the one added first is
	/// returned; null is returned when nothing matches.
	/// </summary>
	public DefinedName FindByName(string name)
	{
		foreach (DefinedName item in this.items)
		{
			if (item.u == name)
			{
				return item;
			}
		}
		return null;
	}

	public IEnumerator GetEnumerator()
	{
		return ((IEnumerable)this.items).GetEnumerator();
	}
}

/// <summary>
/// Dispose releases the writer and the sink references, but closes the stream only when it is a
/// FileStream; any other stream stays open for its owner.
/// </summary>
internal sealed class OutputSession:IDisposable
{
	private Stream stream;
	private long bytesWritten;
	private ObjectType options;
	private SlotTable writer;
	private long limit;
	private OwnedNodeBase sink;
	private Uri location;

	public OutputSession()
	{
	}

	public Stream GetStream()
	{
		return this.stream;
	}

	public void SetStream(Stream value)
	{
		this.stream = value;
	}

	public long GetBytesWritten()
	{
		return this.bytesWritten;
	}

	public void SetBytesWritten(long value)
	{
		this.bytesWritten = value;
	}

	public ObjectType GetOptions()
	{
		return this.options;
	}

	public void SetOptions(ObjectType value)
	{
		this.options = value;
	}

	public SlotTable GetWriter()
	{
		return this.writer;
	}

	public void SetWriter(SlotTable value)
	{
		this.writer = value;
	}

	public long GetLimit()
	{
		return this.limit;
	}

	public void SetLimit(long value)
	{
		this.limit = value;
	}

	public OwnedNodeBase GetSink()
	{
		return this.sink;
	}

	public void SetSink(OwnedNodeBase value)
	{
		this.sink = value;
	}

	public Uri GetLocation()
	{
		return this.location;
	}

	public void SetLocation(Uri value)
	{
		this.location = value;
	}

	/// <summary>
	/// A stream must be set first. A FileStream is flushed through to disk, and any other stream
	/// gets an ordinary Flush.
	/// </summary>
	public void FlushStream()
	{
		FileStream fileStream = this.GetStream() as FileStream;
		if (fileStream != null)
		{
			fileStream.Flush(flushToDisk: true);
		}
		else
		{
			this.GetStream().Flush();
		}
	}

	public void Dispose()
	{
		this.SetWriter(null);
		this.SetSink(null);
		if (this.GetStream() is FileStream)
		{
			this.GetStream().Dispose();
		}
	}
}

/// <summary> Defines a part of the metafile.</summary>

[RecordAttribute(y = RecordType.EMR_SETLAYOUT, U = 12u)]
internal sealed class SetLayoutRecord:RecordBase5
{
	/// <summary>
	/// Filled by ReadRecord from the record body.
	/// </summary>
	private uint value;

	public SetLayoutRecord()
	{
	}

	public uint GetValue()
	{
		return this.value;
	}

	public void SetValue(uint value)
	{
		this.value = value;
	}

	public override void ReadRecord(BinaryReader reader)
	{
		// BinaryReader reads the four bytes little-endian and moves the reader forward by four.
		this.SetValue(reader.ReadUInt32());
	}
}

[Serializable]
internal sealed class ValidationException:ReaderException
{
	public ValidationException()
	{
	}

	public ValidationException(string message):base(message)
	{
	}

	protected ValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info, context)
	{
	}
}

/// <summary>
/// Each ranged parser saves the position with njz, parses, and restores it with mev on rejection,
/// so a failed parse does not consume input. ParseDouble and ParseInt do not rewind.
/// </summary>
internal static class NumberExtensions
{
	/// <summary>
	/// A token is accepted only when Second() is empty and First() parses as an invariant-culture
	/// float; for example, "2.5" gives 2.5 under any current culture.
	/// </summary>
	public static double? ParseDouble(this TokenReader2 reader)
	{
		NamePair2 pair = ValueParser2.ReadToken(reader);
		if (pair != null && pair.Second() == string.Empty && double.TryParse(pair.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// Reads a number, a character and a number, and divides only if the character is '/'; for
	/// example, "3/4" gives 0.75. On rejection all three reads are undone. A zero divisor gives
	/// infinity or NaN under double arithmetic.
	/// </summary>
	public static double? ParseFraction(this TokenReader2 reader)
	{
		int num = reader.njz();
		double? result = reader.ParseDouble();
		char num2 = CharReader.mew(reader);
		double? result2 = reader.ParseDouble();
		if (result.HasValue && result2.HasValue && num2 == '/')
		{
			return result.Value / result2.Value;
		}
		CharReader.mev(reader, num);
		return null;
	}

	/// <summary>
	/// For example, 0 is accepted and -1 is rejected.
	/// </summary>
	public static double? ParseNonNegative(this TokenReader2 reader)
	{
		int num = reader.njz();
		double? result = reader.ParseDouble();
		if (result.HasValue && result.Value >= 0.0)
		{
			return result;
		}
		CharReader.mev(reader, num);
		return null;
	}

	/// <summary>
	/// For example, 1 and 2.5 are accepted, and 0.5 is rejected.
	/// </summary>
	public static double? ParseAtLeastOne(this TokenReader2 reader)
	{
		int num = reader.njz();
		double? result = reader.ParseDouble();
		if (result.HasValue && result.Value >= 1.0)
		{
			return result;
		}
		CharReader.mev(reader, num);
		return null;
	}

	public static int? ParseNonNegativeInt(this TokenReader2 reader)
	{
		int num = reader.njz();
		int? result = reader.ParseInt();
		if (result.HasValue && result.Value >= 0)
		{
			return result;
		}
		CharReader.mev(reader, num);
		return null;
	}

	public static int? ParsePositiveInt(this TokenReader2 reader)
	{
		int num = reader.njz();
		int? result = reader.ParseInt();
		if (result.HasValue && result.Value > 0)
		{
			return result;
		}
		CharReader.mev(reader, num);
		return null;
	}

	/// <summary>
	/// ParsePositiveInt rewinds on its own failure, and the outer rewind then covers values it
	/// accepted but the range check rejected. For example, 400 passes, while 450 and 1000 are
	/// rejected.
	/// </summary>
	public static int? ParseHundredsInt(this TokenReader2 reader)
	{
		int num = reader.njz();
		int? result = reader.ParsePositiveInt();
		if (result.HasValue && IsHundredsInRange(result.Value))
		{
			return result;
		}
		CharReader.mev(reader, num);
		return null;
	}

	/// <summary>
	/// Only 0 or 1 passes; for example, 2 rewinds and gives null.
	/// </summary>
	public static int? ParseBinaryInt(this TokenReader2 reader)
	{
		int num = reader.njz();
		int? result = reader.ParseInt();
		if (result.HasValue && (result.Value == 0 || result.Value == 1))
		{
			return result;
		}
		CharReader.mev(reader, num);
		return null;
	}

	/// <summary>
	/// If TryParse fails, text made of an optional prefix followed by characters that all pass
	/// CharClassifier.I gives int.MinValue with the prefix and int.MaxValue without it.
	/// </summary>
	public static int? ParseInt(this TokenReader2 reader)
	{
		NamePair2 pair = ValueParser2.ReadToken(reader);
		if (pair != null && pair.Second() == string.Empty)
		{
			string text = pair.First();
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
			{
				return result;
			}
			bool num = text.StartsWith(EmbeddedStrings.GetString(-1352013697));
			if (((num ? text.Substring(1) : text).All((char s) => CharClassifier.I(s))))
			{
				return (!num) ? int.MaxValue : int.MinValue;
			}
		}
		return null;
	}

	/// <summary>
	/// True only for multiples of 100 from 100 to 900. For example, 500 gives a quotient of 5 and
	/// true; -200 divides evenly but its quotient of -2 fails.
	/// </summary>
	private static bool IsHundredsInRange(int value)
	{
		if (value % 100 == 0)
		{
			int num = value / 100;
			if (num > 0)
			{
				return num < 10;
			}
			return false;
		}
		return false;
	}
}
