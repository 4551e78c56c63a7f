/*
 * Carries a symbol code length with its byte array of symbol ID coding contexts.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2ArithIaidCtx
    {
        public int SBSYMCODELEN;
        public byte[] IAIDx;
    }
}
