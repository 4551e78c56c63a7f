internal static partial class PresetVectors
{
	/// <summary>
	/// Runs once before the class is first used and builds nine fixed ColorValue instances. Three
	/// have one component (0, 0.5, 1.0), three have three components and three have four, each with
	/// a single 1.0 among zeros.
	/// </summary>
	static PresetVectors()
	{
		GrayBlack = new ColorValue(TypedValue.GetRoot(), 0.0);
		GrayMid = new ColorValue(TypedValue.GetRoot(), 0.5);
		GrayWhite = new ColorValue(TypedValue.GetRoot(), 1.0);
		RgbRed = new ColorValue(TypedValue.Scalar(), 1.0, 0.0, 0.0);
		RgbGreen = new ColorValue(TypedValue.Scalar(), 0.0, 1.0, 0.0);
		RgbBlue = new ColorValue(TypedValue.Scalar(), 0.0, 0.0, 1.0);
		CmykCyan = new ColorValue(TypedValue.Pair(), 1.0, 0.0, 0.0, 0.0);
		CmykMagenta = new ColorValue(TypedValue.Pair(), 0.0, 1.0, 0.0, 0.0);
		CmykYellow = new ColorValue(TypedValue.Pair(), 0.0, 0.0, 1.0, 0.0);
	}
}
