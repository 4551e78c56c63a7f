/// <summary>
/// Represents one indexed value: a reference to a block, a range, or a sequence.
/// </summary>
internal sealed class ValueSlot
{
	/// <summary>
	/// The referenced block.
	/// </summary>
	public ValueBlock block;

	/// <summary>
	/// Whether the slot refers to a block.
	/// </summary>
	public bool isReference;

	/// <summary>
	/// Whether the slot is a range.
	/// </summary>
	public bool isRange;

	/// <summary>
	/// The index of the slot.
	/// </summary>
	public int index;

	/// <summary>
	/// The left bound of the range.
	/// </summary>
	public int left;

	/// <summary>
	/// The top bound of the range.
	/// </summary>
	public int top;

	/// <summary>
	/// The right bound of the range.
	/// </summary>
	public int right;

	/// <summary>
	/// The bottom bound of the range.
	/// </summary>
	public int bottom;

	/// <summary>
	/// The start of the sequence.
	/// </summary>
	public int start;

	/// <summary>
	/// The length of the sequence.
	/// </summary>
	public int length;

	/// <summary>
	/// The step of the sequence.
	/// </summary>
	public int step;

	/// <summary>
	/// Initializes a new instance of the <see cref="ValueSlot" />
	/// class as a reference to a block.
	/// </summary>
	/// <param name="index">The index of the slot.</param>
	/// <param name="block">The referenced block.</param>
	public ValueSlot(int index, ValueBlock block)
	{
		isReference = true;
		isRange = false;
		this.index = index;
		this.block = block;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ValueSlot" />
	/// class as a range.
	/// </summary>
	/// <param name="index">The index of the slot.</param>
	/// <param name="left">The left bound.</param>
	/// <param name="top">The top bound.</param>
	/// <param name="right">The right bound.</param>
	/// <param name="bottom">The bottom bound.</param>
	public ValueSlot(int index, int left, int top, int right, int bottom)
	{
		isReference = false;
		this.index = index;
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
		isRange = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ValueSlot" />
	/// class as a sequence.
	/// </summary>
	/// <param name="index">The index of the slot.</param>
	/// <param name="start">The start of the sequence.</param>
	/// <param name="length">The length of the sequence.</param>
	/// <param name="step">The step of the sequence.</param>
	public ValueSlot(int index, int start, int length, int step)
	{
		// The sequence form leaves both flags false, which ToString uses to tell it apart from the
		// other two kinds.
		isReference = false;
		this.index = index;
		this.start = start;
		this.length = length;
		this.step = step;
	}

	public override string ToString()
	{
		if (isReference)
		{
			// The reference form prints only the block, without the index; a null block prints the
			// prefix alone.
			return EmbeddedStrings.GetString(-1351899654) + block?.ToString();
		}
		if (isRange)
		{
			return EmbeddedStrings.GetString(-1351900143) + index.ToString() + EmbeddedStrings.GetString(-1351900110) + left.ToString() + EmbeddedStrings.GetString(-1351900122) + top.ToString() + EmbeddedStrings.GetString(-1351900070) + right.ToString() + EmbeddedStrings.GetString(-1351900080) + bottom.ToString();
		}
		return EmbeddedStrings.GetString(-1351900090) + index.ToString() + EmbeddedStrings.GetString(-1351900051) + start.ToString() + EmbeddedStrings.GetString(-1351900061) + length.ToString() + EmbeddedStrings.GetString(-1351900007) + step.ToString();
	}
}
