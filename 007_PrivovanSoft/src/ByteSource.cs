/// <summary>
/// Reads single bytes from a window [position, end) of a byte array that can be re-pointed or grown
/// while in use. Append keeps the unread bytes, and it compacts or reallocates the array when new
/// data does not fit after end.
/// </summary>
sealed class ByteSource
{
	private byte[] buffer;

	private int end;

	private int position;

	public ByteSource(byte[] data)
	{
		buffer = data;
		end = data.Length;
	}

	public ByteSource(byte[] data, int offset, int count)
	{
		buffer = data;
		position = offset;
		end = offset + count;
	}

	public void Reset(byte[] data, int offset, int count)
	{
		if (data == null)
		{
			if (count < 0 || end + count > buffer.Length)
			{
				throw new System.ArgumentException();
			}
			// With null data and a negative offset, reading continues from the old end: the window
			// becomes the next count bytes already in the buffer.
			if (offset < 0)
			{
				position = end;
				end += count;
				return;
			}
			end = offset + count;
			position = offset;
		}
		else
		{
			if (offset < 0 || count < 0 || offset + count > data.Length)
			{
				throw new System.ArgumentException();
			}
			buffer = data;
			end = offset + count;
			position = offset;
		}
	}

	public void Append(byte[] data, int offset, int count)
	{
		lock (this)
		{
			if (count < 0 || offset < 0 || count + offset > data.Length)
			{
				throw new System.ArgumentException();
			}
			if (end + count <= buffer.Length)
			{
				System.Array.Copy(data, offset, buffer, end, count);
				end += count;
			}
			else
			{
				// The unread bytes move to the front when they and the new data fit in the buffer;
				// otherwise a new array of exactly that size is made. Example: a buffer of 8 with
				// position 6, end 8 and count 4 needs 2 + 4 = 6 bytes, which is at most 8, so
				// bytes 6–7 move to 0–1 and the new data lands at 2–5.
				if (end - position + count <= buffer.Length)
				{
					System.Array.Copy(buffer, position, buffer, 0, end - position);
				}
				else
				{
					byte[] previous = buffer;
					buffer = new byte[end - position + count];
					System.Array.Copy(previous, position, buffer, 0, end - position);
				}
				end -= position;
				position = 0;
				System.Array.Copy(data, offset, buffer, end, count);
				end += count;
			}
		}
	}

	public int ReadByte()
	{
		if (position < end)
		{
			return buffer[position++] & 0xFF;
		}
		throw new System.IO.EndOfStreamException();
	}

	public int TryReadByte()
	{
		if (position < end)
		{
			return buffer[position++] & 0xFF;
		}
		return -1;
	}
}
