/*
 * Converts spreadsheet colour descriptions into document colours: explicit hexadecimal RGB values,
 * theme scheme entries read from the theme set by Init, and system colours, with theme tints
 * applied through an RGB to HSV and back round trip. Init must be called before the theme lookups;
 * until then, or when the theme or its colour scheme is null, those lookups return black. A theme
 * entry is found by matching a property name of the colour scheme object case-insensitively
 * through reflection, and its colour manager supplies either an RGB colour or a system colour,
 * which GetSystemColor maps. Exceptions inside the theme lookup are caught and become black.
 */
using System;
using System.Linq;
using System.Reflection;
using OfficeOpenXml.Drawing.Theme;
using OfficeOpenXml.Style;
using DColor = PrivovanSoft.Document.Color;
using DocumentCoreColor = System.Drawing.Color;
using eSchemeColor = OfficeOpenXml.Drawing.eSchemeColor;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    internal class ColorsHelper
    {
        /// Field
        private static ExcelThemeManager _themeManager;
        ///
        /// Helpers
        ///
        private ColorsHelper()
        {
        }

        /// <summary>
        /// Stores the theme manager in a static field shared by every caller of GetColor, so a
        /// later call replaces it for all of them.
        /// </summary>
        public static void Init(ExcelThemeManager themeManager)
        {
            _themeManager = themeManager;
        }

        /// <summary>
        /// Hue comes out in degrees from 0 up to 360, saturation as delta/cmax from 0 to 1, and
        /// value as cmax/255 from 0 to 1, which is the scale HSVToRGB expects. Example: (0, 128,
        /// 255) has cmax 255 and delta 255, so saturation is 1; blue is the maximum, so hue = (4 +
        /// (0 - 128) / 255) * 60, about 209.9, and value is 1.
        /// </summary>
        public static HSV RGBToHSV(RGB rgb)
        {
            double hue = 0;
            double delta;
            double cmin = Math.Min(Math.Min(rgb.R, rgb.G), rgb.B);
            double cmax = Math.Max(Math.Max(rgb.R, rgb.G), rgb.B);
            delta = cmax - cmin;
            double saturation;
            // Black has cmax 0 and would divide by zero, so its saturation is set to 0 instead.
            if (cmax != 0)
            {
                saturation = delta / cmax;
            }
            else saturation = 0;
            // Greys have zero saturation and no defined hue; hue 0 is used for them, which also
            // keeps a zero delta out of the divisions below.
            if (saturation == 0)
            {
                hue = 0;
            }
            else
            {
                // Each branch places the hue relative to the channel holding the maximum: red near
                // sector 0, green near 2 and blue near 4. A tie goes to the earlier channel in
                // this order.
                if (rgb.R == cmax)
                    hue = (rgb.G - rgb.B) / delta;
                else if (rgb.G == cmax)
                    hue = 2.0 + (rgb.B - rgb.R) / delta;
                else if (rgb.B == cmax)
                    hue = 4.0 + (rgb.R - rgb.G) / delta;
                hue *= 60;
                // The red branch gives a negative sector when blue exceeds green, so 360 is added
                // to keep hue in range.
                if (hue < 0.0)
                {
                    hue += 360;
                }
            }
            return new HSV(hue, saturation, cmax / 255);
        }

        /// <summary>
        /// Expects S and V from 0 to 1 and H in degrees, and returns bytes by scaling each channel
        /// by 255. The struct is passed by value, so rewriting hsv.H below does not change the
        /// caller's copy.
        /// </summary>
        public static RGB HSVToRGB(HSV hsv)
        {
            double r = 0;
            double g = 0;
            double b = 0;

            // With no saturation every channel equals the value, which gives a grey.
            if (hsv.S == 0)
            {
                r = hsv.V;
                g = hsv.V;
                b = hsv.V;
            }
            else
            {
                // Hue 360 is treated as 0; otherwise the hue becomes a sector number, whose
                // integer part i picks the sector and whose fractional part f gives the position
                // within it.
                if (hsv.H == 360)
                    hsv.H = 0;
                else
                    hsv.H = hsv.H / 60;
                int i = (int)(Math.Truncate(hsv.H));
                double f = hsv.H - i;


                // p, q and t are the lowest, falling and rising channel levels inside the sector,
                // and the switch assigns them to red, green and blue by sector.
                double p = hsv.V * (1 - hsv.S);
                double q = hsv.V * (1 - hsv.S * f);
                double t = hsv.V * (1 - hsv.S * (1 - f));

                switch (i)
                {
                    case 0:
                        r = hsv.V;
                        g = t;
                        b = p;
                        break;
                    case 1:
                        r = q;
                        g = hsv.V;
                        b = p;
                        break;
                    case 2:
                        r = p;
                        g = hsv.V;
                        b = t;
                        break;
                    case 3:
                        r = p;
                        g = q;
                        b = hsv.V;
                        break;
                    case 4:
                        r = t;
                        g = p;
                        b = hsv.V;
                        break;
                    // Sector 5, between magenta and red, is handled by the default branch.
                    default:
                        r = hsv.V;
                        g = p;
                        b = q;
                        break;
                }
            }
            // The cast truncates, so 0.5 * 255 becomes 127 rather than 128.
            return new RGB((byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
        }

        /// <summary>
        /// Applies a theme tint. A negative tint darkens by scaling V by (1 + tint), a positive
        /// tint lightens by scaling S by (1 - tint), and zero leaves the colour as the round trip
        /// returns it. Example: pure red with tint 0.5 gives HSV (0, 1, 1) and then S 0.5, so p and
        /// t are 0.5 and the result is (255, 127, 127).
        /// </summary>
        public static DColor RGBChangeValue(DColor color, double tint)
        {
            RGB rgb = new RGB(color.R, color.G, color.B);
            HSV hsv = RGBToHSV(rgb);
            if (tint < 0)
            {
                // Tint -0.25 on value 0.8 gives 0.6.
                hsv.V = hsv.V + hsv.V * tint;
            }
            if (tint > 0)
            {
                hsv.S = hsv.S - hsv.S * tint;
                // Black cannot be lightened by lowering saturation alone, so its value is set to
                // the tint itself, which gives a grey of that brightness.
                if (hsv.V == 0)
                {
                    hsv.V = tint;
                }
            }

            rgb = HSVToRGB(hsv);
            return new DColor(rgb.R, rgb.G, rgb.B);
        }
        ///
        /// ColorHelpers methods
        ///
        public static DColor GetColor(eSchemeColor schemeColor)
        {
            // Without a loaded theme there is nothing to look up, so black is returned.
            if (_themeManager == null || _themeManager.CurrentTheme == null || _themeManager.CurrentTheme.ColorScheme == null) return new DColor(0, 0, 0);

            try
            {
                string propName = string.Empty;
                // Text and background entries are looked up under the dark and light property
                // names of the scheme; every other enum value is looked up by its own name.
                switch (schemeColor)
                {
                    case eSchemeColor.Text1: propName = "dk1";
                        break;
                    case eSchemeColor.Text2: propName = "dk2";
                        break;
                    case eSchemeColor.Background1: propName = "lt1";
                        break;
                    case eSchemeColor.Background2: propName = "lt2";
                        break;
                    default: propName = schemeColor.ToString();
                        break;
                }
                // Reflection returns the first public property whose name equals propName,
                // ignoring case; no match yields null and the black result below.
                var prop = _themeManager.CurrentTheme.ColorScheme.GetType().GetProperties().FirstOrDefault(p => string.Compare(p.Name, propName, true) == 0);
                if (prop != null)
                {
                    // The cast throws if the matched property has another type; the catch then
                    // turns that exception into black, as it does for any other exception in this
                    // block.
                    var clrMgr = (OfficeOpenXml.Drawing.Style.Coloring.ExcelDrawingThemeColorManager)prop.GetValue(_themeManager.CurrentTheme.ColorScheme);
                    // Black remains the result when the manager holds neither an RGB colour nor a
                    // system colour. This overload applies no tint.
                    DColor color = DColor.Black;
                    if (clrMgr.RgbColor != null)
                    {
                        color = new DColor(clrMgr.RgbColor.Color.R, clrMgr.RgbColor.Color.G, clrMgr.RgbColor.Color.B);
                    }
                    else if (clrMgr.SystemColor != null)
                    {
                        color = GetSystemColor(clrMgr.SystemColor.Color);
                    }
                    return color;
                }
                return new DColor(0, 0, 0);
            }
            catch
            {
                return new DColor(0, 0, 0);
            }
        }

        /// <summary>
        /// Resolution order: Auto gives black; a non-empty Rgb string is parsed as hexadecimal;
        /// otherwise the theme entry is used with its tint; and if no theme entry matches, the
        /// colour comes from LookupColor.
        /// </summary>
        public static DColor GetColor(ExcelColor excelColor)
        {
            if (excelColor.Auto) return new DColor(0, 0, 0);
            if (string.IsNullOrEmpty(excelColor.Rgb))
            {
                // A missing theme returns black here, before the LookupColor path is reached.
                if (_themeManager == null || _themeManager.CurrentTheme == null || _themeManager.CurrentTheme.ColorScheme == null) return new DColor(0, 0, 0);
                try
                {
                    string propName = string.Empty;
                    // When Theme is null, propName stays empty and matches no property, so control
                    // passes on to the LookupColor path.
                    if (excelColor.Theme != null)
                    {
                        switch (excelColor.Theme)
                        {
                            case OfficeOpenXml.Drawing.eThemeSchemeColor.Text1: propName = "dk1";
                                break;
                            case OfficeOpenXml.Drawing.eThemeSchemeColor.Text2: propName = "dk2";
                                break;
                            case OfficeOpenXml.Drawing.eThemeSchemeColor.Background1: propName = "lt1";
                                break;
                            case OfficeOpenXml.Drawing.eThemeSchemeColor.Background2: propName = "lt2";
                                break;
                            default: propName = excelColor.Theme.ToString();
                                break;
                        }
                    }
                    var prop = _themeManager.CurrentTheme.ColorScheme.GetType().GetProperties().FirstOrDefault(p => string.Compare(p.Name, propName, true) == 0);
                    if (prop != null)
                    {
                        var clrMgr = (OfficeOpenXml.Drawing.Style.Coloring.ExcelDrawingThemeColorManager)prop.GetValue(_themeManager.CurrentTheme.ColorScheme);
                        DColor color = DColor.Black;
                        if (clrMgr.RgbColor != null)
                        {
                            color = new DColor(clrMgr.RgbColor.Color.R, clrMgr.RgbColor.Color.G, clrMgr.RgbColor.Color.B);
                        }
                        else if (clrMgr.SystemColor != null)
                        {
                            color = GetSystemColor(clrMgr.SystemColor.Color);
                        }
                        // Unlike the scheme-colour overload, this one applies the tint of
                        // excelColor through RGBChangeValue.
                        return RGBChangeValue(color, Convert.ToDouble(excelColor.Tint));
                    }
                }
                catch
                {
                    return new DColor(0, 0, 0);
                }
                // The string from LookupColor has "#FF" replaced by "#00", both here and in the
                // parse below; the first character is then dropped and the rest is read as a
                // hexadecimal integer.
                string color1 = excelColor.LookupColor().Replace("#FF", "#00");
                // When that string equals "#00000000" and Rgb is empty, "FFFFFF" is written into
                // the caller's ExcelColor before the parse.
                if (color1 == "#00000000" && excelColor.Rgb == string.Empty) excelColor.Rgb = "FFFFFF";
                return new DColor(Convert.ToInt32(excelColor.LookupColor().Replace("#FF", "#00").Substring(1), 16));
            }
            // Rgb is read as one hexadecimal integer and passed to the DColor constructor
            // unchanged.
            return new DColor(Convert.ToInt32(excelColor.Rgb, 16));
        }

        /// <summary>
        /// Maps each listed system colour to a System.Drawing.SystemColors value, whose RGB depends
        /// on the running system. Several entries share one target, such as Background and
        /// AppWorkspace, and any value not listed stays black. Alpha is dropped.
        /// </summary>
        public static DColor GetSystemColor(OfficeOpenXml.Drawing.eSystemColor systemColor)
        {
            DocumentCoreColor convertedColor = DocumentCoreColor.Black;
            switch (systemColor)
            {
                case OfficeOpenXml.Drawing.eSystemColor.ActiveBorder: convertedColor = System.Drawing.SystemColors.ActiveBorder;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.ActiveCaption: convertedColor = System.Drawing.SystemColors.ActiveCaption;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.AppWorkspace: convertedColor = System.Drawing.SystemColors.AppWorkspace;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.Background: convertedColor = System.Drawing.SystemColors.AppWorkspace;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.ButtonFace: convertedColor = System.Drawing.SystemColors.ButtonFace;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.ButtonHighlight: convertedColor = System.Drawing.SystemColors.ButtonHighlight;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.ButtonShadow: convertedColor = System.Drawing.SystemColors.ButtonShadow;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.ButtonText: convertedColor = System.Drawing.SystemColors.ControlText;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.CaptionText: convertedColor = System.Drawing.SystemColors.ControlText;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.DarkShadow3d: convertedColor = System.Drawing.SystemColors.ButtonShadow;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.GradientActiveCaption: convertedColor = System.Drawing.SystemColors.GradientActiveCaption;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.GradientInactiveCaption: convertedColor = System.Drawing.SystemColors.GradientInactiveCaption;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.GrayText: convertedColor = System.Drawing.SystemColors.GrayText;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.Highlight: convertedColor = System.Drawing.SystemColors.Highlight;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.HighlightText: convertedColor = System.Drawing.SystemColors.HighlightText;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.HotLight: convertedColor = System.Drawing.SystemColors.ControlLight;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.InactiveBorder: convertedColor = System.Drawing.SystemColors.InactiveBorder;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.InactiveCaption: convertedColor = System.Drawing.SystemColors.InactiveCaption;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.InactiveCaptionText: convertedColor = System.Drawing.SystemColors.InactiveCaptionText;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.InfoBackground: convertedColor = System.Drawing.SystemColors.Info;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.InfoText: convertedColor = System.Drawing.SystemColors.InfoText;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.Light3d: convertedColor = System.Drawing.SystemColors.ControlLight;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.Menu: convertedColor = System.Drawing.SystemColors.Menu;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.MenuBar: convertedColor = System.Drawing.SystemColors.MenuBar;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.MenuHighlight: convertedColor = System.Drawing.SystemColors.MenuHighlight;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.MenuText: convertedColor = System.Drawing.SystemColors.MenuText;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.ScrollBar: convertedColor = System.Drawing.SystemColors.ScrollBar;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.Window: convertedColor = System.Drawing.SystemColors.Window;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.WindowFrame: convertedColor = System.Drawing.SystemColors.WindowFrame;
                    break;
                case OfficeOpenXml.Drawing.eSystemColor.WindowText: convertedColor = System.Drawing.SystemColors.WindowText;
                    break;
            }
            return new DColor(convertedColor.R, convertedColor.G, convertedColor.B);
        }

        /// <summary>
        /// Mutable value type holding hue in degrees and saturation and value from 0 to 1, as
        /// produced by RGBToHSV.
        /// </summary>
        public struct HSV
        {
            double h;
            double s;
            double v;

            public HSV(double h, double s, double v)
            {
                this.h = h;
                this.s = s;
                this.v = v;
            }

            public double H { get => h; set => h = value; }
            public double S { get => s; set => s = value; }
            public double V { get => v; set => v = value; }

            /// <summary>
            /// Compares all three components with exact floating-point equality; it overloads
            /// object.Equals rather than overriding it.
            /// </summary>
            public bool Equals(HSV hsv)
            {
                return H == hsv.H && S == hsv.S && V == hsv.V;
            }
        }

        /// <summary>
        /// Mutable value type holding 8-bit red, green and blue channels.
        /// </summary>
        public struct RGB
        {
            byte r;
            byte g;
            byte b;

            public RGB(byte r, byte g, byte b)
            {
                this.r = r;
                this.g = g;
                this.b = b;
            }

            public byte R { get => r; set => r = value; }
            public byte G { get => g; set => g = value; }
            public byte B { get => b; set => b = value; }

            public bool Equals(RGB rgb)
            {
                return R == rgb.R && G == rgb.G && B == rgb.B;
            }
        }
    }
}
