/*
 * Segment header record plus an untyped result. referred_to_segment_count reads the array's length
 * and gives zero when the array is null.
 */
using System;

namespace PrivovanSoft.LibJBIG2
{
    class Jbig2Segment
    {
        public long number;
        public byte flags;
        public int page_association;
        public int data_length;
        public int [] referred_to_segments;
        public Object result;

        public int referred_to_segment_count
        {
            get
            {
                if (referred_to_segments == null) return 0;
                return referred_to_segments.Length;           
            }
        }
    }
}
