/// <summary>
/// Per-index coordinate table in which each slot's kind byte decides whether it reports the shared
/// defaults (kind 0) or its own stored pair (kind 1). SetSlot turns a slot into kind 1; kinds 2 and
/// 3 make the getters throw ValidationException3, and any other kind throws a plain exception.
/// </summary>
internal sealed class SlotTable2
{
	private byte[] kinds;

	private int defaultX;

	private int defaultY;

	private int[] xs;

	private int[] ys;

	public SlotTable2(int count, int defaultX, int defaultY)
	{
		this.defaultX = defaultX;
		this.defaultY = defaultY;
		this.kinds = new byte[count];
	}

	public int DefaultX()
	{
		return this.defaultX;
	}

	public int DefaultY()
	{
		return this.defaultY;
	}

	public void SetSlot(int index, int x, int y)
	{
		// Only both negative is rejected; SetSlot(i, -1, 7) stores (defaultX, 7).
		if (x < 0 && y < 0)
		{
			throw new System.ArgumentException();
		}
		this.kinds[index] = 1;
		// The coordinate arrays stay null until the first SetSlot, and kind 0 getters never read
		// them.
		if (this.xs == null)
		{
			this.xs = new int[this.kinds.Length];
			this.ys = new int[this.kinds.Length];
		}
		this.xs[index] = x >= 0 ? x : this.defaultX;
		this.ys[index] = y >= 0 ? y : this.defaultY;
	}

	public byte GetKind(int index)
	{
		return this.kinds[index];
	}

	public int GetX(int index)
	{
		switch (this.kinds[index])
		{
		case 0:
			return this.defaultX;
		case 1:
			return this.xs[index];
		case 2:
			throw new ValidationException3();
		case 3:
			throw new ValidationException3();
		default:
			throw new System.Exception(EmbeddedStrings.GetString(-1352137074));
		}
	}

	public int GetY(int index)
	{
		switch (this.kinds[index])
		{
		case 0:
			return this.defaultY;
		case 1:
			return this.ys[index];
		case 2:
			throw new ValidationException3();
		case 3:
			throw new ValidationException3();
		default:
			throw new System.Exception(EmbeddedStrings.GetString(-1352137074));
		}
	}
}
