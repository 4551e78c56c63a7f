#region Using directives

using System;
using System.IO;

#endregion

namespace cyvera.CompoundDocument
{
	/// <summary>
	/// Class for access to compund documents
	/// </summary>
	public class CompoundDoc
	{
		#region Fields
		private CompDocFileHeader _header;
		internal BinaryReader _reader;
		internal BinaryWriter _writer;
		internal int _sectorSize;
		internal int _shortSectorSize;
		internal MasterSectorAllocationTable _MSAT;
		internal SectorAllocationTable _SAT;
		internal ShortSAT _SSAT;
		internal DirectoryEntriesArray _dirEntries;
		internal InternalStream _smallStream;
		/// <summary>
		/// The Root Storage.
		/// </summary>
		/// <value>CompoundStorage Object</value>
		internal CompoundStorage _rootstorage;
		private int _reservedSectors;
		#endregion

		/// <summary>
		/// Default constructor
		/// </summary>
		public CompoundDoc()
		{
			_reservedSectors = -1;
		}

		#region Public Methods
		#region Open Method
		/// <summary>
		/// Opens a Compound Document for reading
		/// </summary>
		/// <param name="inputStream">The inputstream must be seekable.</param>
		/// <returns>Object to access the CompoundDocument</returns>
		public static CompoundDoc Open(Stream inputStream)
		{
			CompoundDoc doc = new CompoundDoc();
			doc._reader = new BinaryReader(inputStream);
			doc._header = CompDocFileHeader.Read(doc._reader);
			// SectorSize and ShortSectorSize are powers of two. Sector sizes from 2^7 to 2^16 are
			// accepted, and the short sector may not be larger than the sector. Otherwise Open
			// returns null.
			if (!doc._header.CheckHeader()
				|| doc._header.SectorSize < 7
				|| doc._header.SectorSize > 16
				|| doc._header.ShortSectorSize < 0
				|| doc._header.ShortSectorSize > doc._header.SectorSize)
				return null;
			else
			{
				doc.InitReaded();
				return doc;
			}
		}
		#endregion

		/// <summary>
		/// Used internal to add a new directory entry
		/// </summary>
		/// <param name="item">The directory entry to be added</param>
		public void RegisterDirectoryEntry(DirectoryEntry item)
		{
			_dirEntries.Add(item);
		}

		#region Create Method
		/// <summary>
		/// Creates a new compound document file
		/// </summary>
		/// <param name="outputStream">The outputStream must be seekable.</param>
		/// <returns>Object to access the CompoundDocument</returns>
		public static CompoundDoc Create(Stream outputStream)
		{
			CompoundDoc doc = new CompoundDoc();
			doc._writer = new BinaryWriter(outputStream);
			doc._header = CompDocFileHeader.Create(doc._writer);
			doc.InitNew();
			return doc;
		}
		#endregion
		#region Flush Method
		/// <summary>
		/// Flushes the document to the stream. This does not close the underlying stream
		/// </summary>
		public void Flush()
		{
			// A document opened for reading has no writer, so Flush does nothing.
			if (_writer == null)
				return;
			_SSAT.Flush();
			_MSAT.Flush();
			// The root entry must get the small stream's current start and length before the
			// directory entries are flushed.
			_rootstorage._this.FirstStreamSID = _smallStream.FirstSID;
			_rootstorage._this.StreamSize = (int)_smallStream.Length;
			_header.FirstSID_SSAT = _SSAT.FirstSID_SSAT;
			_header.NumberSectorsSSAT = _SSAT.NumberSectorsSSAT;
			_dirEntries.Flush();
			// The header is written last so that it holds the SSAT location and count set just
			// above.
			_header.Write(_writer);
			_writer.Flush();

			
		}
		#endregion
		#endregion

		#region Public Properties

		#region Header Property
		/// <summary>
		/// Gets the Compound Document File Header. You should need this property only for debugging.
		/// </summary>
		public CompDocFileHeader DocHeader
		{
			get
			{
				return _header;
			}
		}
		#endregion
		#endregion

