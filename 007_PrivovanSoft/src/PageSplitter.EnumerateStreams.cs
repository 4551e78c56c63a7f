/*
 * Splits a loaded document into single-page documents and yields each one as its own rewound
 * MemoryStream. EnumerateStreamsRange checks an offset and length, then passes them to
 * EnumerateStreams. While any enumeration is running, the shared compatibility setting stays at
 * None, and activeCount tracks how many enumerations are open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

internal static partial class PageSplitter
{
	public static IEnumerable<Stream> EnumerateStreams(Stream sourceStream, ChangeNotifier renderOptions, params Size2D[] sourceSlices)
	{
		if (sourceSlices.Length == 0)
		{
			yield break;
		}
		LicenseValidator.LicenseState previousState = Document4.GetCompatibility();
		try
		{
			Interlocked.Increment(ref activeCount);
			lock (syncRoot)
			{
				Document4.SetCompatibility(LicenseValidator.LicenseState.None);
			}
			using (Document4 source = Document4.LoadFromStream(sourceStream, renderOptions))
			{
				foreach (Size2D slice in sourceSlices)
				{
					// Width is the first page index and Height is the page count, clamped to the
					// document's pages. For example, slice (2, 3) on a 4-page source gives
					// lastIndex 3, so it yields positions 2 and 3.
					int lastIndex = Math.Min(slice.Width() + slice.Height() - 1, source.GetPageCollection().Count - 1);
					for (int position = slice.Width(); position <= lastIndex; position++)
					{
						MemoryStream memoryStream = new MemoryStream();
						using (Document4 page = new Document4())
						{
							page.GetPageCollection().Add(source.GetPageCollection()[position]);
							ExportOptions options = new ExportOptions();
							options.SetTargetVersion(source.GetPdfVersion() ?? ObjectType.Default);
							page.SaveToStream(memoryStream, options);
						}
						// The stream is rewound so the caller reads from the start. The caller
						// owns each yielded stream and must dispose it.
						memoryStream.Seek(0L, SeekOrigin.Begin);
						yield return memoryStream;
					}
				}
			}
		}
		finally
		{
			// Only the last open enumeration puts back the saved setting. This finally also runs
			// when a consumer disposes the enumerator before reaching the end.
			Interlocked.Decrement(ref activeCount);
			if (activeCount == 0)
			{
				lock (syncRoot)
				{
					Document4.SetCompatibility(previousState);
				}
			}
		}
	}

	/// <summary>
	/// Because this is an iterator, these argument checks run on the first MoveNext, not when the
	/// method is called.
	/// </summary>
	public static IEnumerable<Stream> EnumerateStreamsRange(Stream source, ChangeNotifier exportOptions, int offset, int length)
	{
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749853));
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749805));
		}
		if (length == 0)
		{
			yield break;
		}
		foreach (Stream item in EnumerateStreams(source, exportOptions, new Size2D(offset, length)))
		{
			yield return item;
		}
	}
}
