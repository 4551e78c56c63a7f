/*
 * Copies one named stream of a compound document into a Blob on Load and writes those bytes into a
 * new stream of the same name on Write; both return 1 on success and -1 when the stream cannot be
 * opened or created.
 */
namespace cyvera.Core
{
    class XLSFileStream: XLSFileItem
    {
        Blob data;
        uint size;

        public XLSFileStream(string FName, uint Size): base(FName)
        {
            size = Size;
            data = null;
        }

        public override int Load(Storage storage)
        {
            int result = 1;

            Stream stream = storage.OpenStream(FName);
            if (stream != null)
            {
                int count;

                // A size of 0 from the directory entry means the stream's own length is used
                // instead.
                if (size == 0U)
				{
                    size = (uint)stream.Length;
				}
                this.data = new Blob(size);
                count = 0;
                stream.Read(this.data.Buff, (int)size, out count);
                // DataLength records the bytes actually read, which can be fewer than size.
                this.data.DataLength = (uint)count;
                stream.Release();
                stream = null;
            }
            else
            {
                data = null;
                result = -1;
            }
            return result;
        }

        public override int Write(Storage storage)
        {
            int result = 1;
            Stream stream = storage.CreateStream(FName);
            if (stream != null)
            {
                data.Write(stream);
                stream.Release();
                stream = null;
            }
            else
			{
                result = -1;
			}
            return result;
        }
    }
}
