using System;
using System.Linq;
using PrivovanSoft.Document;
using Xunit;

namespace Enterprise.Tests.Document
{
    /// <summary>
    /// The small data structures of the document library: ByteSequence's 3-bit split and the
    /// DictionaryBase wrapper behind the document property and variable dictionaries, and its
    /// EqualityComparerBase counterpart.
    /// </summary>
    public class CollectionFaultTests
    {
        [Fact]
        public void SplitBitsGivesTheThreeOctalDigitsOfTheValue()
        {
            // 421 is octal 645.
            Assert.Equal(new byte[] { 6, 4, 5 }, ByteSequence.SplitBits(421).ToArray());
        }

        /// <summary>
        /// Read-only like the built-in properties dictionary: a fixed key set whose values are set
        /// through the indexer.
        /// </summary>
        private sealed class FixedKeyDictionary : DictionaryBase<string, string>
        {
            public FixedKeyDictionary() : base(true, new[] { "Title" }, string.Empty)
            {
            }
        }

        [Fact]
        public void ReadOnlyDictionaryIndexerReplacesAKnownKeyButAddsNoNewOne()
        {
            var dictionary = new FixedKeyDictionary();

            dictionary["Title"] = "Report";

            Assert.Equal("Report", dictionary["Title"]);
            Assert.Throws<NotSupportedException>(() => dictionary["Author"] = "Ann");
            Assert.Equal(new[] { "Title" }, dictionary.Keys);
        }

        /// <summary>
        /// The same fixed key set on the comparer-taking map the built-in property map derives from.
        /// </summary>
        private sealed class FixedKeyMap : EqualityComparerBase<string, string>
        {
            public FixedKeyMap() : base(true, new[] { "Title" }, string.Empty, null)
            {
            }
        }

        [Fact]
        public void ReadOnlyMapIndexerReplacesAKnownKeyButAddsNoNewOne()
        {
            var map = new FixedKeyMap();

            map["Title"] = "Report";

            Assert.Equal("Report", map["Title"]);
            Assert.Throws<NotSupportedException>(() => map["Author"] = "Ann");
            Assert.Equal(new[] { "Title" }, map.Keys);
        }
    }
}
