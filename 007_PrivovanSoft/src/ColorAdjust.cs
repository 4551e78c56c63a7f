/*
 * Adjusts a Color in HSL space. Each With/Scale method converts through SkiaSharp's SKColor.ToHsl,
 * changes one component on an HslColor whose setters clamp to 0..1, and converts back with the
 * HSL-to-RGB routine in ToColor. Blend instead mixes the three channels linearly.
 */
using SkiaSharp;

internal static class ColorAdjust {
	public static Color WithLightness(Color color, double value) {
		HslColor hsl = ToHsl(color);
		hsl.Lightness(value);
		return ToColor(hsl);
	}

	public static Color ScaleLightness(Color color, double factor) {
		HslColor hsl = ToHsl(color);
		hsl.Lightness(hsl.Lightness() * factor);
		return ToColor(hsl);
	}

	public static Color WithSaturation(Color color, double value) {
		HslColor hsl = ToHsl(color);
		hsl.Saturation(value);
		return ToColor(hsl);
	}

	public static Color ScaleSaturation(Color color, double factor) {
		HslColor hsl = ToHsl(color);
		hsl.Saturation(hsl.Saturation() * factor);
		return ToColor(hsl);
	}

	public static Color WithHue(Color color, double value) {
		HslColor hsl = ToHsl(color);
		hsl.Hue(value);
		return ToColor(hsl);
	}

	/// <summary>
	/// Hue is clamped, not wrapped: hue 0.6 scaled by 2 becomes 1.0, and any negative result
	/// becomes 0.
	/// </summary>
	public static Color ScaleHue(Color color, double factor) {
		HslColor hsl = ToHsl(color);
		hsl.Hue(hsl.Hue() * factor);
		return ToColor(hsl);
	}

	/// <summary>
	/// Zero lightness yields black, and zero saturation yields a gray equal to lightness. Otherwise
	/// the two-level formula applies. Example with L=0.25, S=0.5, H=0: high=0.375 and low=0.125.
	/// The red offset 1/3 gives high, the green offset 0 gives low, and the blue offset wraps from
	/// -1/3 to 2/3 and gives low. The bytes are therefore (95, 31, 31), since the casts truncate.
	/// </summary>
	private static Color ToColor(HslColor hsl) {
		double red;
		double green;
		double blue;
		if (hsl.Lightness() == 0.0) {
			double gray = 0.0;
			blue = gray;
			green = gray;
			red = gray;
		} else if (hsl.Saturation() == 0.0) {
			double gray = hsl.Lightness();
			blue = gray;
			green = gray;
			red = gray;
		} else {
			double high = ((hsl.Lightness() <= 0.5) ? (hsl.Lightness() * (1.0 + hsl.Saturation())) : (hsl.Lightness() + hsl.Saturation() - hsl.Lightness() * hsl.Saturation()));
			double low = 2.0 * hsl.Lightness() - high;
			double[] offsets = new double[3]
			{
				hsl.Hue() + 1.0 / 3.0,
				hsl.Hue(),
				hsl.Hue() - 1.0 / 3.0
			};
			double[] channels = new double[3];
			for (int i = 0; i < 3; i++) {
				if (offsets[i] < 0.0) {
					offsets[i]++;
				}
				if (offsets[i] > 1.0) {
					offsets[i]--;
				}
				// Each channel follows a piecewise ramp: it rises below 1/6, stays flat at high up
				// to 1/2, falls until 2/3, and is low after that.
				if (6.0 * offsets[i] < 1.0) {
					channels[i] = low + (high - low) * offsets[i] * 6.0;
				} else if (2.0 * offsets[i] < 1.0) {
					channels[i] = high;
				} else if (3.0 * offsets[i] < 2.0) {
					channels[i] = low + (high - low) * (2.0 / 3.0 - offsets[i]) * 6.0;
				} else {
					channels[i] = low;
				}
			}
			red = channels[0];
			green = channels[1];
			blue = channels[2];
		}
		return new Color((byte)(255.0 * red), (byte)(255.0 * green), (byte)(255.0 * blue));
	}

	/// <summary>
	/// SKColor.ToHsl reports hue in degrees 0..360 and saturation and lightness as 0..100. They are
	/// divided down to the 0..1 range that HslColor stores.
	/// </summary>
	private static HslColor ToHsl(Color color) {
		HslColor hsl = new HslColor();
		new SKColor(color.u(), color.C(), color.y(), color.Z()).ToHsl(out var h, out var s, out var l);
		hsl.Hue((double)h / 360.0);
		hsl.Saturation((double)s / 100.0);
		hsl.Lightness((double)l / 100.0);
		return hsl;
	}

	/// <summary>
	/// ratio weights the first color: ratio 0.25 with channels 200 and 100 gives 50 + 75 = 125.
	/// Fractions are truncated by the byte cast.
	/// </summary>
	public static Color Blend(Color first, Color second, double ratio) {
		byte r = (byte)((double)(int)first.u() * ratio + (double)(int)second.u() * (1.0 - ratio));
		byte g = (byte)((double)(int)first.C() * ratio + (double)(int)second.C() * (1.0 - ratio));
		byte b = (byte)((double)(int)first.y() * ratio + (double)(int)second.y() * (1.0 - ratio));
		return new Color(r, g, b);
	}

	private sealed class HslColor {
		private double hue;

		private double saturation;

		private double lightness;

		public HslColor() {
			hue = 0.0;
			saturation = 0.0;
			lightness = 0.0;
		}

		public double Hue() {
			return hue;
		}

		public void Hue(double value) {
			hue = value;
			hue = ((hue > 1.0) ? 1.0 : ((hue < 0.0) ? 0.0 : hue));
		}

		public double Saturation() {
			return saturation;
		}

		public void Saturation(double value) {
			saturation = value;
			saturation = ((saturation > 1.0) ? 1.0 : ((saturation < 0.0) ? 0.0 : saturation));
		}

		public double Lightness() {
			return lightness;
		}

		public void Lightness(double value) {
			lightness = value;
			lightness = ((lightness > 1.0) ? 1.0 : ((lightness < 0.0) ? 0.0 : lightness));
		}
	}
}