		#region Private Methods
		#region InitReaded
		private void InitReaded()
		{
			// Example: SectorSize 9 gives 512-byte sectors and ShortSectorSize 6 gives 64-byte
			// short sectors.
			_sectorSize = 1 << _header.SectorSize;
			_shortSectorSize = 1 << _header.ShortSectorSize;
			_MSAT = MasterSectorAllocationTable.Read(this);
			_SAT = SectorAllocationTable.Read(this);
			_SSAT = ShortSAT.Read(this);
			InternalStream dirstream = new InternalStream(this, _header.FirstSID_DirectoryStream, -1);
			_dirEntries = DirectoryEntriesArray.ReadDirectoryEntries(dirstream);
			_rootstorage = new CompoundStorage(this, _dirEntries.RootDirEntry);
			// The small-stream container is the root entry's own stream, so it starts at the root
			// entry's first SID and uses its size.
			_smallStream = new InternalStream(this, _dirEntries.RootDirEntry.FirstStreamSID, _dirEntries.RootDirEntry.StreamSize);
		}
		#endregion
		#region InitNew
		private void InitNew()
		{
			_sectorSize = (int)Math.Pow(2, _header.SectorSize);
			_shortSectorSize = (int)Math.Pow(2, _header.ShortSectorSize);
			_MSAT = MasterSectorAllocationTable.Create(this);
			_SAT = SectorAllocationTable.Create(this);
			_SSAT = ShortSAT.Create(this);
			InitDirectories();
		}
		#endregion
		#region InitDirectories
		private void InitDirectories()
		{
			InternalStream dirstream = new InternalStream( this, 0 );
			_dirEntries = DirectoryEntriesArray.CreateDirectoryEntries( dirstream );
			_rootstorage = new CompoundStorage(this, _dirEntries.RootDirEntry);
			_smallStream = new InternalStream( this, 0 );
			_header.FirstSID_DirectoryStream = dirstream.FirstSID;
		}
		#endregion
		#region PositionStreamAtSector
		internal void PositionStreamAtSector(Stream s, int SecID)
		{
			PositionStreamAtSector(s, SecID, 0);
		}

		/// <summary>
		/// Positions the Stream at the given sector index.
		/// </summary>
		/// <param name="SecId">Sector ID</param>
		internal void PositionStreamAtSector(Stream s, int SecID, int offset)
		{
			if (SecID >= 0)
			{
				//always reserve one block for the Fileheader
				long pos = 512 + (long)_sectorSize * SecID + offset;
				s.Position = pos;
			}
			else
				throw new Exception("Invalid SID");

		}
		#endregion
		/// <summary>
		/// Reads the Content of the Sector with the ID sectorid
		/// </summary>
		/// <param name="sectorid">ID of the secotr to read</param>
		/// <returns>An array with Int32 values contained in the sector</returns>
		internal int[] ReadSectorContent(int sectorid)
		{
			PositionStreamAtSector(_reader.BaseStream, sectorid );
			return ReadInt32Array(_reader, _sectorSize / 4);
		}
		/// <summary>
		/// Writes the content of the Block to the file
		/// </summary>
		/// <param name="sectorid">ID of the block</param>
		/// <param name="content">The block content</param>
		internal int WriteSectorContent( int sectorid, int[] content, int index, int count)
		{
			// The same position rule as PositionStreamAtSector, but a negative sectorid is not
			// rejected here.
			long ptr = 512 + (long)_sectorSize * sectorid;

			int i = 0;
			_writer.BaseStream.Position = ptr;
			for (int index2 = index; index2 < index+count; index2++)
			{
					_writer.Write(content[index2]);
				i++;
			}
			return i;
		}

		static private int[] ReadInt32Array(BinaryReader reader, int count)
		{
			int[] arr = new int[count];
			for (int i = 0; i < count; i++)
			{
				arr[i] = reader.ReadInt32();
			}
			return arr;
		}
		#endregion
		#region Internal Methods
		/// <summary>
		/// Adds a Sector to the Sector chain of the file.
		/// </summary>
		/// <param name="FillValue">defines the value to fill the new added sector</param>
		/// <returns>ID of the added Sector.</returns>
		/// <remarks>The Underlying Stream must be in write state. </remarks>
		public int AddSector(int FillValue)
		{
			// _reservedSectors starts at -1, so the first sector added gets ID 0.
			_reservedSectors++;
			// This product is computed in int before widening to long, unlike
			// PositionStreamAtSector.
			long pos = 512 + _sectorSize * _reservedSectors;
			_writer.BaseStream.Position = pos;
			for (int _i = 0; _i < _sectorSize >> 2; _i++)
			{
				_writer.Write(FillValue);
			}
			// The stream is moved back to the start of the new sector so the caller can write its
			// contents.
			_writer.BaseStream.Position = pos;
			return _reservedSectors;
		}

		public int AddShortSector( byte FillValue )
		{
			// The new short sector ID equals the current SSAT count. Short sectors are placed
			// inside the small stream, with no 512-byte header offset.
			int sectorid = _SSAT.Count - 1;
			sectorid++;

			long pos = _shortSectorSize * sectorid;
			_smallStream.Position = pos;
			byte[] buff = new byte[_shortSectorSize];
			for (int i = 0; i < _shortSectorSize; i++)
			{
				buff[i] = FillValue;
			}
			_smallStream.Write(buff, 0, _shortSectorSize);
			// The small stream is moved back to the start of the new short sector.
			_smallStream.Position = pos;
			return sectorid;
		}


		#endregion
	}
}
