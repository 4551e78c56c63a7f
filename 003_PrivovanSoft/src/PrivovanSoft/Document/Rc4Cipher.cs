/*
 * Implements the RC4 stream cipher. ScheduleKey fills and permutes a 256-byte state from the key,
 * and ApplyKeystream XORs input bytes with bytes generated from that state. The state and both
 * indexes persist between calls, so the keystream carries on from one call to the next. A key must
 * be set before use, and reversing a transform needs the same key and the same call sequence.
 */
namespace PrivovanSoft.Document
{
    internal sealed class Rc4Cipher
    {
        private byte[] state = new byte[256];

        private int indexI;

        private int indexJ;

        public Rc4Cipher()
        {
        }

        public void SetKey(byte[] key)
        {
            // Uses the whole array as the key.
            ScheduleKey(key, 0, key.Length);
        }

        public void ScheduleKey(byte[] key, int offset, int length)
        {
            int keyIndex = 0;
            int swapIndex = 0;
            int j;
            for (j = 0; j < 256; j++)
            {
                this.state[j] = (byte)j;
            }
            // Resetting both indexes restarts the keystream, so rekeying with the same key
            // reproduces it from the beginning.
            this.indexI = 0;
            this.indexJ = 0;
            for (j = 0; j < 256; j++)
            {
                // keyIndex wraps modulo length, so key bytes repeat; e.g. a 5-byte key supplies
                // key[0] through key[4] and then key[0] again at j = 5.
                swapIndex = key[keyIndex + offset] + this.state[j] + (byte)swapIndex & byte.MaxValue;
                byte b = this.state[j];
                this.state[j] = this.state[swapIndex];
                this.state[swapIndex] = b;
                keyIndex = (keyIndex + 1) % length;
            }
        }

        public void ApplyKeystream(byte[] input, int offset, int length, byte[] output, int outputOffset)
        {
            // end is exclusive. Output byte i − offset + outputOffset is written only after input
            // byte i is read, so input and output can be the same array at the same offset.
            int end = length + offset;
            int i = offset;
            while (i < end)
            {
                this.indexI = (this.indexI + 1 & byte.MaxValue);
                this.indexJ = (this.state[this.indexI] + this.indexJ & byte.MaxValue);
                byte b = this.state[this.indexI];
                this.state[this.indexI] = this.state[this.indexJ];
                this.state[this.indexJ] = b;
                // XOR with the keystream byte means the same call both encrypts and decrypts.
                output[i - offset + outputOffset] = (byte)(input[i] ^ this.state[this.state[this.indexI] + this.state[this.indexJ] & byte.MaxValue]);
                i++;
            }
        }

        public void EncryptInPlace(byte[] data, int offset, int length)
        {
            this.ApplyKeystream(data, offset, length, data, offset);
        }

        public void TransformInto(byte[] input, byte[] output)
        {
            this.ApplyKeystream(input, 0, input.Length, output, 0);
        }

        public void TransformInPlace(byte[] data)
        {
            this.ApplyKeystream(data, 0, data.Length, data, 0);
        }
    }
}
