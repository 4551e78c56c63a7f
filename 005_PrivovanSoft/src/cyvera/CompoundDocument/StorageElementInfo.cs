/*
 * Holds the name, size and type code it is constructed with; Size returns the stored long cast to
 * uint.
 */
namespace cyvera.CompoundDocument
{
    public class StorageElementInfo
	{
		private string msName;
		private long mlSize;
		private int mType;
        public StorageElementInfo(string name, long size, int elementtype)
        {
            msName = name;
            mlSize = size;
            mType = elementtype;
        }
        public string Name { get { return msName; } }
        public uint Size { get { return (uint)mlSize; } }
        public int ElementType { get { return mType; } }
	}
}
