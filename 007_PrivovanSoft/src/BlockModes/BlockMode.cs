/*
 * Numbered block cipher modes, from Ecb at zero through Ctr at four.
 */
namespace BlockModes
{
    internal enum BlockMode
    {
        Ecb = 0,
        Cbc = 1,
        Cfb = 2,
        Ofb = 3,
        Ctr = 4
    }
}
