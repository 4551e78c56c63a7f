/// <summary>
/// Names seven bit-count levels, each backed by its numeric count: 0, 1, 4, 8, 16, 24 and 32.
/// </summary>
internal enum BitmapBitCount : int {
 BI_BITCOUNT_0 = 0,
 BI_BITCOUNT_1 = 1,
 BI_BITCOUNT_2 = 4,
 BI_BITCOUNT_3 = 8,
 BI_BITCOUNT_4 = 16, 
 BI_BITCOUNT_5 = 24,
 BI_BITCOUNT_6 = 32
}
