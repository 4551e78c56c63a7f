/*
 * Derives tile grid geometry from a StreamIndex and answers size queries for the current tile,
 * chosen by tileColumn and tileRow, at reduced resolution levels. Most size methods divide a pixel
 * start and end by 2 to the power of the levels above the requested one, round both up and return
 * the difference. The constructor does not fill tileOffsets, tileXCounts, tileYCounts, tiles,
 * tileIsSolid, tileStarts or tileInfos, so these must be set before the span, cell and layout
 * methods run. ComputeTileLayout walks a quad tree, giving each leaf cell sizes, cell counts and a
 * level number.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class TiledImageLayout : ImageLayer, Grid, Layout
{
	protected internal BufferSet context;

	protected internal bool[] tileIsSolid;

	protected internal int[] tileStarts;

	protected internal MatrixData[] tileInfos;

	private static readonly string[][] labels;

	protected internal int[] tileOffsets;

	protected internal int tileCount;

	protected internal int levelCount;

	protected internal QuadNode[] tiles;

	protected internal int contentWidth;

	protected internal int contentHeight;

	protected internal int imageWidth;

	protected internal int imageHeight;

	protected internal int marginLeft;

	protected internal int marginTop;

	protected internal int[] tileXOffsets;

	protected internal int[] tileYOffsets;

	protected internal int[] tileXCounts;

	protected internal int[] tileYCounts;

	protected internal int tileWidth;

	protected internal int tileHeight;

	protected internal int tilesAcross;

	protected internal int tilesDown;

	protected internal int totalTiles;

	protected internal int tileColumn;

	protected internal int tileRow;

	protected internal StreamIndex source;

	protected internal int bitsPerSample;

	protected internal int bitsPerPixel;

	protected internal float scaleX;

	protected internal float bitRate;

	protected internal TiledImageLayout(StreamIndex index, BufferSet buffers)
	{
		this.context = buffers;
		this.source = index;
		this.tileCount = index.loFgM();
		// Per-component arrays are sized by tileCount and start zeroed.
		this.tileXOffsets = new int[this.tileCount];
		this.tileYOffsets = new int[this.tileCount];
		this.tileXCounts = new int[this.tileCount];
		this.tileYCounts = new int[this.tileCount];
		this.contentWidth = index.loFgC();
		this.contentHeight = index.loFgy();
		this.imageWidth = index.loFgU();
		this.imageHeight = index.loFgb();
		GridPosition origin = index.Z((GridPosition) null);
		// The origin's Row supplies the left margin and its Column the top margin; GetTileCoords
		// and GetTileCounts follow the same Row-for-x convention.
		this.marginLeft = origin.Row;
		this.marginTop = origin.Column;
		this.tileWidth = index.loFgD();
		this.tileHeight = index.loFgt();
		// The across count is a ceiling division of the span from marginLeft to
		// imageWidth+contentWidth. For example, imageWidth 10, contentWidth 100, marginLeft 0 and
		// tileWidth 32 give (110+31)/32 = 4.
		this.tilesAcross = (this.imageWidth + this.contentWidth - this.marginLeft + this.tileWidth - 1) / this.tileWidth;
		this.tilesDown = (this.imageHeight + this.contentHeight - this.marginTop + this.tileHeight - 1) / this.tileHeight;
		this.totalTiles = this.tilesAcross * this.tilesDown;
	}

	[SpecialName]
	public virtual int GetSourceWidth() => this.source.loFge();

	[SpecialName]
	public virtual int GetSourceHeight() => this.source.loFgm();

	[SpecialName]
	public virtual int GetLevelCount() => this.tileCount;

	/// <summary>
	/// Row-major index: with 4 tiles across, row 1 column 2 is tile 6.
	/// </summary>
	[SpecialName]
	public virtual int GetTileIndex() => this.tileRow * this.tilesAcross + this.tileColumn;

	public static string[][] GetLabels() => TiledImageLayout.labels;

	public virtual int GetLevel() => this.levelCount;

	public virtual float GetScaleX() => this.scaleX;

	public virtual float ComputeBitRate()
	{
		// The result is also cached in bitRate; a zero divisor gives infinity or NaN under float
		// rules rather than an exception.
		this.bitRate = (float) this.bitsPerPixel * 8f / (float) this.source.loFgu() / (float) this.source.loFgZ();
		return this.bitRate;
	}

	public virtual int GetBitsPerSample() => this.bitsPerSample;

	public virtual int GetBitsPerPixel() => this.bitsPerPixel;

	[SpecialName]
	public virtual int GetTileWidthOfSource() => this.source.Z((GridPosition) null).Row;

	[SpecialName]
	public virtual int GetTileHeightOfSource() => this.source.Z((GridPosition) null).Column;

	[SpecialName]
	public virtual int GetContentWidth() => this.source.loFgD();

	[SpecialName]
	public virtual int GetContentHeight() => this.source.loFgt();

	public int GetTileWidth(int component) => this.source.u(component);

	public virtual int GetTileHeight(int component) => this.source.C(component);

	public virtual int GetTileCountX(int level)
	{
		int maxLevel = this.context.Outer.JoFgy(this.GetTileIndex());
		// A level above the maximum reported for the current tile throws; the difference between
		// the two becomes shift, the number of halvings.
		if (level > maxLevel)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352136899) + this.tileColumn.ToString() + EmbeddedStrings.GetString(-1352088955) + this.tileRow.ToString());
		int start;
		int shift = maxLevel - level;
		// The first column starts at imageWidth and the others at their tile boundary, while the
		// last column ends at imageWidth+contentWidth. With imageWidth 10, tileWidth 32,
		// marginLeft 0 and shift 1, column 0 gives ceil(32/2) - ceil(10/2) = 16 - 5 = 11.
		start = this.tileColumn == 0 ? this.imageWidth : this.marginLeft + this.tileColumn * this.tileWidth;
		return ((this.tileColumn < this.tilesAcross - 1 ? this.marginLeft + (this.tileColumn + 1) * this.tileWidth : this.imageWidth + this.contentWidth) + (1 << shift) - 1) / (1 << shift) - (start + (1 << shift) - 1) / (1 << shift);
	}

	public virtual int GetTileCountY(int level)
	{
		int maxLevel = this.context.Outer.JoFgy(this.GetTileIndex());
		if (level > maxLevel)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352136899) + this.tileColumn.ToString() + EmbeddedStrings.GetString(-1352088955) + this.tileRow.ToString());
		int start;
		int shift = maxLevel - level;
		// Same rule as GetTileCountX, applied to rows with marginTop, tileHeight and
		// imageHeight+contentHeight.
		start = this.tileRow == 0 ? this.imageHeight : this.marginTop + this.tileRow * this.tileHeight;
		return ((this.tileRow < this.tilesDown - 1 ? this.marginTop + (this.tileRow + 1) * this.tileHeight : this.imageHeight + this.contentHeight) + (1 << shift) - 1) / (1 << shift) - (start + (1 << shift) - 1) / (1 << shift);
	}

	public virtual int GetTileCellWidth(int level)
	{
		int maxLevel = this.context.Outer.JoFgu();
		if (level > maxLevel)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352136862));
		int shift = maxLevel - level;
		// Gives the width of the whole content at the level; e.g. imageWidth 10 and contentWidth
		// 100 at shift 2 give ceil(110/4) - ceil(10/4) = 28 - 3 = 25.
		return (this.imageWidth + this.contentWidth + (1 << shift) - 1) / (1 << shift) - (this.imageWidth + (1 << shift) - 1) / (1 << shift);
	}

	public virtual int GetTileCellHeight(int level)
	{
		int maxLevel = this.context.Outer.JoFgu();
		if (level > maxLevel)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352136862));
		int shift = maxLevel - level;
		return (this.imageHeight + this.contentHeight + (1 << shift) - 1) / (1 << shift) - (this.imageHeight + (1 << shift) - 1) / (1 << shift);
	}

	public virtual int GetColumnCount(int level)
	{
		int maxLevel = this.context.Outer.JoFgu();
		if (level > maxLevel)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352136862));
		int shift = maxLevel - level;
		// Returns imageWidth rounded up after shift halvings, i.e. the content start position at
		// that level.
		return (this.imageWidth + (1 << shift) - 1) / (1 << shift);
	}

	public virtual int GetRowCount(int level)
	{
		int maxLevel = this.context.Outer.JoFgu();
		if (level > maxLevel)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352136862));
		int shift = maxLevel - level;
		return (this.imageHeight + (1 << shift) - 1) / (1 << shift);
	}

	public int GetTileSpanX(int tileIndex, int component, int level)
	{
		int currentTile = this.GetTileIndex();
		// Only the current tile may be queried; any other index throws.
		if (tileIndex != currentTile)
			throw new Exception(EmbeddedStrings.GetString(-1352136754));
		int shift = this.tileOffsets[component] - level;
		// The tile's end boundary is first rounded up by source.u(component) and then by 2^shift,
		// and tileXCounts[component] rounded by 2^shift is subtracted. Here shift comes from
		// tileOffsets, not from context.
		return (((this.tileColumn < this.tilesAcross - 1 ? this.marginLeft + (this.tileColumn + 1) * this.tileWidth : this.imageWidth + this.contentWidth) + this.source.u(component) - 1) / this.source.u(component) + (1 << shift) - 1) / (1 << shift) - (this.tileXCounts[component] + (1 << shift) - 1) / (1 << shift);
	}

	public int GetTileSpanY(int tileIndex, int component, int level)
	{
		int currentTile = this.GetTileIndex();
		if (tileIndex != currentTile)
			throw new Exception(EmbeddedStrings.GetString(-1352136754));
		int shift = this.tileOffsets[component] - level;
		return (((this.tileRow < this.tilesDown - 1 ? this.marginTop + (this.tileRow + 1) * this.tileHeight : this.imageHeight + this.contentHeight) + this.source.C(component) - 1) / this.source.C(component) + (1 << shift) - 1) / (1 << shift) - (this.tileYCounts[component] + (1 << shift) - 1) / (1 << shift);
	}

	public int GetSpanX(int component, int level)
	{
		int start;
		// Unlike the tile spans, this covers the whole content from imageWidth to
		// imageWidth+contentWidth and takes its maximum level from context.Outer.JoFgu(component)
		// without a level check.
		int shift = this.context.Outer.JoFgu(component) - level;
		start = (this.imageWidth + this.source.u(component) - 1) / this.source.u(component);
		return ((this.imageWidth + this.contentWidth + this.source.u(component) - 1) / this.source.u(component) + (1 << shift) - 1) / (1 << shift) - (start + (1 << shift) - 1) / (1 << shift);
	}

	public int GetSpanY(int component, int level)
	{
		int start;
		int shift = this.context.Outer.JoFgu(component) - level;
		start = (this.imageHeight + this.source.C(component) - 1) / this.source.C(component);
		return ((this.imageHeight + this.contentHeight + this.source.C(component) - 1) / this.source.C(component) + (1 << shift) - 1) / (1 << shift) - (start + (1 << shift) - 1) / (1 << shift);
	}

	public GridPosition GetTileCoords(GridPosition position)
	{
		if (position != null)
		{
			// Row receives the column and Column the row; a supplied instance is reused and
			// returned, otherwise a new one is allocated.
			position.Row = this.tileColumn;
			position.Column = this.tileRow;
			return position;
		}
		return new GridPosition(this.tileColumn, this.tileRow);
	}

	public int GetCellWidth(int component, int level)
	{
		int shift = this.tileOffsets[component] - level;
		// A level above tileOffsets[component] throws. The start is the larger of the tile's left
		// boundary and imageWidth, rounded up by the component tile width and then by 2^shift in
		// double arithmetic.
		if (shift < 0)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352136899) + this.tileColumn.ToString() + EmbeddedStrings.GetString(-1352088955) + this.tileRow.ToString());
		return (int) Math.Ceiling(Math.Ceiling((double) Math.Max(this.marginLeft + this.tileColumn * this.tileWidth, this.imageWidth) / (double) this.GetTileWidth(component)) / (double) (1 << shift));
	}

	public int GetCellHeight(int component, int level)
	{
		int shift = this.tileOffsets[component] - level;
		if (shift < 0)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352136899) + this.tileColumn.ToString() + EmbeddedStrings.GetString(-1352088955) + this.tileRow.ToString());
		return (int) Math.Ceiling(Math.Ceiling((double) Math.Max(this.marginTop + this.tileRow * this.tileHeight, this.imageHeight) / (double) this.GetTileHeight(component)) / (double) (1 << shift));
	}

	public GridPosition GetTileCounts(GridPosition position)
	{
		if (position != null)
		{
			position.Row = this.tilesAcross;
			position.Column = this.tilesDown;
			return position;
		}
		return new GridPosition(this.tilesAcross, this.tilesDown);
	}

	public int GetTileTotal() => this.tilesAcross * this.tilesDown;

	public QuadNode GetTile(int tileIndex, int component)
	{
		// Only the current tile is held, and component must lie between 0 and tileCount-1.
		if (tileIndex != this.GetTileIndex())
			throw new ArgumentException(EmbeddedStrings.GetString(-1352137153));
		if (component < 0 || component >= this.tileCount)
			throw new ArgumentException(EmbeddedStrings.GetString(-1352137101));
		return this.tiles[component];
	}

	public static TiledImageLayout Create(BinaryStreamBase stream, StreamIndex index, ArgumentCollection arguments, BufferSet buffers, bool flag, SymbolTable2 symbols)
	{
		// Arguments starting with 'B' are checked against the flattened first values of labels
		// before a Bo is constructed and returned.
		arguments.ValidateKeysWithPrefix('B', ArgumentCollection.FlattenFirstValues(TiledImageLayout.GetLabels()));
		return new Bo(index, stream, buffers, arguments, flag, symbols);
	}

	public abstract Nz BuildTile(int tileIndex, int component, int level, QuadNode node, int x, int y, Nz target);

	public int GetSourceBits(int tileIndex, int component, int level) => this.context.Mapping.OzFgZ(tileIndex, component, level);

	public int GetSourceBitsAlt(int tileIndex, int component, int level) => this.context.Mapping.OzFgu(tileIndex, component, level);

	protected internal virtual void ComputeTileLayout(int component, QuadNode node)
	{
		int tileIndex = this.GetTileIndex();
		// These two histogram lookups, made with the byte 3, give the cell dimensions used for
		// every leaf under this call.
		int cellWidth = this.context.Histogram.kzFgZ((byte) 3, tileIndex, component);
		int cellHeight = this.context.Histogram.kzFgu((byte) 3, tileIndex, component);
		if (!node.HasChildren)
		{
			// When source.nev() holds, Ordinal and Index become 1 shifted by the smaller of the
			// cell and source logarithms, with the source one lowered by 1 above level 0. For
			// example, cellWidth 64 with source 64 gives 64 at level 0 and 32 at other levels.
			if (this.source.nev())
			{
				int widthLog = IntegerMath.Log2(this.GetSourceBits(tileIndex, component, node.Level));
				int heightLog = IntegerMath.Log2(this.GetSourceBitsAlt(tileIndex, component, node.Level));
				int cellWidthLog = IntegerMath.Log2(cellWidth);
				int cellHeightLog = IntegerMath.Log2(cellHeight);
				if (node.Level == 0)
				{
					node.Ordinal = cellWidthLog < widthLog ? 1 << cellWidthLog : 1 << widthLog;
					node.Index = cellHeightLog < heightLog ? 1 << cellHeightLog : 1 << heightLog;
				}
				else
				{
					node.Ordinal = cellWidthLog < widthLog - 1 ? 1 << cellWidthLog : 1 << widthLog - 1;
					node.Index = cellHeightLog < heightLog - 1 ? 1 << cellHeightLog : 1 << heightLog - 1;
				}
			}
			else
			{
				node.Ordinal = cellWidth;
				node.Index = cellHeight;
			}
			if (node.Payload == null)
				node.Payload = new GridPosition();
			// Nodes with zero width or height get zero cell counts.
			if (node.Width == 0 || node.Height == 0)
			{
				node.Payload.Row = 0;
				node.Payload.Column = 0;
			}
			else
			{
				int sourceWidth = this.GetSourceWidth();
				int sourceHeight = this.GetSourceHeight();
				int originX = sourceWidth;
				int originY = sourceHeight;
				// MortonCode decides which origin components are zeroed: 0 keeps both source
				// dimensions, 1 zeroes X, 2 zeroes Y and 3 zeroes both; any other code throws.
				switch (((QuadTreeNode2) node).MortonCode)
				{
					case 0:
						break;
					case 1:
						originX = 0;
						break;
					case 2:
						originY = 0;
						break;
					case 3:
						originX = 0;
						originY = 0;
						break;
					default:
						throw new Exception(EmbeddedStrings.GetString(-1352137074));
				}
				if (((QuadTreeNode2) node).MidX - originX < 0 || node.MidY - originY < 0)
					throw new ArgumentException(EmbeddedStrings.GetString(-1352137038));
				// Counts the Ordinal-wide cells the node touches: adding one cell to the start and
				// subtracting it back keeps the result equal to floor((x+Width-1)/Ordinal) -
				// floor(x/Ordinal) + 1. For example, x 10, Width 20 and Ordinal 8 give 3.
				int startX = ((QuadTreeNode2) node).MidX - originX + node.Ordinal;
				node.Payload.Row = (startX + node.Width - 1) / node.Ordinal - (startX / node.Ordinal - 1);
				int startY = node.MidY - originY + node.Index;
				node.Payload.Column = (startY + node.Height - 1) / node.Index - (startY / node.Index - 1);
			}
			// Solid components derive the level from the first index entry adjusted by depth; the
			// others look up the entry for the node's Level and MortonCode.
			if (this.tileIsSolid[component])
			{
				node.level = this.tileStarts[component] + (this.tileInfos[component].Indices[0][0] - (this.tileOffsets[component] - node.Depth)) - 1;
				return;
			}
			node.level = this.tileStarts[component] + this.tileInfos[component].Indices[node.Level][((QuadTreeNode2) node).MortonCode] - 1;
		}
		else
		{
			// Internal nodes only recurse, visiting the four children in the fixed order oMFgu,
			// first, second, third.
			this.ComputeTileLayout(component, (QuadNode) ((QuadTreeNode2) node).oMFgu());
			this.ComputeTileLayout(component, (QuadNode) node.GetFirstChild());
			this.ComputeTileLayout(component, (QuadNode) node.GetSecondChild());
			this.ComputeTileLayout(component, (QuadNode) node.GetThirdChild());
		}
	}
}
