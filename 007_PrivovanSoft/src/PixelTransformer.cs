/*
 * Wraps a MappedTableBase and, when enabled, changes each block the source produces according to a
 * mask. Samples the mask marks keep their sign and their top Rank magnitude bits; all other
 * samples keep their sign and have their magnitude shifted down by a shift chosen per level and
 * component. Create reads the options; when the main option is missing it returns a disabled
 * instance that passes blocks through unchanged. Otherwise ParseFormat turns the format string
 * into ValueSlot entries, and Create hands them to ClipRegion or nM. InitializeShifts steps the
 * source through every level once to record the shift values.
 */
using System;
using System.Collections;
using System.IO;

internal sealed class PixelTransformer : DelegatingNodeBase, IPointMapper, IIndexSource, ICodec2
{
	/// <summary>
	/// When enabled is false, maskGenerator, state and shifts are never set, so every method that
	/// uses them checks enabled first.
	/// </summary>
	public PixelTransformer(MappedTableBase source, ChannelBase maskGenerator, bool enabled, int startLevel, bool blockAligned, ComponentSet components) : base(source)
	{
		this.source = source;
		this.enabled = enabled;
		this.startLevel = startLevel;
		if (enabled)
		{
			this.maskGenerator = maskGenerator;
			this.state = new ChannelState();
			this.InitializeShifts(components);
			this.blockAligned = blockAligned;
		}
	}

	public int GetRowCount()
	{
		return this.source.GetFirstIndex();
	}

	public int GetColumnCount()
	{
		return this.source.GetSecondIndex();
	}

	public ChannelBase GetChannel()
	{
		return this.maskGenerator;
	}

	public bool GetPreserveOrder()
	{
		return this.blockAligned;
	}

	public static string[][] GetFormatRows()
	{
		return PixelTransformer.formatRows;
	}

	public bool IsInRange(int first, int second)
	{
		return this.source.IsInRange(first, second);
	}

	public CellValue GetCell(int first, int second)
	{
		return this.source.GetCellAt(first, second);
	}

	public static PixelTransformer Create(MappedTableBase source, ArgumentCollection arguments, ComponentSet components)
	{
		ArrayList arrayList = ArrayList.Synchronized(new ArrayList(10));
		ChannelBase channel = null;
		// Argument keys that start with 'R' are checked against names taken from formatRows before
		// any option is read.
		arguments.ValidateKeysWithPrefix('R', ArgumentCollection.FlattenFirstValues(PixelTransformer.formatRows));
		string text = arguments.GetString(EmbeddedStrings.GetString(-1351881275));
		// With the main option absent, startLevel is -1 and no mask generator exists.
		if (text == null)
		{
			return new PixelTransformer(source, null, false, -1, false, components);
		}
		int startLevel = arguments.GetInt(EmbeddedStrings.GetString(-1351901078));
		bool blockAligned = arguments.GetBoolean(EmbeddedStrings.GetString(-1351900829));
		// allRanges starts true only when the option is not set, and the loop below clears it if
		// any slot is not a range.
		bool allRanges = !arguments.GetBoolean(EmbeddedStrings.GetString(-1351900211));
		PixelTransformer.ParseFormat(text, source.GetDepth(), arrayList);
		ValueSlot[] array = new ValueSlot[arrayList.Count];
		arrayList.CopyTo(array);
		if (allRanges)
		{
			for (int i = array.Length - 1; i >= 0; i--)
			{
				if (!array[i].isRange)
				{
					allRanges = false;
					break;
				}
			}
		}
		// ClipRegion is used only when every parsed slot is a range; one non-range slot sends all
		// the slots to nM together with the source.
		if (allRanges)
		{
			channel = new ClipRegion(array, source.GetDepth());
		}
		else
		{
			channel = new nM(array, source.GetDepth(), source);
		}
		return new PixelTransformer(source, channel, true, startLevel, blockAligned, components);
	}

