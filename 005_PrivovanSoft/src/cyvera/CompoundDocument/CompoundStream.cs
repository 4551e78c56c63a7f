/*
 * Wraps the stream behind one directory entry of a compound document, adding an optional
 * 25600-byte read cache and a one-time move of written data into another stream kind. With caching
 * on, Read serves bytes from the cache and refills it from the underlying stream, and FFStreamPos
 * holds the underlying offset of cache[0]; Position, its setter and Seek must keep that offset,
 * cacheSize and cachePosition in step. Crossing FFSwitchBarrier in Write, or calling Flush while
 * the switch is still pending, copies the current stream's contents into a new stream. Flush then
 * records that stream's first sector id and length in the directory entry.
 */
using System;
using System.IO;

namespace cyvera.CompoundDocument
{
	public class CompoundStream 
	{
		private const int STM_CACHE_SIZE = 25600;

		private DirectoryEntry FFDirEntry;
		private CompoundDoc FFDoc;

		private Stream FFStream;

		private bool FFIsShort;
		private bool FFSwitchToStream;
		private int FFSwitchBarrier;

		private bool IsCaching;
		private byte[] cache;
		int cachePosition;
		int cacheSize;

		long FFStreamPos;

		private void InitCache()
		{
			cache = new byte[STM_CACHE_SIZE];
			cachePosition = 0;
			cacheSize = 0;
			IsCaching = true;
			FFStreamPos = FFStream.Position;
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			int result;
			int l;
		
			if (!IsCaching)
			{
				return FFStream.Read(buffer, offset, count);
			}

			result = 0;

			// The loop ends when every requested byte is copied or the underlying stream returns
			// nothing, so result can be smaller than count.
			while (count > 0)
			{
				l = cacheSize - cachePosition;
				if (l > 0) 
				{
					if (l > count)
					{
						l = count;
					}
					System.Buffer.BlockCopy(cache, cachePosition, buffer, offset, l);
					count -= l;
					offset += l;
					cachePosition += l;
					result += l;
				}
				else 
				{
					// FFStreamPos moves past the block just used before the refill; if 25600 bytes
					// read from offset 0 are used up, FFStreamPos becomes 25600.
					FFStreamPos += cacheSize;
					cacheSize = FFStream.Read(cache, 0, STM_CACHE_SIZE);
					cachePosition = 0;
					if (cacheSize < 1)
					{
						// Zeroing count stops the loop at end of stream and keeps the bytes
						// already copied.
						if (count > 0) 
                        {
                            //cant read even a single byte -- break
                            count = 0;
                        }
						cacheSize = 0;
					}
				}
			}

			return result;
		} //Read

		private void SwitchStreams(bool StreamToShort)
		{
			// The switch runs only once, because FFSwitchToStream is cleared at the end.
			if (!FFSwitchToStream)
			{
				return;
			}

			// The flag is the opposite of the parameter: true builds an InternalStream and marks
			// the entry as not short, false builds an InternalShortStream and marks it short.
			FFIsShort = !StreamToShort;
			Stream newStream;
			if (StreamToShort)
			{
				newStream = new InternalStream(FFDoc, 0);
			}
			else
			{
				newStream = new InternalShortStream(FFDoc);
			}
            
			newStream.Position = 0;
            // GetBuffer returns the whole backing array, which can be longer than the data, so
            // only Length bytes are copied.
            newStream.Write((FFStream as MemoryStream).GetBuffer(), 0, (Int32)FFStream.Length);

			// The new stream keeps the caller's position, so the next write continues where the
			// old stream stopped.
			newStream.Position = FFStream.Position;
			FFStream = newStream;

            FFSwitchToStream = false;
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			if (FFSwitchToStream)
			{
				// A write that ends at or before the barrier goes straight to the current stream.
				if ((Position + count) <= FFSwitchBarrier)
				{
					FFStream.Write(buffer, offset, count);
				}
				else 
				{
					int l = (int)(count - (FFSwitchBarrier - Position));
					if (l > 0)
					{
						FFStream.Write(buffer, offset, l);
						offset += l;
						count -= l;
					}

					// Once the barrier is crossed, the stream is switched and any remaining bytes
					// go to the new stream.
					SwitchStreams(true);

					if (count > 0)
					{
						FFStream.Write(buffer, offset, count);
					}
				}
			}
			else
			{
				FFStream.Write(buffer, offset, count);
			}
		} //Write

		public long Length
		{
			get
			{
				return FFStream.Length;
			}
		}

		public long Position
		{
			get
			{
				if (IsCaching)
				{
					// The logical position is the cache's base offset plus the read offset inside
					// it; FFStreamPos 25600 and cachePosition 100 give 25700.
					return FFStreamPos + cachePosition;
				}
				else
				{
					return FFStream.Position;
				}
			}
			set
			{
				if (IsCaching)
				{
					// A target inside the cached block only moves cachePosition; any other target
					// seeks the underlying stream and empties the cache.
					if ((value >= FFStreamPos) && (value < FFStreamPos + cacheSize))
					{
						cachePosition = (int)(value - FFStreamPos);
					}
					else
					{
						FFStream.Position = value;
						FFStreamPos = FFStream.Position;
						cacheSize = 0;
						cachePosition = 0;
					}
				}
				else
				{
					FFStream.Position = value;
				}
			}
		}

		public void Flush()
		{
			// A switch still pending at flush time moves the data into a short stream, so
			// FFIsShort is true below.
			if (FFSwitchToStream)
			{
				SwitchStreams(false);
			}

			FFStream.Flush();

			// FFIsShort decides which stream type supplies the first sector id for the directory
			// entry.
			if (FFIsShort)
			{
				FFDirEntry.FirstStreamSID = (FFStream as InternalShortStream).FirstSID;
			}
			else
			{
				FFDirEntry.FirstStreamSID = (FFStream as InternalStream).FirstSID;
			}

			FFDirEntry.StreamSize = (int)FFStream.Length;
		} //Flush

		public long Seek(long offset, SeekOrigin origin)
		{
			if (IsCaching && origin == SeekOrigin.Current)
			{
				// The underlying stream is ahead of the logical position by the unread cached
				// bytes; with cacheSize 25600, cachePosition 600 and Seek(10, Current), offset
				// becomes 10 - 25000.
				offset -= cacheSize - cachePosition;
			}

			long result = FFStream.Seek(offset, origin);

			if (IsCaching)
			{
				FFStreamPos = FFStream.Position;
				cacheSize = 0;
				cachePosition = 0;
			}

			return result;
		}
	} //CompoundStream;
}
