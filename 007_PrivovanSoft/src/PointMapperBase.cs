/// <summary>
/// Abstract base that forwards position and cell queries to an IPointMapper and leaves width,
/// height, cell and index rules to subclasses. The same mapper goes to the DelegatingNodeBase base
/// and into owner, so both work with one object. GetLeft2, GetTop2, IsDefined and GetCellValue are
/// virtual pass-throughs to owner that subclasses may replace.
/// </summary>
internal abstract class PointMapperBase : DelegatingNodeBase, Jz, IIndexSource, ICodec2
{
	protected internal IPointMapper owner;

	/// <summary>
	/// Nine rows of four embedded strings. The last row's fourth entry is null, so code reading
	/// that column must handle null.
	/// </summary>
	private static readonly string[][] nameTable = new string[9][]
	{
		new string[4]
		{
			EmbeddedStrings.GetString(-1351884502),
			EmbeddedStrings.GetString(-1351887565),
			EmbeddedStrings.GetString(-1351887461),
			EmbeddedStrings.GetString(-1351887804)
		},
		new string[4]
		{
			EmbeddedStrings.GetString(-1351884488),
			EmbeddedStrings.GetString(-1351887752),
			EmbeddedStrings.GetString(-1351887696),
			EmbeddedStrings.GetString(-1352009839)
		},
		new string[4]
		{
			EmbeddedStrings.GetString(-1351884535),
			EmbeddedStrings.GetString(-1351887752),
			EmbeddedStrings.GetString(-1351887347),
			EmbeddedStrings.GetString(-1352009839)
		},
		new string[4]
		{
			EmbeddedStrings.GetString(-1351884520),
			EmbeddedStrings.GetString(-1351887752),
			EmbeddedStrings.GetString(-1351887200),
			EmbeddedStrings.GetString(-1352009839)
		},
		new string[4]
		{
			EmbeddedStrings.GetString(-1351883034),
			EmbeddedStrings.GetString(-1351887752),
			EmbeddedStrings.GetString(-1351888460),
			EmbeddedStrings.GetString(-1352009839)
		},
		new string[4]
		{
			EmbeddedStrings.GetString(-1351883016),
			EmbeddedStrings.GetString(-1351887752),
			EmbeddedStrings.GetString(-1351888798),
			EmbeddedStrings.GetString(-1352009839)
		},
		new string[4]
		{
			EmbeddedStrings.GetString(-1351883061),
			EmbeddedStrings.GetString(-1351888052),
			EmbeddedStrings.GetString(-1351887908),
			EmbeddedStrings.GetString(-1351883109)
		},
		new string[4]
		{
			EmbeddedStrings.GetString(-1351883087),
			EmbeddedStrings.GetString(-1351885669),
			EmbeddedStrings.GetString(-1351885623),
			EmbeddedStrings.GetString(-1351883109)
		},
		new string[4]
		{
			EmbeddedStrings.GetString(-1351884218),
			EmbeddedStrings.GetString(-1351885184),
			EmbeddedStrings.GetString(-1351885075),
			null
		}
	};

	/// <summary>
	/// This constructor does not check mapper for null, and every pass-through below dereferences
	/// owner.
	/// </summary>
	public PointMapperBase(IPointMapper mapper)
		: base(mapper)
	{
		owner = mapper;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int GetLeft2()
	{
		return owner.TzFgZ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int GetTop2()
	{
		return owner.TzFgu();
	}

	/// <summary>
	/// Returns the static array itself, not a copy, so all callers and instances share the same
	/// rows.
	/// </summary>
	public static string[][] GetNameTable()
	{
		return nameTable;
	}

	public virtual bool IsDefined(int x, int y)
	{
		return this.owner.U6FgZ(x, y);
	}

	public virtual CellValue GetCellValue(int x, int y)
	{
		return this.owner.TzFgZ(x, y);
	}

	/// <summary>
	/// Subclasses supply these size, cell and index rules; this base class calls none of them.
	/// </summary>
	public abstract int ComputeWidth(int x, int y);

	public abstract int ComputeHeight(int x, int y);

	public abstract SegmentTable GetCell(int index, SegmentTable table);

	public abstract bool HasIndex(int x, int y);

	public abstract int GetIndex(int x, int y, int z);

	public abstract int SetIndex(int x, int y, int z);
}
