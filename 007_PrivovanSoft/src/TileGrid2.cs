/*
 * Splits a single-tile image source into a grid of tiles and tracks one current tile at a time.
 * The constructor validates offsets, moves the grid origin so that the image origin falls in the
 * first tile, and counts the tiles. SetTile or NextTile must run before the per-component size and
 * position queries, because those arrays are filled there. Coordinate transforms shift by the
 * image offset in component samples around the wrapped source's transform, which the constructor
 * requires to have zero offset.
 */
using System;

internal sealed class TileGrid2 : DelegatingNodeBase, ICellTransform, ICodec2
{
	/// <summary>
	/// The wrapped source; its GetRight and GetBottom serve as the image width and height.
	/// </summary>
	private ICellTransform source;

	/// <summary>
	/// Image offset from the reference origin; with imageY, it marks where the first tile is
	/// clipped.
	/// </summary>
	private int imageX;

	private int imageY;

	/// <summary>
	/// Grid origin, no greater than the image offset and moved forward in whole tiles by the
	/// constructor.
	/// </summary>
	private int gridX;

	private int gridY;

	private int tileWidth;

	private int tileHeight;

	private int columns;

	private int rows;

	/// <summary>
	/// Per-component sizes and positions of the current tile, scaled down by each component's
	/// subsampling; allocated on the first SetTile and reused after that.
	/// </summary>
	private int[] componentWidths;

	private int[] componentHeights;

	private int[] componentX;

	private int[] componentY;

	/// <summary>
	/// Current tile in raster order, set only through SetTile.
	/// </summary>
	private int tileColumn;

	private int tileRow;

	/// <summary>
	/// Size of the current tile on the reference grid after clipping to the image.
	/// </summary>
	private int currentWidth;

	private int currentHeight;

	public override int GetWidth()
	{
		return currentWidth;
	}

	public override int GetHeight()
	{
		return currentHeight;
	}

	public override int GetLength()
	{
		// Raster index of the current tile; e.g. with 7 columns, row 1 and column 2 give 9.
		return tileRow * columns + tileColumn;
	}

	public override int GetCapacity()
	{
		return gridX;
	}

	public override int GetOffset()
	{
		return gridY;
	}

	/// <summary>
	/// The constructor requires the wrapped source to report 0 here and for GetAlign.
	/// </summary>
	public override int GetStride()
	{
		return imageX;
	}

	public override int GetAlign()
	{
		return imageY;
	}

	public override int GetLeft()
	{
		return tileWidth;
	}

	public override int GetTop()
	{
		return tileHeight;
	}

	/// <summary>
	/// Answers only for the current tile; any other tile index throws.
	/// </summary>
	public override int Assign(int tile, int component)
	{
		if (tile != GetLength())
		{
			throw new Exception(EmbeddedStrings.GetString(-1351890731));
		}
		return componentWidths[component];
	}

	public override int Blend(int tile, int component)
	{
		if (tile != GetLength())
		{
			throw new Exception(EmbeddedStrings.GetString(-1351890731));
		}
		return componentHeights[component];
	}

	public int ComputeIndex(int component)
	{
		return source.ComputeIndex(component);
	}

