/*
 * Builds the font set used for layout. It loads fonts from the user font folder, then from the
 * system Fonts folder as .ttf, .otf and .ttc files, falling back to WPF system typefaces when that
 * folder yields nothing. It then resolves four default faces of DefaultFontFamily, loading a
 * bundled Calibri file if no regular face was found. Finally it registers substitute family names
 * in each of the four dictionaries in _cache. Per-file load errors are swallowed, so one
 * unreadable font never stops the rest.
 */
namespace PrivovanSoft.Document
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using System.Drawing;
	using System.Drawing.Text;
	using System.IO;
	using System.Linq;

	using System.Windows.Media;

	using GdiFontStyle = System.Drawing.FontStyle;
	using WpfFontStyles = System.Windows.FontStyles;
	using WpfFontWeights = System.Windows.FontWeights;

	/// <summary>
	/// Represents the font collection.
	/// </summary>
	internal sealed class InstalledFonts : FontCollection
	{
		/// <summary>
		/// Read once by the constructor, so changing it after construction does not change
		/// DefaultFonts.
		/// </summary>
		public static string DefaultFontFamily = "Calibri";

		public static string DefaultFixedPitchFontFamily = "Consolas";

		public static string DefaultSerifFontFamily = "Times New Roman";

		private const bool FastLoad = true;

		/// <summary>
		/// Ordered regular, italic, bold, bold-italic; each missing style holds the regular default
		/// instead, and CharMetrics.Calc passes this array as the last fallback.
		/// </summary>
		private DocumentFont[] _defaultFonts;

		public DocumentFont[] DefaultFonts
		{
			get { return _defaultFonts; }
		}

		/// <summary>Apply font substitutes table.</summary>
		private void ApplyFontSubstitutes(ConcurrentDictionary<string, DocumentFont> fonts)
		{
			// Families already present keep their own font; for the others the first alias found,
			// tried in list order, is registered under the substitute name.
			foreach (var p in FontSettings.FontSubstitutes)
			{
				if (fonts.ContainsKey(p.Key))
					continue;
				foreach (var alias in p.Value)
				{
					DocumentFont font;
					// Aliases are lowercased before lookup; ConcurrentDictionary.GetOrAdd never
					// replaces an existing entry.
					string lowerAlias = alias.ToLower();
					if (fonts.TryGetValue(lowerAlias, out font))
					{
						fonts.GetOrAdd(p.Key, font);
						break;
					}
				}
			}
		}


		/// <summary>Install default font.</summary>
		private DocumentFont InstallDefaultFont()
		{
			// Any failure reading or parsing the bundled file yields null, which then becomes the
			// regular default.
			try
			{
				using (Stream stream = Resources.GetStream("calibri.ttf"))
				{
					DocumentFont font = PrivateFont.Load(stream, "Calibri");
					Add(font, true);
					return font;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Load font files from directory.
		/// </summary>
		/// <param name="folderPath">Directory path.</param>
		/// <param name="searchOption">Recursive loading.</param>
		/// <param name="isUser">True, if font from user fonts.</param>
		/// <returns>A boolean value that indicates a success loading.</returns>
		private bool LoadFromFolder(string folderPath, SearchOption searchOption, bool isUser)
		{
			try
			{
				bool loaded = false;
				DirectoryInfo dir = new DirectoryInfo(folderPath);
				// Each file has its own try block, so a bad file is skipped; an error listing the
				// folder, such as a missing directory, returns false.
				foreach (FileInfo fi in dir.GetFiles("*.ttf", searchOption))
				{
					try
					{
						var font = PrivateFont.Load(fi.FullName, FastLoad, isUser, (string)null);
						Add(font, false);
						loaded = true;
					}
					catch
					{
					}
				}
				foreach (FileInfo fi in dir.GetFiles("*.otf", searchOption))
				{
					try
					{
						var font = PrivateFont.Load(fi.FullName, FastLoad, isUser, (string)null);
						Add(font, false);
						loaded = true;
					}
					catch
					{
					}
				}
				foreach (FileInfo fi in dir.GetFiles("*.ttc", searchOption))
				{
					try
					{
						// Each face in the collection file is added separately; loaded is set even
						// when the collection holds no faces.
						var f = PrivateFont.LoadCollection(fi.FullName, FastLoad, isUser, null);
						foreach (DocumentFont p in f)
							Add(p, false);
						loaded = true;
					}
					catch
					{
					}
				}
				return loaded;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>Load fonts from GDI.</summary>
		private void LoadGDIFonts()
		{
			InstalledFontCollection installedFonts = new InstalledFontCollection();
			foreach (System.Drawing.FontFamily family in installedFonts.Families)
			{
				// Each style is added only if the family offers it and no font of that family and
				// style is already present.
				if (!Contains(family.Name, false, false) && family.IsStyleAvailable(GdiFontStyle.Regular))
					Add(new GDIFont(family, GdiFontStyle.Regular), true);
				if (!Contains(family.Name, false, true) && family.IsStyleAvailable(GdiFontStyle.Italic))
					Add(new GDIFont(family, GdiFontStyle.Italic), true);
				if (!Contains(family.Name, true, false) && family.IsStyleAvailable(GdiFontStyle.Bold))
					Add(new GDIFont(family, GdiFontStyle.Bold), true);
				if (!Contains(family.Name, true, true) && family.IsStyleAvailable(GdiFontStyle.Regular))
					Add(new GDIFont(family, GdiFontStyle.Regular), true);
			}
		}

		/// <summary>Load WPF fonts.</summary>
		private void LoadWPFFonts(ICollection<Typeface> typefaces)
		{
			foreach (Typeface face in typefaces)
			{
				// Only normal or italic styles with normal or bold weight are kept, matching the
				// four style slots; faces without a glyph typeface are skipped.
				if (face.Style != WpfFontStyles.Normal && face.Style != WpfFontStyles.Italic)
					continue;
				if (face.Weight != WpfFontWeights.Normal && face.Weight != WpfFontWeights.Bold)
					continue;
				GlyphTypeface glyphTf;
				if (face.TryGetGlyphTypeface(out glyphTf))
					Add(new WPFFont(face, glyphTf), false);
			}
		}

		/// <summary>Load system fonts from System folder.</summary>
		private bool LoadSystemFonts()
		{
			string systemDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
			bool loaded = LoadFromFolder(systemDirectory, SearchOption.AllDirectories, false);
			// WPF typefaces are used only when the Fonts folder produced no font at all.
			if (!loaded)
				LoadWPFFonts(Fonts.SystemTypefaces);
			return true;
		}

		/// <summary>
		/// Load user fonts.
		/// </summary>
		private void LoadUserFonts()
		{
			// A null, empty or whitespace user folder setting skips user fonts entirely.
			if (!string.IsNullOrWhiteSpace(FontSettings.UserFontsDirectory))
				LoadFromFolder(FontSettings.UserFontsDirectory, SearchOption.AllDirectories, true);
		}

		/// <summary>Constructor.</summary>
		public InstalledFonts()
		{
			// User fonts are loaded before system fonts, and both are loaded before the default
			// lookup, so a Calibri from either folder takes priority over the bundled file.
			LoadUserFonts();
			bool eraseExist = !LoadSystemFonts();
			// Exact lookups: no partial name match, no regular-style substitution and no default
			// list.
			DocumentFont defaultFont	  = this.FindOrDefault(DefaultFontFamily, false, false, false, false, null);
			if (defaultFont == null)
				defaultFont = InstallDefaultFont();
			DocumentFont defaultItalicFont	= this.FindOrDefault(DefaultFontFamily, false,  true, false, false, null);
			DocumentFont defaultBoldFont		= this.FindOrDefault(DefaultFontFamily,  true, false, false, false, null);
			DocumentFont defaultBoldItalicFont    = this.FindOrDefault(DefaultFontFamily,  true,  true, false, false, null);
			_defaultFonts = new DocumentFont[]
								{
									defaultFont,
									defaultItalicFont == null ? defaultFont : defaultItalicFont,
									defaultBoldFont == null ? defaultFont : defaultBoldFont,
									defaultBoldItalicFont == null ? defaultFont : defaultBoldItalicFont
				                };
			if (eraseExist)
				LoadGDIFonts();

			// Substitutes run last, so aliases can point at fonts from every source loaded above,
			// including the bundled default.
			for (int bold = 0; bold < 4; bold++)
				this.ApplyFontSubstitutes(this._cache[bold]);
		}
	}
}
