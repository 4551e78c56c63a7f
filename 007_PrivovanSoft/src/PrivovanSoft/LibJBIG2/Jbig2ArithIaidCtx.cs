/*
 * Groups the SBSYMCODELEN length with its IAIDx context byte array.
 */
namespace PrivovanSoft.LibJBIG2
{
    internal class Jbig2ArithIaidCtx
    {
        public int SBSYMCODELEN;
        public byte[] IAIDx;
    }
}
