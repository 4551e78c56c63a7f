/*
 * Holds four IRecordItem references and two integers as public fields with no logic; any field
 * never set stays null or zero.
 */
using mFb9xr614FqVOT8B3QF;
using System;

namespace RecordHolders
{
    class RecordHolder
    {
        public IRecordItem PrimaryItem;
        public IRecordItem SecondaryItem;
        public Int32 Counter;
        public IRecordItem TertiaryItem;
        public IRecordItem QuaternaryItem;
        public Int32 Index;
    }
}
