/*
 * Copies a file over any existing destination, first creating the destination folder and clearing
 * its read-only flag; a missing source file makes the copy do nothing.
 */
using System.IO;

namespace PrivovanSoft 
{
	internal struct IOLibrary
	{
		internal static void CopyAlways(string sourceFileName, string destFileName)
		{
            if (File.Exists(sourceFileName))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destFileName));
                IOLibrary.MakeWritable(destFileName);
                File.Copy(sourceFileName, destFileName, true);
            }
		}

		internal static void MakeWritable(string filePath)
		{
			if (File.Exists(filePath))
			{
                File.SetAttributes(filePath, File.GetAttributes(filePath) & ~FileAttributes.ReadOnly);
			}
		}
	}
}
