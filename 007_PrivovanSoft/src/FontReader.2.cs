/*
 * Finds FontReader instances in single-font resources or files and in multi-font collections.
 * Collection streams are checked for a header, and an offset table is read from them. Each entry
 * is then loaded lazily through its own stream factory positioned at that offset. Load results
 * that are null are skipped, so broken entries drop out silently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal sealed partial class FontReader
{
	internal static IEnumerable<FontReader> EnumerateFonts(Func<Stream> sourceStreamFactory, Uri sourceUri)
	{
		// The holder keeps the factory so that each entry below can reopen the source after this
		// header stream is disposed.
		FontReader.StreamFactoryHolder holder = new FontReader.StreamFactoryHolder();
		holder.StreamFactory = sourceStreamFactory;
		int[] offsets;
		using (Stream stream = holder.StreamFactory())
		{
			byte[] buffer = new byte[4];
			try
			{
				stream.Read(buffer, 0, 4);
				// The first four bytes are lowercased before the comparison, so the tag matches in
				// any letter case. A mismatch yields nothing.
				if (!EmbeddedStrings.GetString(-1351912035).Equals(Encoding.ASCII.GetString(buffer).ToLower()))
				{
					yield break;
				}
				stream.Seek(4L, SeekOrigin.Current);
				stream.Read(buffer, 0, 4);
				// Reversing the bytes reads the count as big-endian on little-endian hosts: 00 00
				// 00 02 becomes 2.
				int count = BitConverter.ToInt32(Enumerable.ToArray<byte>(Enumerable.Reverse<byte>(buffer)), 0);
				if (count == 0)
				{
					yield break;
				}
				offsets = new int[count];
				for (int i = 0; i < count; i++)
				{
					stream.Read(buffer, 0, 4);
					offsets[i] = BitConverter.ToInt32(Enumerable.ToArray<byte>(Enumerable.Reverse<byte>(buffer)), 0);
				}
			}
			catch
			{
				// Any read failure in the header ends the enumeration with no fonts, even if some
				// offsets were already read.
				yield break;
			}
		}
		for (int index = 0; index < offsets.Length; index++)
		{
			// Each entry gets its own factory that opens the source at offsets[index], so fonts
			// are parsed one at a time as the caller iterates.
			FontReader font = FontReader.Load(new Func<Stream>(new FontReader.EntryStreamFactory
			{
				StreamSource = holder,
				StreamOffset = offsets[index]
			}.OpenAtOffset), sourceUri, false);
			if (font != null)
			{
				yield return font;
			}
		}
	}

	internal IEnumerable<int> GetUnicodeRanges()
	{
		// The four 32-bit masks map to indexes 0–127, but the output is interleaved by bit. With
		// UnicodeRange1 = 3 and UnicodeRange2 = 1, the yields are 0, 32, 1, so the result is not
		// sorted.
		for (int bit = 0; bit < 32; bit++)
		{
			if ((this.os2Table.UnicodeRange1 & 1 << bit) != 0)
			{
				yield return bit;
			}
			if ((this.os2Table.UnicodeRange2 & 1 << bit) != 0)
			{
				yield return bit + 32;
			}
			if ((this.os2Table.UnicodeRange3 & 1 << bit) != 0)
			{
				yield return bit + 64;
			}
			if ((this.os2Table.UnicodeRange4 & 1 << bit) != 0)
			{
				yield return bit + 96;
			}
		}
	}

	internal static IEnumerable<FontReader> EnumerateFontsInDirectory(string familyName, string subfamilyName)
	{
		// Single-font entries are all yielded before any collection entries are expanded.
		foreach (ValueTuple<Func<Stream>, Uri> current in PrivovanSoft.Common.ResourceUtils.EnumerateResourceEntries(familyName, subfamilyName, EmbeddedStrings.GetString(-1351912032)))
		{
			FontReader font = FontReader.Load(current.Item1, current.Item2, false);
			if (font != null)
			{
				yield return font;
			}
		}
		foreach (ValueTuple<Func<Stream>, Uri> current in PrivovanSoft.Common.ResourceUtils.EnumerateResourceEntries(familyName, subfamilyName, EmbeddedStrings.GetString(-1351911982)))
		{
			foreach (FontReader font in FontReader.EnumerateFonts(current.Item1, current.Item2))
			{
				yield return font;
			}
		}
	}

	internal static IEnumerable<FontReader> EnumerateFontsInFile(string filePath, bool includeSubfolders)
	{
		FontReader.DirectoryScanner scanner = new FontReader.DirectoryScanner();
		try
		{
			// The path is treated as a directory, and a relative one is resolved against the
			// current directory. A missing directory or any error yields nothing.
			if (!Path.IsPathRooted(filePath))
			{
				filePath = Path.Combine(Directory.GetCurrentDirectory(), filePath);
			}
			scanner.directory = new DirectoryInfo(filePath);
			if (!scanner.directory.Exists)
			{
				yield break;
			}
		}
		catch
		{
			yield break;
		}
		foreach (FileInfo file in Enumerable.SelectMany<string, FileInfo>(new string[]
		{
			EmbeddedStrings.GetString(-1351912048),
			EmbeddedStrings.GetString(-1351912060)
		}, scanner.FileFinderA ?? (scanner.FileFinderA = new Func<string, IEnumerable<FileInfo>>(scanner.FindFiles))))
		{
			FontReader.FileStreamFactory factory = new FontReader.FileStreamFactory();
			factory.fileInfo = file;
			FontReader font = FontReader.Load(new Func<Stream>(factory.OpenFileStream), new Uri(factory.fileInfo.FullName), false);
			if (font != null)
			{
				// Every font from this directory, single or from a collection, is passed the
				// includeSubfolders flag through SetSymbolFont before it is yielded.
				font.SetSymbolFont(includeSubfolders);
				yield return font;
			}
		}
		foreach (FileInfo file in Enumerable.SelectMany<string, FileInfo>(new string[]
		{
			EmbeddedStrings.GetString(-1351912008),
			EmbeddedStrings.GetString(-1351912020)
		}, scanner.FileFinderB ?? (scanner.FileFinderB = new Func<string, IEnumerable<FileInfo>>(scanner.FindFiles2))))
		{
			FontReader.FileSource source = new FontReader.FileSource();
			source.fileInfo = file;
			foreach (FontReader font in FontReader.EnumerateFonts(source.streamFactory ?? (source.streamFactory = new Func<Stream>(source.OpenFileStreamForFile)), new Uri(source.fileInfo.FullName)))
			{
				font.SetSymbolFont(includeSubfolders);
				yield return font;
			}
		}
	}
}
