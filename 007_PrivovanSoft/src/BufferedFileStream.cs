/*
 * Reads and writes a file through one fixed-size byte window that is loaded, flushed and reloaded
 * as the position moves. LoadBlock is the only method that moves the window: it flushes pending
 * writes, seeks the FileStream and refills the buffer. Every byte-level read, write, seek and skip
 * falls back to LoadBlock when its target lies outside the loaded bytes. Writes only change the
 * buffer and set isDirty; FlushBuffer, called from LoadBlock and Close, copies them to the file.
 * Subclasses supply the multi-byte reads and writes on top of these byte methods.
 */
using System;
using System.IO;

internal abstract class BufferedFileStream : BinaryStreamBase, BinaryStream, IBinaryWriter, IStreamSeek
{
   #region Fields

   private string fileName;
   private FileStream stream;
   protected internal byte[] buffer;
   protected internal bool isDirty;
   /// <summary>
   /// bufferStart is the file offset of buffer[0] and bufferPosition is an index into buffer, so
   /// the logical position is their sum. bufferLength counts the valid bytes, which can be fewer
   /// than buffer.Length near the end of the file.
   /// </summary>
   protected internal int bufferStart;
   protected internal int bufferPosition;
   protected internal int bufferLength;
   /// <summary>
   /// Set by LoadBlock when a read returned fewer bytes than the buffer holds; reads then stop at
   /// bufferLength instead of loading again.
   /// </summary>
   protected internal bool endReached;
   protected internal int pageSize;
   /// <summary>
   /// Stays true unless the constructor sees one of the two writable mode strings; it blocks writes
   /// and seeks past the data.
   /// </summary>
   private bool readOnly = true;

   #endregion Fields

   #region Constructors

   protected internal BufferedFileStream(FileInfo file, string mode, int bufferSize)
   {
      fileName = file.Name;
      // Either of the two embedded mode strings makes the stream writable. The first one also
      // deletes any file or directory already at the path before opening. Both are then passed on
      // as the first string.
      if (mode.Equals(EmbeddedStrings.GetString(-1351896345)) || mode.Equals(EmbeddedStrings.GetString(-1351888968)))
      {
         readOnly = false;
         if (mode.Equals(EmbeddedStrings.GetString(-1351896345)))
         {
            bool exists = File.Exists(file.FullName) || Directory.Exists(file.FullName);
            if (exists)
            {
               if (File.Exists(file.FullName))
               {
                  File.Delete(file.FullName);
               }
               else if (Directory.Exists(file.FullName))
               {
                  Directory.Delete(file.FullName);
               }
            }
         }
         mode = EmbeddedStrings.GetString(-1351896345);
      }
      stream = ByteHelper.FileHelper.OpenFile(file, mode);
      buffer = new byte[bufferSize];
      // Loads the window at offset 0 at once; on a read-only stream over an empty file this throws
      // EndOfStreamException from the constructor.
      LoadBlock(0);
   }

   protected internal BufferedFileStream(FileInfo file, string mode) : this(file, mode, 512) { }

   protected internal BufferedFileStream(string path, string mode, int bufferSize) : this(new FileInfo(path), mode, bufferSize) { }

   protected internal BufferedFileStream(string path, string mode) : this(path, mode, 512) { }

   #endregion Constructors

   #region Methods

   public abstract void WriteInt64(long value);

   public abstract void WriteInt32(int value);

   public abstract int ReadInt32();

   public abstract void WriteDouble(double value);

   public abstract void WriteFloat(float value);

   public abstract void WriteInt16(int value);

   public virtual int GetPosition()
   {
      return bufferStart + bufferPosition;
   }

   public virtual int GetSize()
   {
      return pageSize;
   }

   /// <summary>
   /// Replaces the window with the bytes starting at position. Pending writes are flushed first
   /// because the buffer is about to be overwritten. A read-only stream refuses positions at or
   /// past the file length. A writable one may load past the end and gets an empty window that
   /// later writes extend.
   /// </summary>
   protected internal void LoadBlock(int position)
   {
      if (isDirty)
      {
         FlushBuffer();
      }
      if (readOnly && position >= stream.Length)
      {
         throw new EndOfStreamException();
      }
      bufferStart = position;
      stream.Seek(bufferStart, SeekOrigin.Begin);
      bufferLength = stream.Read(buffer, 0, buffer.Length);
      bufferPosition = 0;
      // A short read marks the last window: with a 512-byte buffer and a 700-byte file,
      // LoadBlock(512) reads 188 bytes and sets endReached.
      endReached = bufferLength < buffer.Length;
   }

   /// <summary>
   /// Flushes before disposing; buffer is then null, so the instance cannot be used after Close.
   /// </summary>
   public virtual void Close()
   {
      FlushBuffer();
      buffer = null;
      stream.Dispose();
   }

   /// <summary>
   /// Unflushed writes can reach past the file, so the result is the larger of the file length and
   /// the end of the buffered data. A 100-byte file with a window at 0 holding 150 bytes gives 150.
   /// </summary>
   public virtual int GetLength()
   {
      int length = (int)stream.Length;
      if (bufferStart + bufferLength <= length)
      {
         return length;
      }
      return bufferStart + bufferLength;
   }

   /// <summary>
   /// Moves inside the window when position falls within its capacity; otherwise the window is
   /// reloaded to start exactly at position. On a read-only last window the end of the data itself
   /// is allowed, but anything beyond it throws.
   /// </summary>
   public virtual void SeekTo(int position)
   {
      if (position >= bufferStart && position < bufferStart + buffer.Length)
      {
         if (readOnly && endReached && position > bufferStart + bufferLength)
         {
            throw new EndOfStreamException();
         }
         bufferPosition = position - bufferStart;
         return;
      }
      LoadBlock(position);
   }

