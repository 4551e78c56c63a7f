/// <summary>
/// Plain mutable holder of image directory fields, with no behaviour of its own. The constructor
/// sets one sample per pixel, one bit per sample, planar configuration 1, threshold -1, tile depth
/// 1, inch resolution units, top-left orientation, MSB-to-LSB fill order and IsValid true. It also
/// sets the enum defaults for compression, predictor, photometric, image type, sample format, data
/// type and placement. Indexes starts with four zeros, Limits with {2, 2}, Ranges and Bounds with
/// two zeros each, and Lookup and Palette with three null rows. All other fields keep their type
/// defaults.
/// </summary>
internal sealed class ImageDirectory
{
	public PageKind Compression;

	public CompressionKind Predictor;

	public PhotometricKind Photometric;

	public ImageDither ImageType;

	public FillOrder FillOrder;

	public AnchorPoint Orientation;

	public DataKind DataType;

	public int[] Indexes = new int[4];

	public int Width;

	public int Height;

	public int BitsPerSample;

	public int Depth;

	public int StripCount;

	public int TileDepth;

	public short SamplesPerPixel;

	public short PlanarConfig;

	public int ThresholdSetting;

	public ushort TileWidth;

	public ushort TileHeight;

	public double XResolution;

	public double YResolution;

	public float XOffset;

	public float YOffset;

	public MeasurementUnit ResolutionUnit;

	public PlanarConfiguration SampleFormat;

	public float Gamma;

	public float Contrast;

	public short Alignment2;

	public bD[] Chunks;

	public int Lines;

	public int Pages;

	public ulong[] StripOffsets;

	public ulong[] StripByteCounts;

	public bool IsValid;

	public int Index;

	public long[] LongValues;

	public ChromaSiting Placement;

	public float[] FloatValues;

	public int ByteCount;

	public string Description;

	public int Version;

	public VD[] Entries;

	public short[] Limits = new short[2] { 2, 2 };

	public short[][] Lookup = new short[3][];

	public short[] Ranges = new short[2];

	public short[][] Palette = new short[3][];

	public short[] Bounds = new short[2];

	public ImageDirectory()
	{
		Compression = PageKind.MSB2LSB;
		Predictor = CompressionKind.UINT8;
		Photometric = PhotometricKind.MINISWHITE;
		SampleFormat = PlanarConfiguration.UNKNOWN;
		FillOrder = FillOrder.MSB2LSB;
		SamplesPerPixel = 1;
		ImageType = ImageDither.BILEVEL;
		Orientation = AnchorPoint.TOPLEFT;
		PlanarConfig = 1;
		ThresholdSetting = -1;
		TileDepth = 1;
		IsValid = true;
		ResolutionUnit = MeasurementUnit.INCH;
		DataType = DataKind.UINT;
		BitsPerSample = 1;
		Placement = ChromaSiting.CENTERED;
	}
}
