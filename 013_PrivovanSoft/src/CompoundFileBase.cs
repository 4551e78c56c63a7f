using System.Collections;
using System.IO;

/// <summary>
/// Base class that keeps the protected layout state for derived classes: sector sizes, FAT and
/// mini-FAT sector lists, directory and DIFAT starts and counts, and an in-memory stream. It also
/// provides rounding helpers for sizing.
/// </summary>
internal class CompoundFileBase
{
	protected int SectorSize;
	protected int MiniSectorSize;
	protected int MiniStreamCutoff;
	protected ArrayList FatSectors;
	protected int DirectorySectorStart;
	protected int MiniFatStart;
	protected ArrayList MiniFatSectors;
	protected MemoryStream Stream;
	protected int DifatStart;
	protected int DifatCount;
	protected int FatCount;
	protected int DirectoryCount;
	protected int MiniFatCount;
	protected int FirstDirectorySector;
	protected int ReservedOffset;

	protected static readonly byte[] Signature = new byte[] { 208, 207, 17, 224, 161, 177, 26, 225 };

	/// <summary>
	/// For a non-negative value and a positive divisor this rounds up: CeilDivide(10, 4) = 13 / 4 =
	/// 3. A zero divisor throws DivideByZeroException.
	/// </summary>
	public static int CeilDivide(int value, int divisor)
	{
		return (value + divisor - 1) / divisor;
	}

	public static int PaddingFor(int value, int divisor)
	{
		// PaddingFor(10, 4) = 3 * 4 - 10 = 2; an exact multiple gives 0.
		return CeilDivide(value, divisor) * divisor - value;
	}

	protected sealed class ChainLink
	{
		public CompoundFileEntry Sector;
		public int Index;
		public int Length;
		public int Offset;
	}

	protected enum SectorMarker
	{
		Free = -1,
		EndOfChain = -2,
		SAT = -3,
		MSAT = -4,
	}
}
