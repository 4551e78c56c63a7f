/*
 * A plain holder with a count field and an array of entries; no code here ties the count to the
 * array length.
 */
using System.IO.Compression;
using System.Net.Http;
using HarfBuzzSharp;
using SkiaSharp;
using Tesseract;

internal sealed class StateNode
{
	public int Count;

	public TableEntry2[] Entries;
}