	/// <summary>
	/// A 'c' token sets a component selection that applies to every later R, C or A token until the
	/// next 'c'. Before any 'c' appears, each of the count components gets an entry; for example,
	/// with count 3 an R token and its four numbers add three rectangle slots, one per component.
	/// </summary>
	protected internal static ArrayList ParseFormat(string format, int count, ArrayList result)
	{
		bool[] selected = null;
		ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(format);
		while (tokenizer.HasMoreTokens())
		{
			string text = tokenizer.NextToken();
			switch (text[0])
			{
			case 'c':
				selected = CellGrid.ParseRange(text, count);
				break;
			case 'R':
			{
				int left;
				int top;
				int width;
				int height;
				try
				{
					text = tokenizer.NextToken();
					left = int.Parse(text);
					text = tokenizer.NextToken();
					top = int.Parse(text);
					text = tokenizer.NextToken();
					width = int.Parse(text);
					text = tokenizer.NextToken();
					height = int.Parse(text);
				}
				catch (FormatException)
				{
					// A non-numeric token is reported together with the token itself; the
					// out-of-range case below gives a message with no token.
					throw new ArgumentException(EmbeddedStrings.GetString(-1351900484) + text);
				}
				catch (ArgumentOutOfRangeException)
				{
					throw new ArgumentException(EmbeddedStrings.GetString(-1351900464));
				}
				for (int i = 0; i < count; i++)
				{
					if (selected == null || selected[i])
					{
						result.Add(new ValueSlot(i, left, top, width, height));
					}
				}
				break;
			}
			case 'C':
			{
				int centerX;
				int centerY;
				int radius;
				try
				{
					text = tokenizer.NextToken();
					centerX = int.Parse(text);
					text = tokenizer.NextToken();
					centerY = int.Parse(text);
					text = tokenizer.NextToken();
					radius = int.Parse(text);
				}
				catch (FormatException)
				{
					throw new ArgumentException(EmbeddedStrings.GetString(-1351897831) + text);
				}
				catch (ArgumentOutOfRangeException)
				{
					throw new ArgumentException(EmbeddedStrings.GetString(-1351897811));
				}
				for (int i = 0; i < count; i++)
				{
					if (selected == null || selected[i])
					{
						result.Add(new ValueSlot(i, centerX, centerY, radius));
					}
				}
				break;
			}
			case 'A':
			{
				string fileName;
				try
				{
					fileName = tokenizer.NextToken();
				}
				catch (ArgumentOutOfRangeException)
				{
					throw new ArgumentException(EmbeddedStrings.GetString(-1351897740));
				}
				ValueBlock block;
				try
				{
					block = new ValueBlock(fileName);
				}
				catch (IOException)
				{
					throw new Exception(EmbeddedStrings.GetString(-1351897665));
				}
				for (int i = 0; i < count; i++)
				{
					if (selected == null || selected[i])
					{
						result.Add(new ValueSlot(i, block));
					}
				}
				break;
			}
			default:
				// Any token starting with another character stops parsing, and the message
				// includes how many slots had been added so far.
				throw new Exception(EmbeddedStrings.GetString(-1351897637) + result.Count.ToString());
			}
		}
		return result;
	}

	public StatisticsBase Transform(int component, StatisticsBase block)
	{
		return this.TransformInPlace(component, block);
	}

