using System;
using System.IO;
using System.Collections;

namespace cyvera.CompoundDocument
{
	/// <summary>
	/// This is the DirectoryEntry storage class
	/// </summary>
	public class DirectoryEntry
	{
		/// <summary>
		/// 64 bytes. The Element name in Unicode, padded with zeros to fill this field (UTF-16LE)
		/// </summary>
		public char[] NameBuffer;
		/// <summary>
		/// 2 bytes This field MUST match the length of the NameBuffer
		/// unicodestring contained within this structured storage file. The length MUST include the terminating null
		/// character. This length MUST be a multiple of 2, and include the terminating null character in the
		/// character count. This length MUST NOT exceed 64, the maximum size of the Directory Entry Name field. If
		/// the element is unnamed, the length field MUST be 0x0000
		/// </summary>
		public ushort SizeNameBuffer;
		/// <summary>
		/// 1 byte This MUST be 0x00(unknown), 0x01(Storage object), 0x02(Stream object), 0x05(RootStorage)
		/// </summary>
		public byte EntryType;
		/// <summary>
		/// 1 byte This MUST be 0x00(Red) and 0x01(Black).
		/// </summary>
		public byte NodeColor;
		/// <summary>
		/// 4 bytes This field contain the Symmetric Identifier (SID) of the left sibling of this node in the
		/// red-black tree. If there is no left sibling, this field MUST be set to 0xFFFFFFFF.
		/// </summary>
		public int LeftChildDID;
		/// <summary>
		/// 4 bytes This field contain the SID of the right sibling of this node in the red-black tree. If
		/// there is no right sibling, this field MUST be set to 0xFFFFFFFF.
		/// </summary>
		public int RightChildDID;
		/// <summary>
		/// 4 bytes This field contains the SID of the child of this node in the compound file. In the case
		/// of storage directory entries, this is the SID of the directory entry that roots is the tree of
		/// the directory entries, or -1 for an empty collection of children. In the case of stream
		/// directory entries, this field MUST be set to 0xFFFFFFFF
		/// </summary>
		public int RootDID;
		/// <summary>
		/// 16 bytes This field specifies the object class GUID if this directory entry is for a storage object or
		/// root storage object. It MUST be all zeroes for other object types
		/// </summary>
		public Guid  UID;
		public int UserFlags;
		/// <summary>
		/// 8 bytes This field contains the creation time for a storage or root storage object, or 0 for other
		/// object types. ime is represented as a FileTime structure.
		/// </summary>
		public DateTime CreationTime;
		/// <summary>
		/// 8 bytes This field contains the modification time for a storage or root storage object, or 0
		/// for other object types. Time is represented as a FileTime structure.
		/// </summary>
		public DateTime ModificationTime;
		/// <summary>
		/// 4 bytes This field contains the starting SID for a stream object. This field is unused for storage
		/// object directories, and MUST be set to 0xFFFFFFFE.
		/// </summary>
		public int FirstStreamSID;
		/// <summary>
		/// 4 bytes This field contains the size of the user-defined data if this directory entry is a
		/// stream object, or 0 for other object types. Only the lower four bytes of the eight-byte
		/// size are used. The upper bytes SHOULD be ignored. If the file version number in the
		/// file header is 3 then a root or storage has zero as bytes 4-7, and this element must
		/// be ignored.
		/// </summary>
		public int StreamSize;
		/// <summary>
		/// 4 bytes This cannot be used or ignored
		/// </summary>
		public int NotUsed;
		/// <summary>
		/// Not file data, used for searching
		/// </summary>
		public int DID;

		// Used for DIR
		private string StoredName = null;
		/// <summary>
		/// Children keyed by upper-cased name, so lookups ignore case; a second child with the same
		/// upper-cased name replaces the first here.
		/// </summary>
		private Hashtable CHashtable = new Hashtable();
		internal BinaryTree m_BinaryTree = new BinaryTree();
		private DirectoryEntry m_TreeLeftChild = null;
		private DirectoryEntry m_TreeRightChild = null;
		private DirectoryEntry m_TreeParent = null;
		
