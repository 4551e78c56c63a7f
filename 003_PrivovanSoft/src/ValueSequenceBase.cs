/*
 * Base for generators that turn source segments into output segments from a pattern, with disposal
 * that runs once.
 */
using System;

internal abstract class ValueSequenceBase : IDisposable
{
	private bool disposed;

	public abstract System.Collections.Generic.IEnumerable<OutputSegment> GenerateSegments(System.Collections.Generic.IList<SourceSegment> segments, int index, double offset, double[] pattern);

	/// <summary>
	/// An index past the end reuses the last value, and a zero value becomes double.MaxValue. An
	/// empty array makes Last throw.
	/// </summary>
	protected static double GetValueOrLast(int index, double[] values)
	{
		double num = ((index < values.Length) ? values[index] : System.Linq.Enumerable.Last(values));
		if (num != 0.0)
		{
			return num;
		}
		return double.MaxValue;
	}

	protected virtual void ReleaseResources()
	{
	}

	public void Dispose()
	{
		if (!disposed)
		{
			ReleaseResources();
			disposed = true;
			GC.SuppressFinalize(this);
		}
	}
}
