/// <summary>
/// Converts alignment enum values, and a ColorValue plus alpha, into their counterpart types.
/// </summary>
internal static class ConversionExtensions
{
	public static Alignment2 ToAlignment(this Alignment3 alignment)
	{
		switch (alignment)
		{
		case Alignment3.u:
			return Alignment2.u;
		case Alignment3.C:
			return Alignment2.C;
		default:
			return Alignment2.Z;
		}
	}

	public static Color ToColor(this ColorValue color, double alpha)
	{
		// A failed channel lookup yields Color.q; otherwise each fraction is scaled by 255 and
		// truncated, so 0.5 becomes 127.
		if (!color.u(out var red, out var green, out var blue))
		{
			return Color.q;
		}
		return new Color((byte)(alpha * 255.0), (byte)(255.0 * red), (byte)(255.0 * green), (byte)(255.0 * blue));
	}
}
