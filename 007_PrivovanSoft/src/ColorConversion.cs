/*
 * Converts colours between 8-bit RGB and HSV, and uses the round trip to darken or lighten a
 * Color. RgbToHsv gives hue in degrees from 0 up to but not including 360, with saturation and
 * brightness from 0 to 1. HsvToRgb expects those same scales back. The nested structs are plain
 * value holders with getter/setter method pairs and field-by-field equality.
 */
using System;
internal sealed class ColorConversion
{
    public struct HsvColor
    {
        private double hue;
        private double saturation;
        private double brightness;
        public HsvColor(double hue, double saturation, double brightness)
        {
            this.hue = hue;
            this.saturation = saturation;
            this.brightness = brightness;
        }

        public double Hue()
        {
            return this.hue;
        }

        public void Hue(double value)
        {
            this.hue = value;
        }

        public double Saturation()
        {
            return this.saturation;
        }

        public void Saturation(double value)
        {
            this.saturation = value;
        }

        public double Brightness()
        {
            return this.brightness;
        }

        public void Brightness(double value)
        {
            this.brightness = value;
        }

        public bool Equals(HsvColor other)
        {
            return this.Hue() == other.Hue() && this.Saturation() == other.Saturation() && this.Brightness() == other.Brightness();
        }
    }

    public struct RgbColor
    {
        private byte red;
        private byte green;
        private byte blue;
        public RgbColor(byte red, byte green, byte blue)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        public byte Red()
        {
            return this.red;
        }

        public void Red(byte value)
        {
            this.red = value;
        }

        public byte Green()
        {
            return this.green;
        }

        public void Green(byte value)
        {
            this.green = value;
        }

        public byte Blue()
        {
            return this.blue;
        }

        public void Blue(byte value)
        {
            this.blue = value;
        }

        public bool Equals(RgbColor other)
        {
            return this.Red() == other.Red() && this.Green() == other.Green() && this.Blue() == other.Blue();
        }
    }

    private ColorConversion()
    {
    }

    public static HsvColor RgbToHsv(RgbColor rgb)
    {
        double hue = 0.0;
        double min = (double)Math.Min((int)Math.Min((int)rgb.Red(), (int)rgb.Green()), (int)rgb.Blue());
        double max = (double)Math.Max((int)Math.Max((int)rgb.Red(), (int)rgb.Green()), (int)rgb.Blue());
        double delta = max - min;
        double saturation;
        // Black has max 0, so saturation is forced to 0 instead of dividing by zero.
        if (max == 0.0)
        {
            saturation = 0.0;
        }
        else
        {
            saturation = delta / max;
        }

        // Zero saturation means grey, where delta is 0. Hue is set to 0 so the divisions below
        // never see a zero delta.
        if (saturation == 0.0)
        {
            hue = 0.0;
        }
        else
        {
            // The first channel equal to max picks the band, with ties going to red, then green.
            // Byte subtraction happens in int, so negatives survive: (0, 128, 255) takes the blue
            // band with hue (4 + (0 - 128) / 255) * 60, about 209.9.
            if (rgb.Red() == max)
            {
                hue = ((double)(rgb.Green() - rgb.Blue()) / delta + 0.0);
            }
            else if (rgb.Green() == max)
            {
                hue = (2.0 + (double)(rgb.Blue() - rgb.Red()) / delta);
            }
            else if (rgb.Blue() == max)
            {
                hue = (4.0 + (double)(rgb.Red() - rgb.Green()) / delta);
            }

            hue *= 60.0;
            // Only the red band can go negative: (255, 0, 128) gives about -30.1, which wraps to
            // 329.9.
            if (hue < 0.0)
            {
                hue += 360.0;
            }
        }

        return new HsvColor(hue, saturation, max / 255.0);
    }

    /// <summary>
    /// hsv is a struct copy, so rewriting its hue below does not reach the caller.
    /// </summary>
    public static RgbColor HsvToRgb(HsvColor hsv)
    {
        double red = 0.0;
        double green = 0.0;
        double blue = 0.0;
        if (hsv.Saturation() == 0.0)
        {
            red = hsv.Brightness();
            green = hsv.Brightness();
            blue = hsv.Brightness();
        }
        else
        {
            // Exactly 360 folds to 0 so it lands in sector 0. Any other hue is divided by 60, so 0
            // to under 360 degrees becomes 0 to under 6.
            if (hsv.Hue() == 360.0)
            {
                hsv.Hue(0.0);
            }
            else
            {
                hsv.Hue(hsv.Hue() / 60.0);
            }

            // sector picks the wheel segment and fraction is the position inside it. Example: hue
            // 90, saturation 1, brightness 1 gives sector 1, fraction 0.5, low 0, falling 0.5 and
            // rising 0.5, so case 1 yields (127, 255, 0).
            int sector = (int)Math.Truncate(hsv.Hue());
            double fraction = hsv.Hue() - sector;
            double low = hsv.Brightness() * (1.0 - hsv.Saturation());
            double falling = hsv.Brightness() * (1.0 - hsv.Saturation() * fraction);
            double rising = hsv.Brightness() * (1.0 - hsv.Saturation() * (1.0 - fraction));
            switch (sector)
            {
                case 0:
                    red = hsv.Brightness();
                    green = rising;
                    blue = low;
                    break;
                case 1:
                    red = falling;
                    green = hsv.Brightness();
                    blue = low;
                    break;
                case 2:
                    red = low;
                    green = hsv.Brightness();
                    blue = rising;
                    break;
                case 3:
                    red = low;
                    green = falling;
                    blue = hsv.Brightness();
                    break;
                case 4:
                    red = rising;
                    green = low;
                    blue = hsv.Brightness();
                    break;
                // Sector 5 and any larger value land here.
                default:
                    red = hsv.Brightness();
                    green = low;
                    blue = falling;
                    break;
            }
        }

        // The byte cast truncates, so 0.5 * 255 = 127.5 becomes 127, and a round trip can lose a
        // step per channel.
        return new RgbColor((byte)(red * 255.0), (byte)(green * 255.0), (byte)(blue * 255.0));
    }

    /// <summary>
    /// Builds the RgbColor from color's u, C and y values in that order. amount is a fraction, and
    /// 0 changes nothing beyond rounding.
    /// </summary>
    public static Color ChangeLightness(Color color, double amount)
    {
        RgbColor rgb = new RgbColor(color.u(), color.C(), color.y());
        HsvColor hsv = ColorConversion.RgbToHsv(rgb);
        // A negative amount darkens by scaling brightness: -0.25 on brightness 0.8 gives 0.6.
        if (amount < 0.0)
        {
            hsv.Brightness(hsv.Brightness() + hsv.Brightness() * amount);
        }

        // A positive amount lightens by pulling saturation toward grey: 0.5 turns saturation 1
        // into 0.5. Black has brightness 0, which scaling cannot raise, so brightness becomes
        // amount itself; 0.2 turns black into grey (51, 51, 51).
        if (amount > 0.0)
        {
            hsv.Saturation(hsv.Saturation() - hsv.Saturation() * amount);
            if (hsv.Brightness() == 0.0)
            {
                hsv.Brightness(amount);
            }
        }

        rgb = ColorConversion.HsvToRgb(hsv);
        return new Color(rgb.Red(), rgb.Green(), rgb.Blue());
    }
}
