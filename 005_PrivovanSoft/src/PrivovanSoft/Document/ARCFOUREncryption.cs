/*
 * Implements the RC4 stream cipher. PrepareARCFOURKey builds the 256-byte permutation from a key
 * and resets the two indices, and the EncryptARCFOUR overloads XOR data with the key stream. The
 * permutation and indices are shared fields, so the key must be prepared first and each later call
 * continues the same stream. Running the same key over ciphertext decrypts it.
 */
namespace PrivovanSoft.Document
{
    internal class ARCFOUREncryption
    {
        public ARCFOUREncryption()
        {
        }

        public void PrepareARCFOURKey(byte[] key)
        {
            this.PrepareARCFOURKey(key, 0, key.Length);
        }

        public void PrepareARCFOURKey(byte[] key, int off, int len)
        {
            byte[] state = m_state;
            int index1 = 0;
            int index2 = 0;
            int i;
            for (i = 0; i < 256; i++)
                state[i] = (byte)i;
            m_x = 0;
            m_y = 0;
            for (i = 0; i < 256; i++)
            {
                // The key bytes are reused in a cycle over the 256 steps; a len of 0 cannot work,
                // since the modulo below divides by it.
                index2 = (key[index1 + off] + state[i] + index2) & 0xff;
                byte tmp = state[i];
                state[i] = state[index2];
                state[index2] = tmp;
                index1 = (index1 + 1) % len;
            }
        }
        public void EncryptARCFOUR(byte[] dataIn, int off, int len, byte[] dataOut, int offOut)
        {
            int length = len + off;
            byte[] state = m_state;
            int x = m_x;
            int y = m_y;
            byte tmp;

            for (int i = off; i < length; i++)
            {
                x = (x + 1) & 0xff;
                y = (state[x] + y) & 0xff;
                tmp = state[x];
                state[x] = state[y];
                state[y] = tmp;
                // The output index is shifted so that dataIn[off] maps to dataOut[offOut]; the
                // in-place overloads pass the same array and offset.
                dataOut[i - off + offOut] = (byte)(dataIn[i] ^ state[(state[x] + state[y]) & 0xff]);
            }
            // These are saved so that the next call resumes the key stream where this one stopped.
            m_x = x;
            m_y = y;
        }

        public void EncryptARCFOUR(byte[] data, int off, int len)
        {
            this.EncryptARCFOUR(data, off, len, data, off);
        }

        public void EncryptARCFOUR(byte[] dataIn, byte[] dataOut)
        {
            this.EncryptARCFOUR(dataIn, 0, dataIn.Length, dataOut, 0);
        }

        public void EncryptARCFOUR(byte[] data)
        {
            this.EncryptARCFOUR(data, 0, data.Length, data, 0);
        }
        private byte[] m_state = new byte[256];
        private int m_x;
        private int m_y;
    }
}
