using System.Linq;
#if WPF
using System.Windows.Media;
using StyleSimulations = System.Windows.Media.StyleSimulations;
#elif NETCOREAPP
using SkiaSharp;
#else
using System.Drawing;
using System.Drawing.Text;
#endif
using System.IO;

namespace PrivovanSoft.Document.Fonts
{
    internal sealed class InstalledFonts : FontCollection
    {
        private readonly FontFamily defaultFamily;

        static InstalledFonts()
        {
            DefaultFontFamily = @"Arial";
            DefaultFixedPitchFontFamily = "Courier New";
            DefaultSerifFontFamily = "Times New Roman";
        }

        public InstalledFonts()
        {
            if (!string.IsNullOrWhiteSpace(FontSettings.UserFontsDirectory))
                EnumFiles(FontSettings.UserFontsDirectory, SearchOption.AllDirectories, false);
            EnumFiles(@"%UserProfile%\AppData\Local\Microsoft\Windows\Fonts", SearchOption.AllDirectories, true);
            EnumFiles(@"%UserProfile%\AppData\Local\WPS Office\10.1.0.5707\office6/fonts", SearchOption.AllDirectories, true);
            EnumFiles(@"%UserProfile%\AppData\Local\Microsoft\Windows\Fonts", SearchOption.AllDirectories, true);
            EnumFiles(@"%Windir%\Fonts", SearchOption.AllDirectories, true);
            string winFonts = System.Environment.GetEnvironmentVariable("Windir");
            EnumFiles(Path.Combine(winFonts ?? string.Empty, "Fonts"), SearchOption.AllDirectories, true);
            defaultFamily =
                GetFamily(DefaultFontFamily)
                ??
                AddTypeface(TrueTypeFont.FromStream(Common.ResourceUtils.GetDecompressedStream(@"PrivovanSoft.Document.Fonts.DejaVuSerif.ttf.lzma"),false, null));

            foreach (var item in FontSettings.FontSubstitutes.Where(x => !Contains(x.Key)))
            {
                var family = item.Value.Select(GetFamily).FirstOrDefault(x => x != null);
                if (family != null)
                    AddFamily(item.Key, family);
            }
        }
        public FontFamily DefaultFamily
        {
            get { return defaultFamily; }
        }
        void EnumFiles(string directory, SearchOption option, bool IsSystemOnly)
        {
            directory = System.Environment.ExpandEnvironmentVariables(directory);
            try
            {
                if (!System.IO.Directory.Exists(directory))
                    return;
                var dir = new System.IO.DirectoryInfo(directory);
                foreach (var item in dir.GetFiles("*.ttf", option).Concat(dir.GetFiles("*.otf", option)))
                {
                    var font = TrueTypeFont.FromStream(() => item.OpenRead(),false, null);
                    if (font != null)
                    {
                        font.IsSystem = IsSystemOnly;
                        AddTypeface(font);
                    }
                }
                var fontCollections = dir.GetFiles("*.ttc", option);
                foreach (var item in fontCollections)
                    foreach (var font in TrueTypeFont.FromCollection(item.OpenRead, false))
                    {
                        font.IsSystem = IsSystemOnly;
                        AddTypeface(font);
                    }
            }
            catch
            {
                //Try another way.
                option = SearchOption.TopDirectoryOnly;
                if (!System.IO.Directory.Exists(directory))
                    return;
                var dir = new System.IO.DirectoryInfo(directory);
                foreach (var item in dir.GetFiles("*.ttf", option).Concat(dir.GetFiles("*.otf", option)))
                {
                    var font = TrueTypeFont.FromStream(() => item.OpenRead(), false, null);
                    if (font != null)
                    {
                        font.IsSystem = IsSystemOnly;
                        AddTypeface(font);
                    }
                }
                var fontCollections = dir.GetFiles("*.ttc", option);
                foreach (var item in fontCollections)
                    foreach (var font in TrueTypeFont.FromCollection(item.OpenRead, false))
                    {
                        font.IsSystem = IsSystemOnly;
                        AddTypeface(font);
                    }
            }
        }

        internal static bool IsLinux()
        {
            return System.Environment.OSVersion.Platform == System.PlatformID.Unix;
        }

        internal static bool IsOSX()
        {
            return System.Environment.OSVersion.Platform == System.PlatformID.Other;
        }
    }
}
