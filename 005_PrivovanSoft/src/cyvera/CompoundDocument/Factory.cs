/*
 * Static entry points that open or create a compound document from a stream or a file path and
 * return either the document or its root storage. The storage methods call the matching doc method
 * and return its Root, or null when that method returned null. The path overloads open a read
 * stream or create a file, then pass the stream to the stream overloads, which call
 * CompoundDoc.Open or CompoundDoc.Create.
 */
using System.IO;

namespace cyvera.CompoundDocument
{
    public class Factory
    {
        public static CompoundStorage OpenStorage(Stream inputStream)
		{
			CompoundDoc doc = OpenDoc(inputStream);
			CompoundStorage storage = null;
			if (doc != null)
				storage = doc.Root;
			return storage;
		}

        public static CompoundStorage CreateStorage(Stream outputStream)
		{
			CompoundDoc doc = CreateDoc(outputStream);
			CompoundStorage storage = null;
			if (doc != null)
				storage = doc.Root;
			return storage;
		}

        public static CompoundStorage CreateStorage(string FileName)
        {
            CompoundDoc doc = CreateDoc(FileName);
            CompoundStorage storage = null;
            if (doc != null)
                storage = doc.Root;
            return storage;
        }

        public static CompoundStorage OpenStorage(string FileName)
        {
            CompoundDoc doc = OpenDoc(FileName);
            CompoundStorage storage = null;
            if (doc != null)
                storage = doc.Root;
            return storage;
        }

        public static CompoundDoc OpenDoc(Stream inputStream)
		{
			return CompoundDoc.Open(inputStream);
		}

        public static CompoundDoc CreateDoc(Stream outputStream)
		{
			return CompoundDoc.Create(outputStream);
		}

        public static CompoundDoc OpenDoc(string FileName)
        {
            // File.OpenRead throws if the file can't be opened, and nothing here catches it, so
            // the storage overload doesn't catch it either.
            FileStream stream = File.OpenRead(FileName);
            return OpenDoc(stream);
        }

        public static CompoundDoc CreateDoc(string FileName)
        {
            try
            {
                // FileMode.Create truncates an existing file; any exception from the file or from
                // CompoundDoc.Create becomes a null return.
                FileStream stream = new FileStream(FileName, FileMode.Create);
                return CreateDoc(stream);
            }
            catch
            {
                return null;
            }
        }
    }
}