	public SampleFormat Transform(SampleFormat format, int component)
	{
		// Channels and Stride must be non-negative, and Length and Offset must fit within the
		// current tile's component size.
		if (format.Channels < 0 || format.Stride < 0 || format.Length > componentWidths[component] || format.Offset > componentHeights[component])
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351890088));
		}
		// The image offset in component samples; e.g. imageX 100 with a factor of 2 gives 50.
		int dx = (int)Math.Ceiling((double)imageX / (double)((ICodec2)source).Measure(component));
		int dy = (int)Math.Ceiling((double)imageY / (double)((ICodec2)source).Scale(component));
		// Moves into the source's zero-offset frame, transforms there, then moves back.
		format.Channels -= dx;
		format.Stride -= dy;
		format = source.Transform(format, component);
		format.Channels += dx;
		format.Stride += dy;
		return format;
	}

	public SampleFormat InverseTransform(SampleFormat format, int component)
	{
		if (format.Channels < 0 || format.Stride < 0 || format.Length > componentWidths[component] || format.Offset > componentHeights[component])
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351890088));
		}
		// Same shift as Transform, around the source's inverse transform.
		int dx = (int)Math.Ceiling((double)imageX / (double)((ICodec2)source).Measure(component));
		int dy = (int)Math.Ceiling((double)imageY / (double)((ICodec2)source).Scale(component));
		format.Channels -= dx;
		format.Stride -= dy;
		format = source.InverseTransform(format, component);
		format.Channels += dx;
		format.Stride += dy;
		return format;
	}

	public override void SetTile(int column, int row)
	{
		if (column < 0 || row < 0 || column >= columns || row >= rows)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351890056));
		}
		tileColumn = column;
		tileRow = row;
		// The first column starts at the image edge and later columns start on grid lines; e.g.
		// gridX 96, tileWidth 32, imageX 100: column 0 starts at 100 and column 1 at 128.
		int left = ((column != 0) ? (gridX + column * tileWidth) : imageX);
		int top = ((row != 0) ? (gridY + row * tileHeight) : imageY);
		// The last column ends at the image end; with width 200 in that example, column 6 spans
		// 288 to 300.
		int right = ((column != columns - 1) ? (gridX + (column + 1) * tileWidth) : (imageX + ((ICodec2)source).GetRight()));
		int bottom = ((row != rows - 1) ? (gridY + (row + 1) * tileHeight) : (imageY + ((ICodec2)source).GetBottom()));
		currentWidth = right - left;
		currentHeight = bottom - top;
		// The arrays are sized by the source's component count on the first call only.
		int count = ((ICodec2)source).GetDepth();
		if (componentWidths == null)
		{
			componentWidths = new int[count];
		}
		if (componentHeights == null)
		{
			componentHeights = new int[count];
		}
		if (componentX == null)
		{
			componentX = new int[count];
		}
		if (componentY == null)
		{
			componentY = new int[count];
		}
		for (int i = 0; i < count; i++)
		{
			// Edges are divided by the subsampling factor and rounded up; e.g. a factor of 2 turns
			// 100 to 128 into 50 to 64, a width of 14.
			componentX[i] = (int)Math.Ceiling((double)left / (double)((ICodec2)source).Measure(i));
			componentY[i] = (int)Math.Ceiling((double)top / (double)((ICodec2)source).Scale(i));
			componentWidths[i] = (int)Math.Ceiling((double)right / (double)((ICodec2)source).Measure(i)) - componentX[i];
			componentHeights[i] = (int)Math.Ceiling((double)bottom / (double)((ICodec2)source).Scale(i)) - componentY[i];
		}
	}

	public override void NextTile()
	{
		// Moving past the last tile throws DataFormatException.
		if (tileColumn == columns - 1 && tileRow == rows - 1)
		{
			throw new DataFormatException();
		}
		// Moves left to right, then wraps to column 0 of the next row.
		if (tileColumn < columns - 1)
		{
			SetTile(tileColumn + 1, tileRow);
		}
		else
		{
			SetTile(0, tileRow + 1);
		}
	}

	public override GridPosition Apply(GridPosition position)
	{
		if (position != null)
		{
			// Row receives the tile column and Column the tile row; a given object is reused,
			// otherwise a new one is created.
			position.Row = tileColumn;
			position.Column = tileRow;
			return position;
		}
		return new GridPosition(tileColumn, tileRow);
	}

	public override int Fit(int component)
	{
		return componentX[component];
	}

	public override int Wrap(int component)
	{
		return componentY[component];
	}

	public override GridPosition Transform(GridPosition size)
	{
		if (size != null)
		{
			// Row receives the column count and Column the row count.
			size.Row = columns;
			size.Column = rows;
			return size;
		}
		return new GridPosition(columns, rows);
	}

	public override int GetPending()
	{
		// Total number of tiles in the grid.
		return columns * rows;
	}

	public GridPosition GetOrigin(GridPosition origin)
	{
		if (origin != null)
		{
			origin.Row = gridX;
			origin.Column = gridY;
			return origin;
		}
		return new GridPosition(gridX, gridY);
	}

	public override string ToString()
	{
		return EmbeddedStrings.GetString(-1351890025) + source?.ToString() + EmbeddedStrings.GetString(-1352016235) + GetPending() + EmbeddedStrings.GetString(-1351890047) + tileWidth + EmbeddedStrings.GetString(-1351890016) + tileHeight;
	}

	public TileGrid2(ICellTransform source, int imageX, int imageY, int gridX, int gridY, int tileWidth, int tileHeight)
		: base(source)
	{
		this.source = source;
		this.imageX = imageX;
		this.imageY = imageY;
		this.gridX = gridX;
		this.gridY = gridY;
		this.tileWidth = tileWidth;
		this.tileHeight = tileHeight;
		// The source must be a single tile with zero image offset.
		if (source.GetPending() != 1)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351890448));
		}
		if (source.GetStride() != 0 || source.GetAlign() != 0)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351890918));
		}
		// All values must be non-negative, and the grid origin may not lie past the image offset.
		if (this.imageX < 0 || this.imageY < 0 || this.gridX < 0 || this.gridY < 0 || this.tileWidth < 0 || this.tileHeight < 0 || this.gridX > this.imageX || this.gridY > this.imageY)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351890943));
		}
		// A zero tile size means a single tile that reaches from the grid origin to the image end.
		if (this.tileWidth == 0)
		{
			this.tileWidth = this.imageX + ((ICodec2)source).GetRight() - this.gridX;
		}
		if (this.tileHeight == 0)
		{
			this.tileHeight = this.imageY + ((ICodec2)source).GetBottom() - this.gridY;
		}
		// Advances the origin by whole tiles; e.g. imageX 100, gridX 0, tileWidth 32 moves gridX
		// to 96, leaving an offset of 4.
		if (this.imageX - this.gridX >= this.tileWidth)
		{
			this.gridX += (this.imageX - this.gridX) / this.tileWidth * this.tileWidth;
		}
		if (this.imageY - this.gridY >= this.tileHeight)
		{
			this.gridY += (this.imageY - this.gridY) / this.tileHeight * this.tileHeight;
		}
		if (this.imageX - this.gridX >= this.tileWidth || this.imageY - this.gridY >= this.tileHeight)
		{
			HandlerRegistry4.CurrentFormat().Log(1, EmbeddedStrings.GetString(-1351890880) + this.gridX + EmbeddedStrings.GetString(-1352019671) + this.gridY + EmbeddedStrings.GetString(-1351890813));
		}
		// The counts cover the extent from the grid origin to the image end, rounded up to whole tiles.
		columns = (int)Math.Ceiling((double)(this.imageX + ((ICodec2)source).GetRight() - this.gridX) / (double)this.tileWidth);
		// Rows follow the same rule; e.g. imageY 0, gridY 0, height 100 and tileHeight 64 give 2
		// rows.
		rows = (int)Math.Ceiling((double)(this.imageY + ((ICodec2)source).GetBottom() - this.gridY) / (double)this.tileHeight);
	}
}
