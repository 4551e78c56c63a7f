/*
 * Builds the font collection used for layout and rendering. The constructor loads fonts from the
 * configured user directory and the platform's system font directory, then registers configured
 * substitutes under the names they stand in for in each of the four bold/italic caches. It next
 * chooses a default font per bold/italic combination from DefaultFontFamily, falling back to the
 * regular face or an embedded compressed font. If no system font file loaded and the platform is
 * not Linux, the families known to GDI+ are added as a last source.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Installed fonts for the <see cref="PrivovanSoft.Document"/>. Keeps all TrueType, OpenType and TrueType Collection fonts in the global cache.
	/// </summary>
	internal sealed class InstalledFonts : FontCollection
	{
		/// <summary>
		/// These static names are read when an instance is constructed, so changes affect only
		/// collections built afterwards.
		/// </summary>
		public static string DefaultFontFamily = "Times New Roman";
		public static string DefaultFixedPitchFontFamily = "Courier New";
		public static string DefaultSerifFontFamily = "Georgia";

		/// <summary>
		/// Indexed regular, italic, bold, bold-italic; a missing variant repeats the regular entry.
		/// </summary>
		private DocumentFont[] defaultFonts;

		public InstalledFonts()
		{
			this.LoadUserFonts();
			// True when the system font directory yielded no font file, which later triggers the
			// GDI+ fallback.
			bool flag = !this.LoadThemeIndependentFonts();
			// Four caches, one for each bold/italic combination, indexed 0 to 3. The substitutes go
			// in before the default font is looked up, so a substitute can serve as the default.
			for (int index = 0; index < 4; ++index)
				this.CheckAndAddFontSubstitutes(this._cache[index]);
			DocumentFont font = this.FindOrDefault(InstalledFonts.DefaultFontFamily, false, false, false, false, null, null);
			// If the default font family is not installed, the embedded built-in font is used for character metrics.
			if (font == null)
				font = this.GetBuiltInFontRecord();
			DocumentFont italic = this.FindOrDefault(InstalledFonts.DefaultFontFamily, false, true, false, false, null, null);
			DocumentFont bold = this.FindOrDefault(InstalledFonts.DefaultFontFamily, true, false, false, false, null, null);
			DocumentFont boldItalic = this.FindOrDefault(InstalledFonts.DefaultFontFamily, true, true, false, false, null, null);
			this.defaultFonts = new DocumentFont[]
			{
				font,

				italic == null ? font : italic,

				bold == null ? font : bold,

				boldItalic == null ? font : boldItalic
			};
			// The GDI+ fallback is skipped on Linux even when no font files were found.
			if (flag && !InstalledFonts.IsLinux())
				this.LoadWindowsFonts();
		}

		/// <summary>
		/// For each substitute group whose key is absent from the cache, the first alternative
		/// present (looked up in lower case) is stored under the key, e.g. "Arial" served by an
		/// "Arimo" entry.
		/// </summary>
		private void CheckAndAddFontSubstitutes(ConcurrentDictionary<string, DocumentFont> cache)
		{
			// If fonts from common font substitution groups like "Arial" => new string[] {"Arimo", "Liberation Sans"}
			// are not available.
			foreach (KeyValuePair<string, string[]> fontSubstitute in FontSettings.FontSubstitutes)
			{
				if (!cache.ContainsKey(fontSubstitute.Key))
				{
					foreach (string substitution in fontSubstitute.Value)
					{
						string substitutionLc = substitution.ToLower();
						if (cache.TryGetValue(substitutionLc, out var fontCandidate))
						{
							// Then fontCandidate value will be returned instead of just rejecting adding new font key.
							cache.GetOrAdd(fontSubstitute.Key, fontCandidate);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Decompresses an embedded gzip resource into memory, loads it under DefaultFontFamily and
		/// adds it; any failure returns null, which leaves null default fonts.
		/// </summary>
		private DocumentFont GetBuiltInFontRecord()
		{
			try
			{
				using (Stream input1 = Resources.GetStream("system_fonts.pdfs"))
				{
					using (MemoryStream output = new MemoryStream())
					{
						using (GZipStream input2 = new GZipStream(input1, CompressionMode.Decompress))
						{
							input2.CopyTo((Stream)output);
							output.Seek(0L, SeekOrigin.Begin);
							DocumentFont font = PrivateFont.Load((Stream)output, InstalledFonts.DefaultFontFamily);
							this.Add(font, true);
							return font;
						}
					}
				}
			}
			catch
			{
				return null;
			}
		}

		public DocumentFont[] DefaultFonts => this.defaultFonts;

		/// <summary>
		/// Returns true when at least one .otf, .ttf or .ttc file loaded; a file that fails to load
		/// is skipped, while a failure enumerating the directory makes the result false.
		/// </summary>
		private bool LoadFonts(string directory, SearchOption so, bool excludeFromThemeDependentInformation)
		{
			bool flag;
			try
			{
				flag = false;
				DirectoryInfo directoryInfo = new DirectoryInfo(directory);
				// Files are added in the order .otf, .ttf, then each face of a .ttc collection.
				foreach (FileInfo file in directoryInfo.GetFiles("*.otf", so))
				{
					try
					{
						base.Add((DocumentFont)PrivateFont.Load(file.FullName, true, excludeFromThemeDependentInformation, (string)null), false);
						flag = true;
					}
					catch
					{
					}
				}
				foreach (FileInfo file in directoryInfo.GetFiles("*.ttf", so))
				{
					try
					{
						base.Add((DocumentFont)PrivateFont.Load(file.FullName, true, excludeFromThemeDependentInformation, (string)null), false);
						flag = true;
					}
					catch
					{
					}
				}
				foreach (FileInfo file in directoryInfo.GetFiles("*.ttc", so))
				{
					try
					{
						foreach (DocumentFont font in (IEnumerable<DocumentFont>)PrivateFont.LoadCollection(file.FullName, true, excludeFromThemeDependentInformation, (string)null))
							this.Add(font, false);
						flag = true;
					}
					catch
					{
					}
				}
			}
			catch
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Adds GDI+ families only for bold/italic combinations not already loaded from font files.
		/// </summary>
		private void LoadWindowsFonts()
		{
			foreach (System.Drawing.FontFamily family in new InstalledFontCollection().Families)
			{
				if (!this.Contains(family.Name, false, false) && family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
					this.Add((DocumentFont)new GDIFont(family, System.Drawing.FontStyle.Regular), false, false, true);

				if (!this.Contains(family.Name, false, true) && family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
					this.Add((DocumentFont)new GDIFont(family, System.Drawing.FontStyle.Italic), false, true, true);

				if (!this.Contains(family.Name, true, false) && family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
					this.Add((DocumentFont)new GDIFont(family, System.Drawing.FontStyle.Bold), true, false, true);

				if (!this.Contains(family.Name, true, true) && family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
					this.Add((DocumentFont)new GDIFont(family, System.Drawing.FontStyle.Regular), true, true, true);
			}
		}

		public static bool IsLinux() => RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

		public static bool IsOSX() => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

		/// <summary>
		/// Chooses the system font directory per platform (Windows uses SystemRoot\Fonts) and
		/// searches it recursively.
		/// </summary>
		private bool LoadThemeIndependentFonts()
		{
			string directory;
			if (IsOSX())
				directory = "/Library/Fonts";
			else if (IsLinux())
				directory = "/usr/share/fonts";
			else
				directory = Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "Fonts");
			return this.LoadFonts(directory, SearchOption.AllDirectories, false);
		}

		/// <summary>
		/// An unset or blank UserFontsDirectory skips user fonts; loaded user fonts are marked
		/// excluded from theme-dependent information.
		/// </summary>
		private void LoadUserFonts()
		{
			if (string.IsNullOrWhiteSpace(FontSettings.UserFontsDirectory))
				return;
			this.LoadFonts(FontSettings.UserFontsDirectory, SearchOption.AllDirectories, true);
		}
	}
}
