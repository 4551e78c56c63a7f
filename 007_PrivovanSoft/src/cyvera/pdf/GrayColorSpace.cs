using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace cyvera.pdf
{
	/// <summary>
	/// Represents single gray colorspace.
	/// </summary>
	public class GrayColorSpace : BaseColorSpace
	{
		/// <summary>
		/// Constructes an empty instance of <c>GrayColorSpace</c> class.
		/// </summary>
		public GrayColorSpace()
		{
			// One component, with a default decode range of 0 to 1.
			ccn = 1;
			defaultDecode = new float[1,2] {{ 0.0F, 1.0F}};
		}

		/// <summary>
		/// Gets the instance of the <c>Color</c> structure defined by
		/// the color space and the color value. </summary>
		/// <param name="components">Array of color space's components. </param>
		/// <returns>Instance of the corresponding <c>Color</c> structure.</returns>
		public override Color GetColor(float[] components)
		{
			// Scales 0..1 to 0..255 and truncates, e.g. 0.5 gives 127. A component outside 0..1
			// gives a level outside 0..255, which Color.FromArgb rejects with an exception.
			int color = (int) (255.0F * components[0]);
			
			return Color.FromArgb(color, color, color);
		}

		/// <summary>
		/// Gets the instance of the <c>Color</c> structure defined by
		/// the color space and the color value. </summary>
		/// <param name="palette">Color palette. </param>
		/// <param name="index">The index of the color into color palette. </param>
		/// <returns>Instance of the corresponding <c>Color</c> structure.</returns>
		public override Color GetColor(byte[] palette, int index)
		{
			// Palette bytes are already in 0..255 and are used directly as the grey level.
			int component = palette[index];
			return Color.FromArgb(component, component, component);
		}
	}
}
