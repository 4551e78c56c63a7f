/*
 * Stores a jagged array built by a caller-supplied allocator and returns ranges of its inner
 * arrays; an optional handler receives range errors in place of an exception.
 */
using System;

internal sealed class PagedArray<T>
{
	internal delegate T[][] Allocator(int count, int length);

	private ProcessorBase2 handler;

	private T[][] chunks;

	internal PagedArray(int count, int length, Allocator allocator)
	{
		handler = null;
		chunks = allocator(count, length);
	}

	public ProcessorBase2 GetHandler()
	{
		return handler;
	}

	public void SetHandler(ProcessorBase2 handler)
	{
		this.handler = handler;
	}

	public T[][] GetChunks(int start, int count)
	{
		if (start + count > chunks.Length)
		{
			if (handler != null)
			{
				handler.Send(ErrorCode.IndexOutOfRange);
			}
			else
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1352090231));
			}
		}
		// Only the outer array is new; the inner arrays are the stored ones, so writing through
		// them changes the store.
		T[][] array = new T[count][];
		for (int i = 0; i < count; i++)
		{
			array[i] = chunks[start + i];
		}
		return array;
	}
}