	public StatisticsBase TransformInPlace(int component, StatisticsBase block)
	{
		ChannelState channelState = this.state;
		int inside = 0;
		// The source transforms the block first; a disabled instance or a null block returns the
		// source's result unchanged.
		block = this.source.TransformPoint(component, block);
		if (!this.enabled || block == null)
		{
			return block;
		}
		int[] data = (int[])block.p6FgZ();
		CellValue parent = block.Parent;
		// Blocks whose parent Level is at or below startLevel are scaled as a whole, whatever the
		// mask says.
		bool belowStart = ((QuadTreeNode2)parent).Level <= this.startLevel;
		int index = block.Index;
		int offset = block.Offset;
		int width = block.Level;
		int height = block.Priority;
		int[] mask = channelState.LzFgZ();
		// The mask buffer lives in the shared state and is reused from call to call. It is
		// replaced only when the block is larger than the buffer; otherwise just the first
		// width*height entries are cleared, so a 32x32 block after a 64x64 one reuses the
		// 4096-entry array and zeroes 1024 entries.
		if (mask == null || width * height > mask.Length)
		{
			mask = new int[width * height];
			channelState.LzFgZ(mask);
		}
		else
		{
			for (int i = width * height - 1; i >= 0; i--)
			{
				mask[i] = 0;
			}
		}
		// These four fields pass the block's geometry to TryProcess through the shared state
		// object.
		channelState.epv = index;
		channelState.u = offset;
		channelState.C = width;
		channelState.y = height;
		CellValue cell = this.source.GetCellAt(base.cachedValue, component);
		// The shift comes from the table InitializeShifts built, indexed by the base class's
		// cachedValue and the component.
		int shift = this.shifts[base.cachedValue][component];
		// A false result from TryProcess zeroes the weight, unless the block is at or below
		// startLevel.
		if (!this.maskGenerator.TryProcess(channelState, (QuadTreeNode2)cell, shift, component) && !belowStart)
		{
			block.Weight = 0;
			return block;
		}
		block.Weight = block.Rank;
		if (belowStart)
		{
			// Multiplying by 1 << (2*shift) scales the block as a whole; with shift 3 the scale
			// grows 64-fold, and every sample counts toward Order.
			block.Scale *= 1 << (shift << 1);
			block.Order = width * height;
			return block;
		}
		if (this.blockAligned)
		{
			// This branch only counts nonzero mask entries; the block is scaled as a whole if at
			// least one exists, and its data is never altered.
			int j = height * width - 1;
			int found = 0;
			for (int row = height; row > 0; row--)
			{
				for (int col = width - 1; col >= 0; col--)
				{
					if (mask[j] != 0)
					{
						found++;
					}
					j--;
				}
			}
			if (found != 0)
			{
				block.Scale *= 1 << (shift << 1);
				block.Order = width * height;
			}
			return block;
		}
		// Builds Rank one-bits just below the sign bit; for Rank 3 that is 7 << 28 = 0x70000000,
		// bits 30 to 28.
		int keepMask = (1 << block.Rank) - 1 << 31 - block.Rank;
		// Rows in data are Capacity apart, so after stepping back over width samples the index
		// skips Capacity - width more to reach the end of the previous row; for Capacity 64 and
		// width 32 it skips 32.
		int rowSkip = block.Capacity - width;
		int maskIndex = height * width - 1;
		// Points at the block's last sample; with Count 0, Capacity 64, height 2 and width 32 this
		// is 64 + 31 = 95.
		int dataIndex = block.Count + block.Capacity * (height - 1) + width - 1;
		for (int row = height; row > 0; row--)
		{
			for (int col = width; col > 0; col--)
			{
				int value = data[dataIndex];
				if (mask[maskIndex] != 0)
				{
					// A sample the mask marks keeps its sign bit and only the top Rank magnitude
					// bits.
					data[dataIndex] = (int.MinValue & value) | (value & keepMask);
					inside++;
				}
				else
				{
					// An unmarked sample keeps its sign while its magnitude moves down by shift
					// bits.
					data[dataIndex] = (int.MinValue & value) | ((value & int.MaxValue) >> shift);
				}
				dataIndex--;
				maskIndex--;
			}
			dataIndex -= rowSkip;
		}
		// Rank grows by shift to account for the extra bit positions, and Order records how many
		// samples the mask marked.
		block.Rank += shift;
		block.Order = inside;
		return block;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public override void Assign(int first, int second)
	{
		// GetEntries is called on the mask generator after the base call, and only when enabled,
		// because the generator is null otherwise.
		base.Assign(first, second);
		if (this.enabled)
		{
			this.maskGenerator.GetEntries();
		}
	}

	public override void GetWidth()
	{
		base.GetWidth();
		if (this.enabled)
		{
			this.maskGenerator.GetEntries();
		}
	}

	/// <summary>
	/// Allocates levels × components entries and resets the source with Assign(0,0). For each level
	/// it stores MapIndex of every component both here and in the component record, and calls
	/// GetWidth between levels but not after the last one. It ends with another Assign(0,0), so the
	/// source is in the state that call leaves it in.
	/// </summary>
	private void InitializeShifts(ComponentSet components)
	{
		ByteFlaggedRecord record = components.Z;
		int levels = this.source.GetPending();
		int count = this.source.GetDepth();
		this.shifts = new int[levels][];
		for (int level = 0; level < levels; level++)
		{
			this.shifts[level] = new int[count];
		}
		((DelegatingNodeBase)this.source).Assign(0, 0);
		for (int i = 0; i < levels; i++)
		{
			for (int j = count - 1; j >= 0; j--)
			{
				int shift = this.source.MapIndex(j);
				this.shifts[i][j] = shift;
				record.SetNamedCell(i, j, shift);
			}
			if (i < levels - 1)
			{
				((DelegatingNodeBase)this.source).GetWidth();
			}
		}
		((DelegatingNodeBase)this.source).Assign(0, 0);
	}

	private int[][] shifts;

	private bool enabled;

	private bool blockAligned;

	private int startLevel;

	private ChannelBase maskGenerator;

	private ChannelState state;

	private MappedTableBase source;

	/// <summary>
	/// There are four rows of four strings each. Each row's first entry is an option name that
	/// Create reads (the main format, blockAligned, startLevel and the negated all-ranges flag),
	/// and the first row ends with null.
	/// </summary>
	private static readonly string[][] formatRows = new string[][]
	{
		new string[]
		{
			EmbeddedStrings.GetString(-1351881275),
			EmbeddedStrings.GetString(-1351900024),
			EmbeddedStrings.GetString(-1351899341),
			null
		},
		new string[]
		{
			EmbeddedStrings.GetString(-1351900829),
			EmbeddedStrings.GetString(-1352125675),
			EmbeddedStrings.GetString(-1351900780),
			EmbeddedStrings.GetString(-1352009839)
		},
		new string[]
		{
			EmbeddedStrings.GetString(-1351901078),
			EmbeddedStrings.GetString(-1351901031),
			EmbeddedStrings.GetString(-1351901045),
			EmbeddedStrings.GetString(-1352129157)
		},
		new string[]
		{
			EmbeddedStrings.GetString(-1351900211),
			EmbeddedStrings.GetString(-1352125675),
			EmbeddedStrings.GetString(-1351900164),
			EmbeddedStrings.GetString(-1352009839)
		}
	};
}
