/*
 * Supplies internal pieces of a document conversion library. The largest, BlockDecoder, rebuilds
 * each image component by walking a quad tree: it copies leaf blocks into a per-component tile
 * buffer and then undoes a row pass and a column pass on each parent node, caching finished tiles
 * until Reset or ResetLevel clears them. ScaledWeightCalculator picks one scale factor from
 * content size against summed track sizes before deferring to its base class. AsyncSender builds
 * and runs a request only when a source, a channel and a changed request are all present, then
 * stores the channel's reply. The remaining types are a cipher that draws keys and IVs from secure
 * random bytes, resolver defaults, a dictionary-backed resolver and a RecordBuilder that tags each
 * record with one of three kind strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Allowed only on properties and events, and not inherited by overriding members.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Event, Inherited = false)]
internal sealed class PropertyOrEventAttribute : Attribute
{
	public PropertyOrEventAttribute()
		: base()
	{
	}
}
internal sealed class ProcessingException : Exception
{
	public ProcessingException()
	{
	}

	public ProcessingException(string message)
		: base(message)
	{
	}
}
internal sealed class ZeroStatusMatcher : BaseMatcher
{
	public ZeroStatusMatcher()
	{
	}

	/// <summary>
	/// Resolves a node through the rule set, falling back on the request's own value. A missing
	/// node yields false; otherwise the node is converted to Outcome and compared with Outcome.Z.
	/// </summary>
	public bool MatchesZeroStatus(AccessRequest request, IBoxMetrics metrics)
	{
		INode value = QueryExtensions.WithFallback(RuleSets.NodeRuleAU, request.axFgu());
		if (value != null)
		{
			return ValueExtensions.ToDouble<Outcome>(value) == Outcome.Z;
		}
		return false;
	}
}
/// <summary>
/// Holds an optional name and fallback text; subclasses supply the processing logic through Process
/// and TryProcess.
/// </summary>
internal abstract class NamedValueBase
{
	private readonly string name;

	private readonly string fallback;

	public NamedValueBase(string name, string fallback)
	{
		this.name = name;
		this.fallback = fallback;
	}

	public abstract void Process(EntryVisitor visitor);

	public abstract bool TryProcess(string text, Encoding encoding);

	public bool HasName()
	{
		return name != null;
	}

	public string GetNameOrEmpty()
	{
		return name ?? string.Empty;
	}

	/// <summary>
	/// A null fallback is replaced by the shared EntryKind.u value, so callers never receive null
	/// here.
	/// </summary>
	public string GetFallback()
	{
		return fallback ?? EntryKind.u;
	}
}
[ComVisible(true)]
internal sealed class CipherAlgorithm : Symmetric256Algorithm
{
	public CipherAlgorithm()
	{
	}

	/// <summary>
	/// Sizes are kept in bits, and the shift by 3 turns them into bytes; for example, a 128-bit
	/// block gives a 16-byte IV.
	/// </summary>
	public override void GenerateIV()
	{
		base.IVValue = RandomBytes.GenerateSecureBytes(base.BlockSizeValue >> 3);
	}

	public override void GenerateKey()
	{
		base.KeyValue = RandomBytes.GenerateSecureBytes(base.KeySizeValue >> 3);
	}

	/// <summary>
	/// Encryptor and decryptor share one transform class; the boolean flag picks the direction
	/// (false decrypts, true encrypts).
	/// </summary>
	public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
	{
		return new SymmetricBlockTransform(this, false, key, iv);
	}

	public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
	{
		return new SymmetricBlockTransform(this, true, key, iv);
	}
}
internal sealed class ScaledWeightCalculator : DictionaryBase
{
	internal ScaledWeightCalculator(DocumentModel document, PageSetup2 pageSetup)
		: base(document, pageSetup)
	{
	}

	internal override Dictionary<int, Span2> ComputeScaledWeights(Worksheet sheet)
	{
		chf = 1.0;
		// Track sizes are measured at scale 1.0, so the ratios below compare content size with
		// unscaled totals.
		Tuple<Dictionary<int, double>, Dictionary<int, double>> trackSizes = SheetLayout.ComputeTrackSizes(sheet, base.u.GetLimit(), 1.0);
		double widthScale = 0.0;
		double heightScale = 0.0;
		SizeD contentSize = HeaderFooterRenderer.ComputeContentSize(base.u, UnitKind.Z);
		double firstTotal = Enumerable.Sum(trackSizes.Item1, pair => pair.Value);
		double secondTotal = Enumerable.Sum(trackSizes.Item2, pair => pair.Value);
		widthScale = contentSize.u() / firstTotal;
		heightScale = contentSize.Z() / secondTotal;
		// Keeps the smaller ratio so the content fits both ways. Example: content 500 by 800
		// against totals 1000 and 1000 gives 0.5 and 0.8, so 0.5 is chosen. A zero total gives an
		// infinite ratio, which loses to the other one.
		chf = ((!(widthScale > heightScale)) ? widthScale : heightScale);
		return base.ComputeScaledWeights(sheet);
	}
}
internal sealed class BlockDecoder : Decoder
{
	/// <summary>
	/// Optional progress sink; when null, all reporting is skipped.
	/// </summary>
	private ProgressTracker progress;

	/// <summary>
	/// Number of leaf blocks summed over all components for the current level, used as the progress
	/// total.
	/// </summary>
	private int totalBlocks;

	private int decodedBlocks;

	private Source source;

	/// <summary>
	/// Element type of the current component: 3 means int samples (ChannelState), 4 means float
	/// samples (FloatMatrix).
	/// </summary>
	private int dataType;

	/// <summary>
	/// One fully assembled tile per component, built on the first LoadBlock and dropped by Reset
	/// and ResetLevel.
	/// </summary>
	private SampleFormat[] tiles;

	/// <summary>
	/// Root node level of each component at the current resolution; Assemble uses it to decide how
	/// deep inverse transforms go.
	/// </summary>
	private int[] levels;

	/// <summary>
	/// Per-level cache of fully-decoded flags, one per index, filled on the first query for that
	/// level and kept afterwards.
	/// </summary>
	private Dictionary<int, bool[]> decodedFlags = new Dictionary<int, bool[]>();

	public BlockDecoder(Source source, BufferSet buffers)
		: base(source, buffers)
	{
		this.source = source;
		int count = ((Layout)source).foFgC();
		tiles = new SampleFormat[count];
		levels = new int[count];
		progress = HandlerRegistry4.CurrentHandler();
	}

	/// <summary>
	/// A leaf counts as decoded. A parent counts only when all four children are decoded and both
	/// bound objects report C6FgZ as true.
	/// </summary>
	private bool IsFullyDecoded(QuadTreeNode2 node)
	{
		return !node.HasChildren || IsFullyDecoded(node.oMFgu()) && IsFullyDecoded(node.GetFirstChild()) && IsFullyDecoded(node.GetSecondChild()) && IsFullyDecoded(node.GetThirdChild()) && ((QuadNode)(object)node).lowerBound.C6FgZ() && ((QuadNode)(object)node).upperBound.C6FgZ();
	}

	/// <summary>
	/// The first query for a level computes flags for every index at once. An index at or beyond
	/// GetFirstTotal() throws.
	/// </summary>
	public override bool IsDecodedAt(int level, int index)
	{
		if (!decodedFlags.ContainsKey(level) || decodedFlags[level] == null)
		{
			decodedFlags[level] = new bool[GetFirstTotal()];
			for (int i = decodedFlags[level].Length - 1; i >= 0; i--)
			{
				decodedFlags[level][i] = IsFullyDecoded((QuadTreeNode2)((Grid)source).foFgZ(level, i));
			}
		}
		return decodedFlags[level][index];
	}

	public override int GetRowCount(int component)
	{
		return source.HMFgZ(component);
	}

	public override int GetColumnCount(int component)
	{
		return source.HMFgu(component);
	}

	/// <summary>
	/// Reads the tree at level GetSecondTotal(). The element type comes from Subdivide(), or
	/// defaults to 3 when that is null.
	/// </summary>
	public override SampleFormat LoadBlock(SampleFormat format, int component)
	{
		int level = GetSecondTotal();
		if (((QuadTreeNode2)((Grid)source).foFgZ(level, component)).Subdivide() == null)
		{
			dataType = 3;
		}
		else
		{
			dataType = ((QuadTreeNode2)((Grid)source).foFgZ(level, component)).Subdivide().C6Fge();
		}
		// The tile is assembled once per component, and later calls reuse it.
		if (tiles[component] == null)
		{
			switch (dataType)
			{
			case 3:
				tiles[component] = new ChannelState(0, 0, GetCellFirst(level, component), GetCellSecond(level, component));
				break;
			case 4:
				tiles[component] = new FloatMatrix(0, 0, GetCellFirst(level, component), GetCellSecond(level, component));
				break;
			}
			Assemble(tiles[component], ((Grid)source).foFgZ(level, component), component);
			// Progress completion is signalled only when the last component index is assembled, so
			// this relies on components being loaded in order.
			if (progress != null && component == ((Layout)source).foFgC() - 1)
			{
				progress.aMFgZ();
			}
		}
		// A format of the wrong element type is replaced by a new one with the same four geometry
		// values, so the tile array can be attached.
		if (format.VzFgZ() != dataType)
		{
			if (dataType == 3)
			{
				format = new ChannelState(format.Channels, format.Stride, format.Length, format.Offset);
			}
			else
			{
				format = new FloatMatrix(format.Channels, format.Stride, format.Length, format.Offset);
			}
		}
		format.WriteValue(tiles[component].VzFgZ());
		// Stride acts as the row origin, Channels as the column origin, and the tile width as the
		// row pitch. Example: width 64, Stride 2, Channels 3 gives start offset 131.
		format.Padding = tiles[component].Length * format.Stride + format.Channels;
		format.Depth = tiles[component].Length;
		format.IsSigned = false;
		return format;
	}

	/// <summary>
	/// Returns a compact copy rather than a view into the tile. The caller's array is reused when
	/// it holds at least Length times Offset samples; otherwise a new one is allocated.
	/// </summary>
	public override SampleFormat LoadBlockWithBuffer(SampleFormat format, int component)
	{
		object buffer = null;
		switch (format.GetDataType())
		{
		case 3:
		{
			int[] array = (int[])format.VzFgZ();
			if (array == null || array.Length < format.Length * format.Offset)
			{
				array = new int[format.Length * format.Offset];
			}
			buffer = array;
			break;
		}
		case 4:
		{
			float[] array2 = (float[])format.VzFgZ();
			if (array2 == null || array2.Length < format.Length * format.Offset)
			{
				array2 = new float[format.Length * format.Offset];
			}
			buffer = array2;
			break;
		}
		}
		format = LoadBlock(format, component);
		object tileData = format.VzFgZ();
		// Copies Offset rows of Length samples. Example: Length 4, Depth 64, Padding 131 copies
		// tile[131..134] and tile[195..198] into buffer[0..7].
		for (int k = 0; k < format.Offset; k++)
		{
			Array.Copy((Array)tileData, format.Padding + k * format.Depth, (Array)buffer, k * format.Length, format.Length);
		}
		format.WriteValue(buffer);
		// After copying, the buffer starts at 0 and its pitch equals its width.
		format.Padding = 0;
		format.Depth = format.Length;
		return format;
	}

	private void InverseTransform(SampleFormat target, QuadNode node, int component)
	{
		// A node with zero width or height has nothing to transform.
		if (node.Width == 0 || node.Height == 0)
		{
			return;
		}
		int x = node.X;
		int y = node.Y;
		int width = node.Width;
		int height = node.Height;
		object line = null;
		switch (((QuadTreeNode2)node).Subdivide().C6Fge())
		{
		case 3:
			// One scratch line sized to the larger side serves both the row pass and the column
			// pass.
			line = new int[Math.Max(width, height)];
			break;
		case 4:
			line = new float[Math.Max(width, height)];
			break;
		}
		// Start of the node's region inside target, measured from target's own origin (Stride,
		// Channels) with row pitch Length.
		int offset = (y - target.Stride) * target.Length + x - target.Channels;
		object data = target.VzFgZ();
		int i;
		int j;
		// The parity of MidX decides which half holds the extra sample. Width 5 splits 3+2 when
		// MidX is even and 2+3 when it is odd.
		if (((QuadTreeNode2)node).MidX % 2 == 0)
		{
			for (i = 0; i < height; i++)
			{
				Array.Copy((Array)data, offset, (Array)line, 0, width);
				// Arguments: first half from line index 0, second half after it, and output
				// written back into data at offset with step 1.
				node.lowerBound.P6FgZ((Array)line, 0, (width + 1) / 2, 1, (Array)line, (width + 1) / 2, width / 2, 1, data, offset, 1);
				offset += target.Length;
			}
		}
		else
		{
			for (i = 0; i < height; i++)
			{
				Array.Copy((Array)data, offset, (Array)line, 0, width);
				node.lowerBound.P6Fgu((Array)line, 0, width / 2, 1, (Array)line, width / 2, (width + 1) / 2, 1, data, offset, 1);
				offset += target.Length;
			}
		}
		// Rewinds offset for the column pass, which walks across columns instead of down rows.
		offset = (y - target.Stride) * target.Length + x - target.Channels;
		// The column pass picks its cast from oMFgu(), while the row pass used Subdivide(); both
		// must match the target's array type or the casts throw.
		switch (((QuadTreeNode2)node).oMFgu().C6Fge())
		{
		case 3:
		{
			int[] array = (int[])data;
			int[] array2 = (int[])line;
			if (node.MidY % 2 == 0)
			{
				for (i = 0; i < width; i++)
				{
					// Gathers one column into line from bottom to top, stepping by the row pitch.
					j = height - 1;
					int index = offset + j * target.Length;
					while (j >= 0)
					{
						array2[j] = array[index];
						j--;
						index -= target.Length;
					}
					// The same split rule applies vertically, using MidY parity; results are
					// written back with step target.Length.
					node.upperBound.P6FgZ((Array)line, 0, (height + 1) / 2, 1, (Array)line, (height + 1) / 2, height / 2, 1, data, offset, target.Length);
					offset++;
				}
				break;
			}
			for (i = 0; i < width; i++)
			{
				j = height - 1;
				int index = offset + j * target.Length;
				while (j >= 0)
				{
					array2[j] = array[index];
					j--;
					index -= target.Length;
				}
				node.upperBound.P6Fgu((Array)line, 0, height / 2, 1, (Array)line, height / 2, (height + 1) / 2, 1, data, offset, target.Length);
				offset++;
			}
			break;
		}
		case 4:
		{
			float[] array3 = (float[])data;
			float[] array4 = (float[])line;
			if (node.MidY % 2 == 0)
			{
				for (i = 0; i < width; i++)
				{
					j = height - 1;
					int index = offset + j * target.Length;
					while (j >= 0)
					{
						array4[j] = array3[index];
						j--;
						index -= target.Length;
					}
					node.upperBound.P6FgZ((Array)line, 0, (height + 1) / 2, 1, (Array)line, (height + 1) / 2, height / 2, 1, data, offset, target.Length);
					offset++;
				}
				break;
			}
			for (i = 0; i < width; i++)
			{
				j = height - 1;
				int index = offset + j * target.Length;
				while (j >= 0)
				{
					array4[j] = array3[index];
					j--;
					index -= target.Length;
				}
				node.upperBound.P6Fgu((Array)line, 0, height / 2, 1, (Array)line, height / 2, (height + 1) / 2, 1, data, offset, target.Length);
				offset++;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Leaves copy their blocks directly; parents first assemble their oMFgu branch, then, within
	/// the level limit, the other three children before the inverse transform.
	/// </summary>
	private void Assemble(SampleFormat target, QuadNode node, int component)
	{
		if (!node.HasChildren)
		{
			if (node.Width == 0 || node.Height == 0)
			{
				return;
			}
			// The block type follows dataType, which LoadBlock sets before calling Assemble.
			SampleFormat block = ((dataType == 3) ? ((SampleFormat)new ChannelState()) : ((SampleFormat)new FloatMatrix()));
			GridPosition blocks = node.Payload;
			object data = target.VzFgZ();
			for (int i = 0; i < blocks.Column; i++)
			{
				for (int j = 0; j < blocks.Row; j++)
				{
					// The same block object is passed back each time so the source can refill it.
					block = source.HMFgu(component, i, j, node, block);
					object blockData = block.VzFgZ();
					if (progress != null)
					{
						decodedBlocks++;
						progress.aMFgZ(decodedBlocks, (string)null);
					}
					for (int k = block.Offset - 1; k >= 0; k--)
					{
						// Block row k lands on target row Stride + k at column Channels, with
						// target.Length as the pitch.
						Array.Copy((Array)blockData, block.Padding + k * block.Depth, (Array)data, (block.Stride + k) * target.Length + block.Channels, block.Length);
					}
				}
			}
		}
		else if (node.HasChildren)
		{
			Assemble(target, (QuadNode)(object)((QuadTreeNode2)node).oMFgu(), component);
			// Parents above this level limit skip their three other children and the inverse
			// transform, so only the oMFgu branch is written for them.
			if (node.Level <= base.C - base.y + levels[component])
			{
				Assemble(target, (QuadNode)(object)node.GetFirstChild(), component);
				Assemble(target, (QuadNode)(object)node.GetSecondChild(), component);
				Assemble(target, (QuadNode)(object)node.GetThirdChild(), component);
				InverseTransform(target, node, component);
			}
		}
	}

	public override int GetCodecId(int component)
	{
		return BufferConstants.ExtendedKind;
	}

	/// <summary>
	/// Recaptures root levels and drops cached tiles so the next LoadBlock rebuilds them at the new
	/// level.
	/// </summary>
	public override void ResetLevel(int first, int second)
	{
		base.ResetLevel(first, second);
		int count = ((Layout)source).foFgC();
		int level = ((Layout)source).foFgy();
		for (int i = 0; i < count; i++)
		{
			levels[i] = ((Grid)source).foFgZ(level, i).Level;
		}
		if (tiles != null)
		{
			for (int n = tiles.Length - 1; n >= 0; n--)
			{
				tiles[n] = null;
			}
		}
		totalBlocks = 0;
		for (int j = 0; j < count; j++)
		{
			QuadNode root = ((Grid)source).foFgZ(level, j);
			// Level 0 has one node at (0,0); each higher level has nodes 1 to 3. Example: two
			// levels above 0 with 2 by 2 blocks per node gives (1 + 3 + 3) × 4 = 28.
			for (int k = 0; k <= base.C - base.y + root.Level; k++)
			{
				QuadNode child;
				if (k == 0)
				{
					child = (QuadNode)(object)root.FindNode(0, 0);
					if (child != null)
					{
						totalBlocks += child.Payload.Row * child.Payload.Column;
					}
				}
				else
				{
					child = (QuadNode)(object)root.FindNode(k, 1);
					if (child != null)
					{
						totalBlocks += child.Payload.Row * child.Payload.Column;
					}
					child = (QuadNode)(object)root.FindNode(k, 2);
					if (child != null)
					{
						totalBlocks += child.Payload.Row * child.Payload.Column;
					}
					child = (QuadNode)(object)root.FindNode(k, 3);
					if (child != null)
					{
						totalBlocks += child.Payload.Row * child.Payload.Column;
					}
				}
			}
		}
		decodedBlocks = 0;
		if (progress != null)
		{
			// Restarts progress at zero with the new total and a message that includes the level
			// number.
			progress.aMFgZ(0, totalBlocks, EmbeddedStrings.GetString(-1351904266) + level + EmbeddedStrings.GetString(-1351882205));
		}
	}

	/// <summary>
	/// Does the same as ResetLevel except for recounting blocks and restarting progress.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		int count = ((Layout)source).foFgC();
		int level = ((Layout)source).foFgy();
		for (int i = 0; i < count; i++)
		{
			levels[i] = ((Grid)source).foFgZ(level, i).Level;
		}
		if (tiles != null)
		{
			for (int n = tiles.Length - 1; n >= 0; n--)
			{
				tiles[n] = null;
			}
		}
	}
}
internal sealed class AsyncSender : RequestHandlerBase
{
	private readonly Config config;

	private readonly Host host;

	private Channel channel;

	/// <summary>
	/// Last flags produced by ProcessAsync; null until a request completes. HasSource returns this
	/// value.
	/// </summary>
	private ElementFlags3 result;

	public AsyncSender(Host host, Config config)
		: base(host?.UAFgZ<ContextProvider>())
	{
		this.host = host;
		this.config = config;
	}

	public ElementFlags3 HasSource()
	{
		return result;
	}

	private void SetResult(ElementFlags3 value)
	{
		result = value;
	}

	/// <summary>
	/// The lookup is cached once it succeeds; a null result is retried on the next call.
	/// </summary>
	public Channel GetChannel()
	{
		return channel ?? (channel = HostExtensions.FindVA(host, GetEndpoint()));
	}

	public string GetEndpoint()
	{
		return config.t ?? AttributeValues.t;
	}

	/// <summary>
	/// Works only when a source is set, a channel is found and the request reports a change. The
	/// previous current item is released before the new one is set and run; otherwise a completed
	/// task is returned.
	/// </summary>
	public override System.Threading.Tasks.Task HandleRequestAsync(Envelope request)
	{
		if (base.HasSource() && GetChannel() != null && base.IsChanged(request.kiq()))
		{
			ReleaseCurrent();
			Builder builder = new Builder(request);
			builder.Z(StringUtil.Z(config.m, Role.Z));
			builder.Z(Flag2.Z);
			builder.Z(HostExtensions.GetOptionalProvider<ISignatureVerifier>(host));
			SetCurrent(CreateCurrent(builder));
			return RunAsync();
		}
		return System.Threading.Tasks.Task.CompletedTask;
	}

	protected override async System.Threading.Tasks.Task ProcessAsync(ClientResponse response)
	{
		ContextHolder2 context = new ContextHolder2(((CompletionOption)config).y);
		context.SetPending((IMeasurable)config);
		context.SetEnabled(config.Z);
		context.SetHidden(config.U.MCFgZ(HeaderKeys.HeaderKey13));
		// Uses the channel field cached by GetChannel during HandleRequestAsync.
		// ConfigureAwait(false) lets the continuation run on any thread.
		ElementFlags3 flags = await channel.VAFgZ(response, context, System.Threading.CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
		// A null config value is stored as an empty string.
		flags.U.Z = config.b ?? string.Empty;
		SetResult(flags);
	}
}
/// <summary>
/// These fields are public, static and not readonly, so any caller can replace the defaults.
/// </summary>
internal static class DefaultSettings
{
	public static string DefaultName = StringTable.PA;

	public static IResolver DefaultProvider = RuleSets.NodeRuleCO;

	public static INode DefaultHandler = PropertyDefaults.PropertyDefault160;

	public static DisplayMode2 DefaultKind = DisplayMode2.Z;
}
internal sealed class DictionaryProvider<TValue> : IResolver
{
	private readonly IDictionary<string, TValue> dictionary;

	public DictionaryProvider(IDictionary<string, TValue> dictionary)
	{
		this.dictionary = dictionary;
	}

	/// <summary>
	/// Saves the reader position first. When no identifier is read or the key is missing, the
	/// reader is rewound so another resolver can try from the same spot.
	/// </summary>
	public INode Resolve(TokenReader2 reader)
	{
		int position = reader.njz();
		string key = CssValueParser.ReadIdentifier(reader);
		TValue value = default(TValue);
		if (key != null && dictionary.TryGetValue(key, out value))
		{
			// Matching follows the dictionary's own comparer; only the returned key is lowercased.
			return (INode)new KeyedHandler<TValue>(key.ToLowerInvariant(), value);
		}
		CharReader.mev(reader, position);
		return null;
	}
}
internal static class AlternateSettings
{
	public static string AlternateName = StringTable.z9;

	public static IResolver AlternateProvider = RuleSets.TimeRule;

	public static INode AlternateHandler = PropertyDefaults.PropertyDefault190;

	public static DisplayMode2 AlternateKind = DisplayMode2.u;
}
/// <summary>
/// The private constructor means records come only from the three factories or Duplicate; each
/// factory stores one of three kind strings, which the Is methods compare.
/// </summary>
internal sealed class RecordBuilder : BaseBuilder
{
	private static readonly string namedKind = EmbeddedStrings.GetString(-1352030036);

	private static readonly string prefixedKind = EmbeddedStrings.GetString(-1352029992);

	private static readonly string targetedKind = EmbeddedStrings.GetString(-1352030007);

	private string name;

	private CompletionOption option;

	private Group firstGroup;

	private Group secondGroup;

	private CompletionOption secondOption;

	private CompletionOption thirdOption;

	private string alias;

	private string origin;

	private string label;

	private RecordBuilder()
	{
	}

	/// <summary>
	/// A named record sets only the option and label; every other field keeps its default.
	/// </summary>
	public static RecordBuilder CreateNamed(CompletionOption option, string label)
	{
		RecordBuilder builder = new RecordBuilder();
		builder.SetName(namedKind);
		builder.SetOption(option);
		builder.SetLabel(label);
		return builder;
	}

	public static RecordBuilder CreateTargeted(CompletionOption option, Group firstGroup, Group secondGroup, CompletionOption secondOption, CompletionOption thirdOption)
	{
		RecordBuilder builder = new RecordBuilder();
		builder.SetName(targetedKind);
		builder.SetOption(option);
		builder.SetFirstGroup(firstGroup);
		builder.SetSecondGroup(secondGroup);
		builder.SetSecondOption(secondOption);
		builder.SetThirdOption(thirdOption);
		return builder;
	}

	public static RecordBuilder CreatePrefixed(CompletionOption option, string alias, string origin, string label)
	{
		RecordBuilder builder = new RecordBuilder();
		builder.SetName(prefixedKind);
		builder.SetOption(option);
		builder.SetAlias(alias);
		builder.SetOrigin(origin);
		builder.SetLabel(label);
		return builder;
	}

	/// <summary>
	/// Copies every field; passing true leaves the copy's label null.
	/// </summary>
	public RecordBuilder Duplicate(bool clearLabel)
	{
		RecordBuilder builder = new RecordBuilder();
		builder.SetName(Name());
		builder.SetOption(Option());
		builder.SetAlias(Alias());
		builder.SetOrigin(Origin());
		builder.SetSecondOption(SecondOption());
		builder.SetThirdOption(ThirdOption());
		builder.SetLabel(clearLabel ? null : Label());
		builder.SetFirstGroup(FirstGroup());
		builder.SetSecondGroup(SecondGroup());
		return builder;
	}

	public bool IsPrefixed()
	{
		return StringUtil.Z(Name(), prefixedKind);
	}

	public bool IsNamedOnly()
	{
		return StringUtil.Z(Name(), namedKind);
	}

	public bool IsTargeted()
	{
		return StringUtil.Z(Name(), targetedKind);
	}

	public string Name()
	{
		return name;
	}

	private void SetName(string value)
	{
		name = value;
	}

	public CompletionOption Option()
	{
		return option;
	}

	private void SetOption(CompletionOption value)
	{
		option = value;
	}

	public Group FirstGroup()
	{
		return firstGroup;
	}

	private void SetFirstGroup(Group value)
	{
		firstGroup = value;
	}

	public Group SecondGroup()
	{
		return secondGroup;
	}

	private void SetSecondGroup(Group value)
	{
		secondGroup = value;
	}

	public CompletionOption SecondOption()
	{
		return secondOption;
	}

	private void SetSecondOption(CompletionOption value)
	{
		secondOption = value;
	}

	public CompletionOption ThirdOption()
	{
		return thirdOption;
	}

	private void SetThirdOption(CompletionOption value)
	{
		thirdOption = value;
	}

	public string Alias()
	{
		return alias;
	}

	private void SetAlias(string value)
	{
		alias = value;
	}

	public string Origin()
	{
		return origin;
	}

	private void SetOrigin(string value)
	{
		origin = value;
	}

	public string Label()
	{
		return label;
	}

	private void SetLabel(string value)
	{
		label = value;
	}
}
