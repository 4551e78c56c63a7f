using System.IO;
using Xunit;

namespace Enterprise.Tests.Document
{
    public class HeaderWriteTests
    {
        [Fact]
        public void HeaderFieldsAreWrittenBigEndianAsTheyAreRead()
        {
            string path = Path.GetTempFileName();
            try
            {
                using (var stream = new FileStream(path, FileMode.Create))
                {
                    new Fixed16Triple(1, 0x10000, 0x01020304).WriteToStream(stream);
                    new ShortHeader(2024, 5, 6, 7, 8, 0x0102).WriteTo(stream);
                }

                Assert.Equal(new byte[]
                {
                    0, 0, 0, 1, 0, 1, 0, 0, 1, 2, 3, 4,
                    0x07, 0xE8, 0, 5, 0, 6, 0, 7, 0, 8, 1, 2,
                }, File.ReadAllBytes(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
