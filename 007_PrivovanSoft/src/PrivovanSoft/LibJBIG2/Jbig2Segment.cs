/*
 * Segment header record: number, flags, page association, data length, referred-to segment
 * numbers, and a result object of any decoded type.
 */
namespace PrivovanSoft.LibJBIG2
{
    internal class Jbig2Segment
    {
        public long number;
        public byte flags;
        public int page_association;
        public int data_length;
        public int[] referred_to_segments;
        public object result;

        /// <summary>
        /// Reports 0 when referred_to_segments is null instead of throwing.
        /// </summary>
        public int referred_to_segment_count
        {
            get
            {
                if (this.referred_to_segments == null)
                    return 0;
                return this.referred_to_segments.Length;
            }
        }
    }
}