		/// <summary>
		/// Reads a directory entry
		/// </summary>
		public static DirectoryEntry ReadDirectoryEntry(BinaryReader reader)
		{
			DirectoryEntry entry = new DirectoryEntry();
			// 32 UTF-16 characters fill the 64-byte name field; this assumes the reader was
			// created with a Unicode encoding.
			entry.NameBuffer = reader.ReadChars(32);
			entry.SizeNameBuffer = reader.ReadUInt16();
			entry.EntryType = reader.ReadByte();
			entry.NodeColor = reader.ReadByte();
			entry.LeftChildDID = reader.ReadInt32();
			entry.RightChildDID = reader.ReadInt32();
			entry.RootDID = reader.ReadInt32();
			// Read GUID bytes and create a new Guid object  
			entry.UID = new Guid(reader.ReadBytes(16));
			entry.UserFlags = reader.ReadInt32();
			// FromFileTime converts to local time; a stored 0 becomes the 1601 epoch in local
			// time.
			entry.CreationTime = DateTime.FromFileTime(reader.ReadInt64());
			entry.ModificationTime = DateTime.FromFileTime(reader.ReadInt64());
			entry.FirstStreamSID = reader.ReadInt32();
			entry.StreamSize = reader.ReadInt32();
			entry.NotUsed = reader.ReadInt32();
			return entry;
		}

		/// <summary>
		/// Create a root directory entry
		/// </summary>
		/// <returns>DirectoryEntry</returns>
		public static DirectoryEntry CreateRootDirectoryEntry(BinaryWriter writer)
		{
			DirectoryEntry entry = new DirectoryEntry();

			entry.NameBuffer = new char[32];
			entry.SizeNameBuffer = 0;
			entry.EntryType = 0x05;
			entry.NodeColor =  (byte)CompoundFileColor.Black;
			entry.LeftChildDID = -1;
			entry.RightChildDID = -1;
			entry.RootDID = -1;
			entry.UID = Guid.NewGuid();
			entry.UserFlags = 0;
			entry.CreationTime = DateTime.Now;
			entry.ModificationTime = DateTime.Now;
			entry.FirstStreamSID = (int)CompoundFileSIDSpecialValues.ENDOFCHAIN;
			entry.StreamSize = 0;
			entry.NotUsed = 0;;
			entry.Name = "Root Entry";
			// Only the root entry is written at creation; storage and stream entries are written
			// later by the caller.
			entry.WriteDirectoryEntry(writer);
			return entry;
		}

		public static DirectoryEntry CreateStorageDirectoryEntry(String Name)
		{
			DirectoryEntry entry = new DirectoryEntry();
			entry.NameBuffer = new char[32];
			entry.SizeNameBuffer = 0;
			entry.EntryType = (byte)CompoundFileElementType.Storage;
			entry.NodeColor =  (byte)CompoundFileColor.Red ;
			entry.LeftChildDID = -1;
			entry.RightChildDID = -1;
			entry.RootDID = -1;
			entry.UID = Guid.NewGuid();
			entry.UserFlags = 0;
			entry.CreationTime = DateTime.Now;
			entry.ModificationTime = DateTime.Now;
			entry.FirstStreamSID = (int)CompoundFileSIDSpecialValues.ENDOFCHAIN;
			entry.StreamSize = 0;
			entry.NotUsed = 0;
			entry.Name = Name;
			return entry;
		}

		public static DirectoryEntry CreateStreamDirectoryEntry(String Name)
		{
			DirectoryEntry entry = new DirectoryEntry();
			entry.NameBuffer = new char[32];
			entry.SizeNameBuffer = 0;
			entry.EntryType = (byte)CompoundFileElementType.Stream;
			entry.NodeColor = (byte)CompoundFileColor.Red;
			entry.LeftChildDID = -1;
			entry.RightChildDID = -1;
			entry.RootDID = -1;
			entry.UID = Guid.NewGuid();
			entry.UserFlags = 0;
			entry.CreationTime = DateTime.Now;
			entry.ModificationTime = DateTime.Now;
			entry.FirstStreamSID = (int)CompoundFileSIDSpecialValues.ENDOFCHAIN;
			entry.StreamSize = 0;
			entry.NotUsed = 0;
			entry.Name = Name;
			return entry;
		}

