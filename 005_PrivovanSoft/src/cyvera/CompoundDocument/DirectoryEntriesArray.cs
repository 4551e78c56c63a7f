/*
 * Keeps a compound document's directory entries in a list indexed by DID, and sets each entry's
 * DID to its slot. ReadDirectoryEntries reads the root entry and then walks the links it finds,
 * placing each entry in the slot named by its DID. CreateDirectoryEntries starts a new list
 * holding only a root entry built through the writer. Flush writes every non-null slot back at
 * offset DID*128. The writer exists only when the stream can be written, so Flush throws on a
 * read-only stream.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace cyvera.CompoundDocument
{
	public class DirectoryEntryColor
	{
		public const byte Red = 0;
		public const byte Black = 1;
	}

	public class DirectoryEntriesArray
	{
		private InternalStream stream;
		private BinaryWriter streamWriter;
		/// <summary>
		/// Slots may hold null placeholders, which the indexer setter adds to fill gaps up to a
		/// higher index.
		/// </summary>
		private ArrayList entries;
		private DirectoryEntry rootentry;

		public DirectoryEntriesArray(InternalStream DirStream)
		{
			entries = new ArrayList();
			stream = DirStream;
			if (DirStream.CanWrite)
				streamWriter = new BinaryWriter(stream, Encoding.Unicode);
			else
				streamWriter = null;
		}

		public BinaryWriter Writer
		{
			get
			{
				return streamWriter;
			}
		}

		public static DirectoryEntriesArray CreateDirectoryEntries(InternalStream outputStream)
		{
			DirectoryEntriesArray array = new DirectoryEntriesArray(outputStream);
			array.rootentry = DirectoryEntry.CreateRootDirectoryEntry(array.streamWriter);
			array.Add(array.rootentry);
			return array;
		}

		public static DirectoryEntriesArray ReadDirectoryEntries(InternalStream inputStream)
		{
			BinaryReader input = new BinaryReader(inputStream, Encoding.Unicode);
			DirectoryEntriesArray array = new DirectoryEntriesArray(inputStream);
			// The root is read from the stream's current position, and ReadDirectory then starts
			// at the root's RootDID with the root as parent.
			array.rootentry = DirectoryEntry.ReadDirectoryEntry(input);
			array.Add(array.rootentry);
			array.ReadDirectory(input, array.rootentry, array.rootentry.RootDID);
			return array;
		}

		public DirectoryEntry RootDirEntry
		{
			get { return rootentry; }
		}

		public int Count
		{
			get { return entries.Count; }
		}

		public DirectoryEntry this[int Index]
		{
			get
			{
				return entries[Index] as DirectoryEntry;
			}
			// Setting past the end pads the list with nulls. For example, with Count 3, setting
			// index 5 adds nulls at 3 and 4 and then the value at 5. An occupied slot can't be
			// replaced and throws; only a null slot can be filled.
			set
			{
				if (Index == Count)
					Add(value);
				else if (Index > Count)
				{
					while (Index > Count)
						Add(null);
					Add(value);
				}
				else
				{
					if (entries[Index] == null)
						entries[Index] =  value;
					else
						throw new Exception("Directory entry can't be overwritten");
				}
				if (value != null)
					value.DID = Index;
			}
		}

		/// <summary>
		/// Returns the new slot index, which also becomes the item's DID; null may be added as a
		/// placeholder.
		/// </summary>
		public int Add(DirectoryEntry item)
		{
			int index = entries.Add(item);
			if (item != null)
				item.DID = index;
			return index;
		}

		public void Flush()
		{
			if (streamWriter == null)
				throw new Exception("Can't write to read only stream");
			// Each entry is written at offset DID*128. Null slots are skipped and keep their
			// existing bytes, so later entries stay at their own offsets.
			stream.Position = 0;
			for (int i = 0; i < Count; i++)
			{
				DirectoryEntry directory = this[i];
				if (directory != null)
				{
					stream.Position = (long)i * 128;
					directory.WriteDirectoryEntry(streamWriter);
				}
			}
		}

		/// <summary>
		/// Reads entries with an explicit stack instead of recursion. Right is pushed before left,
		/// so the left link is popped and read first. A DID of -1 means no link. Any other DID must
		/// be non-negative and have a full 128-byte record inside the stream; for example, DID 3
		/// needs bytes 384 to 511. A DID whose slot is already filled throws, so a link back to a
		/// visited entry stops the walk.
		/// </summary>
		public void ReadDirectory(BinaryReader reader, DirectoryEntry parent, int DID)
		{
			Stack<KeyValuePair<DirectoryEntry, int>> pending = new Stack<KeyValuePair<DirectoryEntry, int>>();
			pending.Push(new KeyValuePair<DirectoryEntry, int>(parent, DID));
			while (pending.Count > 0)
			{
				KeyValuePair<DirectoryEntry, int> item = pending.Pop();
				DirectoryEntry currentParent = item.Key;
				int currentDID = item.Value;
				if (currentDID == -1)
					continue;
				if (currentDID < 0 || (long)currentDID * 128 + 128 > reader.BaseStream.Length)
					throw new Exception("Invalid directory entry");
				if (currentDID < Count && entries[currentDID] != null)
					throw new Exception("Directory entry can't be overwritten");
				reader.BaseStream.Position = (long)currentDID * 128;
				DirectoryEntry entry = DirectoryEntry.ReadDirectoryEntry(reader);
				this[currentDID] = entry;
				// The links are saved into locals before being cleared to -1, and these locals
				// drive the walk. Left and right entries go under the same parent; the root link's
				// entries go under this entry.
				int left = entry.LeftChildDID, right = entry.RightChildDID, root = entry.RootDID;
				entry.LeftChildDID = entry.RightChildDID = entry.RootDID = -1;
				currentParent.AddChildDirectory(entry);
				pending.Push(new KeyValuePair<DirectoryEntry, int>(entry, root));
				pending.Push(new KeyValuePair<DirectoryEntry, int>(currentParent, right));
				pending.Push(new KeyValuePair<DirectoryEntry, int>(currentParent, left));
			}
		}
	}
}
