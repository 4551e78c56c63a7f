/*
 * Fixed-length read-only list of LayoutMetrics with an auto-fit flag, a fixed flag and a default
 * size that belong to the whole collection. The length is set at construction and is at least one.
 */
using System;
using System.Collections.Generic;

#nullable disable

internal sealed class TrackCollection : System.Collections.ObjectModel.ReadOnlyCollection<LayoutMetrics>
{
	public TrackCollection(int count) : base(TrackCollection.CreateTracks(count))
	{
		// A new collection starts auto-fit and not fixed, with this stored default size.
		this.defaultSize = 35.400001525878906;
		this.autoFit = true;
		this.fixedSize = false;
	}

	public bool IsAutoFit()
	{
		return this.autoFit;
	}

	public void SetAutoFit(bool value)
	{
		this.autoFit = value;
	}

	public bool IsFixed()
	{
		return this.fixedSize;
	}

	public void SetFixed(bool value)
	{
		this.fixedSize = value;
	}

	public double GetDefaultSize()
	{
		return this.defaultSize;
	}

	public void SetDefaultSize(double value)
	{
		this.defaultSize = value;
	}

	private static IList<LayoutMetrics> CreateTracks(int count)
	{
		if (count < 1)
		{
			// A zero or negative count still produces one entry; for example, 0 gives a list of
			// one.
			count = 1;
		}
		List<LayoutMetrics> list = new List<LayoutMetrics>(count);
		while (count-- > 0)
		{
			list.Add(new LayoutMetrics());
		}
		return list;
	}

	internal TrackCollection Clone()
	{
		TrackCollection copy = new TrackCollection(base.Count);
		copy.SetAutoFit(this.IsAutoFit());
		copy.SetFixed(this.IsFixed());
		copy.SetDefaultSize(this.GetDefaultSize());
		for (int i = 0; i < base.Count; i++)
		{
			// Only ascent and descent are carried into the fresh metrics; the collection-level
			// settings are copied just above.
			copy[i].Ascent(base[i].Ascent());
			copy[i].Descent(base[i].Descent());
		}
		return copy;
	}

	private bool autoFit;

	private bool fixedSize;

	private double defaultSize;
}