		public void WriteDirectoryEntry(System.IO.BinaryWriter writer)
		{
			writer.Write(NameBuffer);
			writer.Write(SizeNameBuffer);
			writer.Write(EntryType);
			writer.Write(NodeColor);
			writer.Write(LeftChildDID);
			writer.Write(RightChildDID);
			// Writes the child tree root from the binary tree, not the RootDID field, so RootDID
			// read from a file is not written back.
			writer.Write(m_BinaryTree.RootDID);
			// Write GUID bytes
			writer.Write(UID.ToByteArray());
			writer.Write(UserFlags);
			writer.Write(CreationTime.ToFileTime());
			// Modification time is always the time of writing, not the ModificationTime field.
			writer.Write(DateTime.Now.ToFileTime());
			writer.Write(FirstStreamSID);
			writer.Write(StreamSize);
			writer.Write(NotUsed);
		}

		/// <summary>
		/// Gets or sets a string which stores the name of the DirectoryEntry. Must replace with UPPER
		/// </summary>
		public string Name
		{
			get
			{
				if (StoredName == null)
				{
					// SizeNameBuffer counts bytes including the terminator; a size of 22 gives 10
					// characters.
					int realsize = ((int)this.SizeNameBuffer / 2) - 1;
					if (realsize < 1)
						StoredName = string.Empty;
					else
						StoredName = new string(NameBuffer, 0, realsize);
				}
				return StoredName;

			}
			set
			{
				// 31 characters plus the terminator fill the 32-character buffer.
				if (value.Length > 31) throw new Exception("Directory Entry Name exceeds 31 chars");
				// Characters after the terminator from a longer earlier name are left in the
				// buffer.
				value.ToCharArray().CopyTo(NameBuffer, 0);
				NameBuffer[value.Length] = '\0';
				this.SizeNameBuffer = (ushort)((value.Length + 1) * 2);
				this.StoredName = value;
			}
		}

		internal DirectoryEntry()
		{}

		internal void AddDir(DirectoryEntry entry)
		{
			if (entry != null)
			{
				CHashtable[entry.Name.ToUpper()] = entry;
				m_BinaryTree.Add(entry);
			}
		}

		public DirectoryEntry GetChild(string ChildName)
		{
			// Returns null when no child has that name.
			return CHashtable[ChildName.ToUpper()] as DirectoryEntry;
		}

		public DirectoryEntry[] Dir()
		{
			int n = CHashtable.Count;
			int i = 0;

			DirectoryEntry[] elem = new DirectoryEntry[n];
			// Order follows the hashtable, not the red-black tree or insertion order.
			foreach(object item in CHashtable.Values)
			{
				elem[i] = item as DirectoryEntry;
				i++;
			}
			return elem;
		}

		public DirectoryEntry TreeLeftChild
		{
			get {return m_TreeLeftChild;}
			set 
			{
				m_TreeLeftChild = value;
				// A null child writes the no-stream marker and leaves the old child's parent link
				// as it was.
				if (m_TreeLeftChild == null)
				{
					this.LeftChildDID = (int)CompoundFileSIDSpecialValues.NOSTREAM;
					return;
				}
				// The child's DID must already be assigned, since it is copied now and not updated
				// later.
				this.LeftChildDID = m_TreeLeftChild.DID;
				m_TreeLeftChild.TreeParent = this;
			}
		}

		public DirectoryEntry TreeRightChild
		{
			get {return m_TreeRightChild;}
			set
			{
				m_TreeRightChild = value;
				if (m_TreeRightChild == null)
				{
					this.RightChildDID = (int)CompoundFileSIDSpecialValues.NOSTREAM;
					return;
				}
				this.RightChildDID = m_TreeRightChild.DID;
				m_TreeRightChild.TreeParent = this;
			}
		}
		  
		public DirectoryEntry TreeParent
		{
			get {return m_TreeParent;}
			set {m_TreeParent = value;}
		}
	}
}
