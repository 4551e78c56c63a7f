/*
 * Holds up to three nodes and describes them as one: Describe formats the first two through
 * ValuePair and, only when the third is non-null, appends a table separator and the third node's
 * own description.
 */
namespace PrivovanSoft.Document
{
    internal sealed class CompositeSource : ShorthandBase, INode
    {
        private readonly INode first;
        private readonly INode second;
        private readonly INode third;

        public CompositeSource(INode first, INode second, INode third)
        {
            this.first = first;
            this.second = second;
            this.third = third;
        }

        public string Describe()
        {
            string text = new ValuePair(this.first, this.second).Describe();
            if (this.third != null)
            {
                return text + StringTable.Z(-1806754316) + this.third.Describe();
            }
            return text;
        }

        public INode First()
        {
            return this.first;
        }

        public INode Second()
        {
            return this.second;
        }

        public INode Third()
        {
            return this.third;
        }
    }
}
