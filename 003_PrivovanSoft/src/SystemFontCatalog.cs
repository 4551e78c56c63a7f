/*
 * Builds the font registry at construction: it scans an optional user folder, four fixed folders
 * and one folder under an environment variable, then sets a default face. It then maps each
 * configured name that is not yet registered to the first of its listed faces that can be found.
 * Each folder scan loads single font files through FontFile.qul and collection files through
 * FontFile.LoadCollection, flags every font as system or not, and registers it. If a recursive
 * scan throws, the scan reruns on the top folder only, with other loaders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using PrivovanSoft.Document;

internal sealed partial class SystemFontCatalog : FontRegistry
{
    public SystemFontCatalog()
    {
        // The user folder is scanned first, and its fonts are not flagged as system fonts.
        if (!string.IsNullOrWhiteSpace(FontSettings.UserFontsDirectory))
        {
            LoadDirectory(FontSettings.UserFontsDirectory, SearchOption.AllDirectories, false);
        }
        LoadDirectory(Messages.qrh(-835557201), SearchOption.AllDirectories, true);
        LoadDirectory(Messages.qrh(-835512117), SearchOption.AllDirectories, true);
        LoadDirectory(Messages.qrh(-835512093), SearchOption.AllDirectories, true);
        LoadDirectory(Messages.qrh(-835510498), SearchOption.AllDirectories, true);
        var systemRoot = Environment.GetEnvironmentVariable(Messages.qrh(-835557174));
        // If the environment variable is unset, Path.Combine gets an empty root and the resulting
        // path is relative.
        LoadDirectory(Path.Combine(systemRoot ?? string.Empty, Messages.qrh(-835557123)), SearchOption.AllDirectories, true);
        ItemChain defaultFace = Find(Messages.qrh(-835510494));
        // If no face is found by that name, one is loaded from a built-in stream and registered;
        // the result is what DefaultFace returns.
        if (defaultFace == null)
            defaultFace = Register(FontFile.qul(DefaultStreamHolder.rzc.rzf, null, false));
        ryp = defaultFace;
        foreach (var pair in FontSettings.aheu().Where(IsNotRegistered))
        {
            // FirstOrDefault stops at the first listed name that Find resolves, so later names are
            // not looked up.
            ItemChain face = pair.Value.Select(FindFace).FirstOrDefault(vz => vz != null);
            if (face != null)
                Store(pair.Key, face);
        }
    }

    static SystemFontCatalog()
    {
        rym = Messages.qrh(-835556422);
        ryn = Messages.qrh(-835700932);
        ryo = Messages.qrh(-835702643);
    }

    public ItemChain DefaultFace()
    {
        return ryp;
    }

    private void LoadDirectory(string path, SearchOption option, bool isSystemFont)
    {
        try
        {
            // A missing folder is skipped without error.
            if (!Directory.Exists(path))
                return;
            var directory = new DirectoryInfo(path);
            foreach (FileInfo file in directory.GetFiles(Messages.qrh(-835556503), option).Concat(directory.GetFiles(Messages.qrh(-835556459), option)))
            {
                FontFile font = FontFile.qul(new FileStreamLoader { rza = file }.rzb, null, false);
                if (font != null)
                {
                    font.qul(isSystemFont);
                    Register(font);
                }
            }
            foreach (FileInfo file in directory.GetFiles(Messages.qrh(-835556479), option))
            {
                var loader = new GlobFileLoader { ryx = file };
                foreach (FontFile font in FontFile.LoadCollection(loader.ryz, null))
                {
                    font.qul(isSystemFont);
                    Register(font);
                }
            }
        }
        catch
        {
            // The retry scans only the top folder; an exception thrown here is not caught and
            // propagates to the caller.
            option = SearchOption.TopDirectoryOnly;
            if (!Directory.Exists(path))
                return;
            var directory = new DirectoryInfo(path);
            foreach (FileInfo file in directory.GetFiles(Messages.qrh(-835556503), option).Concat(directory.GetFiles(Messages.qrh(-835556459), option)))
            {
                FontFile font = FontFile.qul(new FallbackFileLoader { ryv = file }.ryw, null, false);
                if (font != null)
                {
                    font.qul(isSystemFont);
                    Register(font);
                }
            }
            foreach (FileInfo file in directory.GetFiles(Messages.qrh(-835556479), option))
            {
                var loader = new DirectoryFileLoader { rys = file };
                foreach (FontFile font in FontFile.LoadCollection(loader.ryu, null))
                {
                    font.qul(isSystemFont);
                    Register(font);
                }
            }
        }
    }

    internal static bool IsUnixPlatform() => Environment.OSVersion.Platform == PlatformID.Unix;

    internal static bool IsMacPlatform() => Environment.OSVersion.Platform == PlatformID.MacOSX || RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

    private bool IsNotRegistered(KeyValuePair<string, string[]> pair)
    {
        return !Contains(pair.Key);
    }

    private ItemChain FindFace(string name)
    {
        return Find(name);
    }
}
