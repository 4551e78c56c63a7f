/*
 * Base for disposable types: Dispose calls OnDispose once, and later calls do nothing.
 */
using System;
using System.Linq;

internal abstract class DisposableBase : IDisposable
{
	private bool disposed;

	/// <summary>
	/// An index past the end uses the last value, and a zero value maps to double.MaxValue. An
	/// empty array makes Last throw.
	/// </summary>
	protected static double GetOrLast(int index, double[] values)
	{
		double num = (index < values.Length) ? values[index] : values.Last<double>();
		if (num == 0.0)
		{
			return 1.7976931348623157E+308;
		}
		return num;
	}

	protected virtual void OnDispose()
	{
	}

	public void Dispose()
	{
		if (!this.disposed)
		{
			this.OnDispose();
			this.disposed = true;
			GC.SuppressFinalize(this);
		}
	}
}
