/*
 * Storage contract that reads and writes streams and returns a stored object.
 */
namespace StorageSources
{
    using System.IO;

    internal interface IStorageSource
    {
        Stream Read();
        void Write(Stream stream);
        object GetStoredObject();
    }
}
