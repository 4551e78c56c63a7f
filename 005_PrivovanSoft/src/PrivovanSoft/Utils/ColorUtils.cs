namespace PrivovanSoft.Utils
{
    using System;
    using PrivovanSoft.Document;

    /// <summary>
    /// Colour arithmetic shared by the readers and the shape geometry.
    /// </summary>
    internal static class ColorUtils
    {
        /// <summary>
        /// Scales each channel by the factor: below 1 darkens, above 1 lightens; channels are
        /// clamped to 0..255.
        /// </summary>
        public static Color ModifyBrightness(this Color color, double factor)
        {
            return new Color(Scale(color.R, factor), Scale(color.G, factor), Scale(color.B, factor));
        }

        /// <summary>
        /// Mixes two colours channel by channel: the first weighted by the ratio, the second by the
        /// rest (ratio 0.25 gives a quarter of the first and three quarters of the second).
        /// </summary>
        public static Color Blend(Color first, Color second, double ratio)
        {
            ratio = Math.Max(0, Math.Min(ratio, 1));
            return new Color(
                Scale(first.R, ratio, second.R),
                Scale(first.G, ratio, second.G),
                Scale(first.B, ratio, second.B));
        }

        private static byte Scale(byte value, double factor)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(value * factor)));
        }

        private static byte Scale(byte first, double ratio, byte second)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(first * ratio + second * (1 - ratio))));
        }
    }
}
