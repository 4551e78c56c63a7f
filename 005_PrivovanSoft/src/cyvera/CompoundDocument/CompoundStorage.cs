using System.IO;

namespace cyvera.CompoundDocument
{
	/// <summary>
	/// CompoundStorage provides the access to the CompoundDocument Storage type
	/// </summary>
	public class CompoundStorage
	{
		#region Fields
		internal DirectoryEntry _this;
		private CompoundDoc _doc;
		private BinaryTree _tree;
		#endregion


		#region Internal Methods
		internal CompoundStorage(CompoundDoc doc, DirectoryEntry dir)
		{
			_doc = doc;
			_this = dir;
			_tree = dir.DirTree;
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Creates a Child <see cref="CompoundStream">Stream</see>
		/// </summary>
		/// <param name="Name">
		/// The Name of the Stream to create. The name may not contain the chars "/" and "\",
		/// they are reserverd and cannot be used.
		/// <br/>
		/// <b>Note:</b>
		/// <br/>
		/// The Compound Document format stores the stream names in a binary tree structure.
		/// The maximum length for a stream name is therefore 32 characters and the names are compared
		/// according to a special algorithm, based on the length the name first, then case insensitive,
		/// then case sensitive.
		/// </param>
		public CompoundStream CreateStream(string Name)
		{
			// The entry is registered with the document, linked into this storage's tree and
			// written to the directory stream before the stream object is returned.
			DirectoryEntry dir = DirectoryEntry.CreateStreamDirectoryEntry(Name);
			_doc.RegisterDirectoryEntry(dir);
			_tree.Add(dir);
			dir.WriteDirectoryEntry(_doc._dirEntries.Writer);
			return new CompoundStream(_doc, dir, false);
		}

		/// <summary>
		/// Opens a Stream
		/// </summary>
		/// <param name="Name">The Name of the stream to open</param>
		/// <returns>Returns <b>null</b>, if thr stream with the Name does not exist. Othewise it returns the compound stream object.</returns>
		public CompoundStream OpenStream(string Name)
		{
			DirectoryEntry dir = _this.GetChild(Name);
			// A child with this name that is a storage, not a stream, also gives null.
			if (dir != null && dir.EntryType==DirectoryEntry.DirEntryType.Stream)
				return new CompoundStream(_doc, dir, true);
			else
				return null;
		}


		public CompoundStorage CreateStorage(string Name)
		{
			DirectoryEntry dir = DirectoryEntry.CreateStorageDirectoryEntry(Name);
			_doc.RegisterDirectoryEntry(dir);
			_tree.Add(dir);
			dir.WriteDirectoryEntry(_doc._dirEntries.Writer);
			return new CompoundStorage(_doc, dir);
		}
		public CompoundStorage OpenStorage(string Name)
		{
			DirectoryEntry dir = _this.GetChild(Name);
			// A child with this name that is a stream, not a storage, gives null.
			if (dir != null && dir.EntryType == DirectoryEntry.DirEntryType.Storage)
				return new CompoundStorage(_doc, dir);
			else
				return null;
		}

		/// <summary>
		/// Flush
		/// </summary>
		public void Flush()
		{
			// Only the root storage flushes the document; Flush on any other storage does nothing.
			if (_this.EntryType == DirectoryEntry.DirEntryType.RootStorage)
				_doc.Flush();
		}


		#endregion

		#region Public Properties
		#region SSC Property
		/// <summary>
		/// Read-Only. The Small Stream  (InternalStream)
		/// </summary>
		public InternalStream SSC
		{
			get
			{
				return _doc._smallStream;
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Dir
		/// </summary>
		/// <returns>An array of <see cref="StorageElementInfo">StorageElementInfo</see></returns>
		public StorageElementInfo[] Dir()
		{
			DirectoryEntry[] entries = _this.Dir();
			// Entries keep the order returned by _this.Dir().
			StorageElementInfo[] info = new StorageElementInfo[entries.Length];
			int i = 0;
			foreach (DirectoryEntry item in entries)
			{
				info[i] = new StorageElementInfo(item.Name, item.StreamSize, item.EntryType);
				i++;
			}
			return info;
		}
		public void DumpTree()
		{
			_tree.DumpTree();
		}
	}

}
