/*
 * Holds one archive item's local path, archive path, comment and extra text, plus an inclusion
 * flag.
 */
namespace ArchiveModel
{
	internal class ArchiveEntry
	{
		public string LocalPath;
		public string ArchivePath;
		public string Comment;
		public string Extra;
		/// <summary>
		/// Every new entry starts with this flag set to true.
		/// </summary>
		public bool IsIncluded;
		public ArchiveEntry(string localPath, string archivePath, string comment, string extra)
		{
			this.LocalPath = localPath;
			this.ArchivePath = archivePath;
			this.Comment = comment;
			this.Extra = extra;
			this.IsIncluded = true;
		}
	}
}
