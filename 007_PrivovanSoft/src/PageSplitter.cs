/*
 * Writes selected pages of a Document4 file, each page to its own file. SplitFile validates the
 * range and builds a default path function when none is given. While loading and saving, it sets a
 * process-wide compatibility state to None under a lock; a shared counter of active splits lets
 * only the last one to finish restore the state captured at its start. EnumerateAllStreams passes
 * a fresh ChangeNotifier and the full page range to EnumerateStreamsRange.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

internal static partial class PageSplitter
{
	/// <summary>
	/// Guards every change to the Document4 compatibility state made here.
	/// </summary>
	private static readonly object syncRoot = new object();

	/// <summary>
	/// Number of SplitFile calls in progress, changed only through Interlocked.
	/// </summary>
	private static int activeCount = 0;

	public static IEnumerable<Stream> EnumerateAllStreams(Stream stream)
	{
		return EnumerateStreamsRange(stream, ChangeNotifier.Create(), 0, int.MaxValue);
	}

	public static void SplitFile(string fileName, ChangeNotifier options, int startPage, int count, Func<int, string> pathForPage)
	{
		if (startPage < 0)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749821));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749770));
		}
		// A zero count returns before any file is opened or any state changes.
		if (count == 0)
		{
			return;
		}
		if (pathForPage == null)
		{
			// Default path: the same directory and base name, a fixed suffix text, the page index,
			// then the original extension.
			pathForPage = (int pageIndex) => Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + EmbeddedStrings.GetString(-1351749841) + pageIndex + Path.GetExtension(fileName));
		}
		// Captured before the counter rises, so the finally block can restore it.
		LicenseValidator.LicenseState state = Document4.GetCompatibility();
		try
		{
			Interlocked.Increment(ref activeCount);
			object obj = syncRoot;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(obj, ref lockTaken);
				Document4.SetCompatibility(LicenseValidator.LicenseState.None);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(obj);
				}
			}
			using Document4 source = Document4.LoadFromFile(fileName, options);
			// The upper bound clamps to the last page; e.g. startPage 3 and count 5 on a 6-page
			// document visit pages 3, 4 and 5.
			for (int i = startPage; i <= Math.Min(startPage + count - 1, source.GetPageCollection().Count - 1); i++)
			{
				using Document4 part = new Document4();
				part.GetPageCollection().Z(source.GetPageCollection()[i]);
				string path = pathForPage(i);
				ExportOptions saveOptions = new ExportOptions();
				saveOptions.SetOwnsStream(true);
				// Keeps the source's PDF version, or Pdf17 when the source reports none.
				saveOptions.SetTargetVersion(source.GetPdfVersion() ?? ObjectType.Pdf17);
				part.SaveToFile(path, saveOptions);
			}
		}
		finally
		{
			Interlocked.Decrement(ref activeCount);
			// Only the call that brings the counter back to zero restores the state it captured.
			if (activeCount == 0)
			{
				object obj = syncRoot;
				bool lockTaken = false;
				try
				{
					Monitor.Enter(obj, ref lockTaken);
					Document4.SetCompatibility(state);
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(obj);
					}
				}
			}
		}
	}

	/// <summary>
	/// Splits every page using default options.
	/// </summary>
	public static void SplitFile(string fileName, Func<int, string> pathForPage)
	{
		SplitFile(fileName, ChangeNotifier.Create(), 0, int.MaxValue, pathForPage);
	}
}
