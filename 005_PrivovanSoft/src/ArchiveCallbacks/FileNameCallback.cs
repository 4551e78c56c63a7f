/*
 * Declares a delegate that takes a local file name and a name inside an archive, and returns a
 * bool.
 */
namespace ArchiveCallbacks
{
	internal delegate bool FileNameCallback(string localFilename, string filenameInArchive);
}
