using System.IO;
using System.Text;
using Xunit;

namespace Enterprise.Tests.Compression
{
    public class Crc32Tests
    {
        [Fact]
        public void ComputeCrcCountsEachByteOnce()
        {
            var crc = new Crc32();

            int value = crc.ComputeCrc(new MemoryStream(Encoding.ASCII.GetBytes("123456789")));

            Assert.Equal(unchecked((int)0xCBF43926), value);
            Assert.Equal(9L, crc.TotalBytes());
        }
    }
}
