namespace PrivovanSoft.LibJBIG2
{
    /// <summary>
    /// n_lines is stored apart from lines.Length, and nothing here makes the two agree.
    /// </summary>
    class Jbig2HuffmanParams
    {
        public bool HTOOB;          /* out-of-band switch */
        public int n_lines;      /* number of lines in table */
        public Jbig2HuffmanLine[] lines;   /* actually n_lines of these */

        public Jbig2HuffmanParams(bool HTOOB, int n_lines, Jbig2HuffmanLine[] lines)
        {
            this.HTOOB = HTOOB;
            this.n_lines = n_lines;
            this.lines = lines;
        }
    }
}
