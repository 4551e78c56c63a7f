namespace PrivovanSoft.LibJBIG2
{
    // parameters / data used to construct a Huffman code table
    internal class Jbig2HuffmanParams
    {
        public bool HTOOB;
        public int n_lines;
        public Jbig2HuffmanLine[] lines;

        /// <summary>
        /// n_lines is stored apart from lines.Length and is not checked against it.
        /// </summary>
        public Jbig2HuffmanParams(bool HTOOB, int n_lines, Jbig2HuffmanLine[] lines)
        {
            this.HTOOB = HTOOB;
            this.lines = lines;
            this.n_lines = n_lines;
        }
    }
}