   public byte ReadUnsignedByte()
   {
      return ReadNextByte();
   }

   public byte PeekByte()
   {
      return ReadNextByte();
   }

   /// <summary>
   /// Returns the next buffered byte. When the window is used up it reloads from the current
   /// absolute offset and retries, unless this was the last window. In that case bufferPosition is
   /// left one past bufferLength, so GetPosition reports one beyond the data, and
   /// EndOfStreamException is thrown.
   /// </summary>
   public byte ReadNextByte()
   {
      if (bufferPosition < bufferLength)
      {
         return buffer[bufferPosition++];
      }
      if (endReached)
      {
         bufferPosition = bufferLength + 1;
         throw new EndOfStreamException();
      }
      LoadBlock(bufferStart + bufferPosition);
      return ReadNextByte();
   }

   /// <summary>
   /// Copies in chunks of whatever the window holds and reloads between chunks. With 100 bytes left
   /// in the window and count 300, it copies 100, reloads, then copies up to 200 more. If the file
   /// ends first, the bytes already copied stay in data and EndOfStreamException is thrown.
   /// </summary>
   public void ReadBytes(byte[] data, int offset, int count)
   {
      while (count > 0)
      {
         if (bufferPosition < bufferLength)
         {
            int available = bufferLength - bufferPosition;
            if (available > count)
            {
               available = count;
            }
            Array.Copy(buffer, bufferPosition, data, offset, available);
            bufferPosition += available;
            offset += available;
            count -= available;
         }
         else
         {
            if (endReached)
            {
               bufferPosition = bufferLength + 1;
               throw new EndOfStreamException();
            }
            LoadBlock(bufferStart + bufferPosition);
         }
      }
   }

   /// <summary>
   /// Writes at the current position while the buffer has capacity, grows bufferLength when writing
   /// past the loaded data and marks the window dirty. When the buffer is full, LoadBlock flushes
   /// it and moves the window to the next offset, and the call repeats there.
   /// </summary>
   public void WriteByte(int value)
   {
      if (bufferPosition < buffer.Length)
      {
         if (readOnly)
         {
            throw new IOException(EmbeddedStrings.GetString(-1351893899));
         }
         buffer[bufferPosition] = (byte)value;
         if (bufferPosition >= bufferLength)
         {
            bufferLength = bufferPosition + 1;
         }
         bufferPosition++;
         isDirty = true;
         return;
      }
      LoadBlock(bufferStart + bufferPosition);
      WriteByte(value);
   }

   /// <summary>
   /// Same steps as WriteByte, but takes a byte directly.
   /// </summary>
   public void WriteByteValue(byte value)
   {
      if (bufferPosition < buffer.Length)
      {
         if (readOnly)
         {
            throw new IOException(EmbeddedStrings.GetString(-1351893899));
         }
         buffer[bufferPosition] = value;
         if (bufferPosition >= bufferLength)
         {
            bufferLength = bufferPosition + 1;
         }
         bufferPosition++;
         isDirty = true;
         return;
      }
      LoadBlock(bufferStart + bufferPosition);
      WriteByteValue(value);
   }

   /// <summary>
   /// Checks only that offset + count stays within data, then writes byte by byte through
   /// WriteByteValue, so a long run crosses window boundaries one reload at a time.
   /// </summary>
   public void WriteBytes(byte[] data, int offset, int count)
   {
      int end = offset + count;
      if (end > data.Length)
      {
         throw new IndexOutOfRangeException(EmbeddedStrings.GetString(-1351893859) + data.Length.ToString());
      }
      for (int i = offset; i < end; i++)
      {
         WriteByteValue(data[i]);
      }
   }

   /// <summary>
   /// Only the low 8 bits of value are kept, through WriteByte's cast.
   /// </summary>
   public void WriteIntValue(int value)
   {
      WriteByte(value);
   }

   /// <summary>
   /// Writes the whole valid part of the window back at bufferStart, including bytes that were read
   /// and never changed.
   /// </summary>
   public void FlushBuffer()
   {
      if (isDirty)
      {
         stream.Seek(bufferStart, SeekOrigin.Begin);
         stream.Write(buffer, 0, bufferLength);
         isDirty = false;
      }
   }

   /// <summary>
   /// Negative counts are rejected. A skip within the loaded data only moves bufferPosition; a
   /// longer one goes through SeekTo, which can throw at the end of a read-only file. count is
   /// returned as given in both cases.
   /// </summary>
   public virtual int SkipBytes(int count)
   {
      if (count < 0)
      {
         throw new ArgumentException(EmbeddedStrings.GetString(-1351893881));
      }
      if (count <= bufferLength - bufferPosition)
      {
         bufferPosition += count;
         return count;
      }
      SeekTo(bufferStart + bufferPosition + count);
      return count;
   }

   /// <summary>
   /// Builds the text from embedded strings, the file name and a part chosen by readOnly.
   /// </summary>
   public override string ToString()
   {
      return EmbeddedStrings.GetString(-1351893797) + fileName + EmbeddedStrings.GetString(-1351893768) + (readOnly ? EmbeddedStrings.GetString(-1351893218) : EmbeddedStrings.GetString(-1351893775)) + EmbeddedStrings.GetString(-1352013645);
   }

   #endregion Methods
}
