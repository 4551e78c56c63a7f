using System.Linq;
using Xunit;

namespace Enterprise.Tests.Document
{
    /// <summary>
    /// The small data structures of the document library: ByteSequence's 3-bit split.
    /// </summary>
    public class CollectionFaultTests
    {
        [Fact]
        public void SplitBitsGivesTheThreeOctalDigitsOfTheValue()
        {
            // 421 is octal 645.
            Assert.Equal(new byte[] { 6, 4, 5 }, ByteSequence.SplitBits(421).ToArray());
        }
    }
}
