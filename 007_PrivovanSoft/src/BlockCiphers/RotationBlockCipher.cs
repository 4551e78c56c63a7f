namespace BlockCiphers {
    using System;
    using pt7xI4QrLDSNFx3Vgsa;
    using VeOVllD2VRVKB4KDROH;
    using dVLA2iDdyAOtawJKhaX;
    using cAOdNwIqGgS5dvhLAf9;

    internal class RotationBlockCipher
        : PNtVWYDw6cCCGUj5hwj
    {
        private static readonly int wordSize;       // number of bits in a word
        private static readonly int bytesPerWord;   // number of bytes in a word
        private int rounds;     // number of rounds for the cipher.
        private long[] roundKeys;  // the round keys
        private static readonly long magicP = -5196783011329398165L;
        private static readonly long magicQ = -7046029254386353131L;
        private bool forEncryption;

        /**
         * Create the cipher with a default of 12 rounds.
         */
        public RotationBlockCipher()
        {
            this.rounds = 12;
        }

        static RotationBlockCipher()
        {
            wordSize = 64;
            bytesPerWord = wordSize / 8;
        }

        public string AlgorithmName
        {
            get
            {
                return Strings.aga("UgBDADUALQA2ADQA");
            }
        }

        public bool IsPartialBlockOkay
        {
            get
            {
                return false;
            }
        }

        public int GetBlockSize()
        {
            return 2 * RotationBlockCipher.bytesPerWord;
        }

        public void Init(
            bool p0,
            QwifUfDHhjOgPysiXgO p1)
        {
            if (!(p1 is ohDl43Q6CGXi8UKdUif))
                throw new ArgumentException(Strings.aga("aQBuAHYAYQBsAGkAZAAgAHAAYQByAGEAbQBlAHQAZQByACAAcABhAHMAcwBlAGQAIAB0AG8AIABSAEMANQA2ADQAIABpAG4AaQB0ACAALQAgAA==")
                    + p1.GetType().ToString());

            ohDl43Q6CGXi8UKdUif a = (ohDl43Q6CGXi8UKdUif)p1;
            this.forEncryption = p0;
            this.rounds = a.l6yYhkUdO();
            this.SetKey(((S8xMUNIluOI7R4vgQR4)a).l6yYhkUdO());
        }

        public int ProcessBlock(
            byte[] inBuf,
            int inOff,
            byte[] outBuf,
            int outOff)
        {
            if (this.forEncryption)
            {
                return this.EncryptBlock(inBuf, inOff, outBuf, outOff);
            }

            return this.DecryptBlock(inBuf, inOff, outBuf, outOff);
        }

        public void Reset()
        {
        }


        /**
         * Re-key the cipher.
         * <p>
         * This method will set up the key dependent state of the algorithm. The
         * byte key array is converted into a word array, an initial key state is
         * setup and this is expanded as required.
         *
         * @param p0 the byte array of key data used for re-keying.
         */
        private void SetKey(
            byte[] p0)
        {
            long[] keyWords = new long[(p0.Length + (RotationBlockCipher.bytesPerWord - 1))
                / RotationBlockCipher.bytesPerWord];

            // load the key into the key words
            for (int i = 0; i != p0.Length; i++)
            {
                keyWords[i / RotationBlockCipher.bytesPerWord] += (long)(p0[i] & 0xff) << (8 * (i % RotationBlockCipher.bytesPerWord));
            }

            /*
             * Setup the initial array using the magic constants.
             */
            this.roundKeys = new long[2 * (this.rounds + 1)];
            this.roundKeys[0] = RotationBlockCipher.magicP;

            int k;
            for (k = 1; k < this.roundKeys.Length; k++)
            {
                this.roundKeys[k] = this.roundKeys[k - 1] + RotationBlockCipher.magicQ;
            }

            int n;

            if (keyWords.Length > this.roundKeys.Length)
            {
                n = 3 * keyWords.Length;
            }
            else
            {
                n = 3 * this.roundKeys.Length;
            }

            long A = 0;
            long B = 0;

            int i1 = 0;
            int j = 0;
            for (int k1 = 0; k1 < n; k1++)
            {
                A = this.roundKeys[i1] = RotateLeft(this.roundKeys[i1] + A + B, 3);
                B = keyWords[j] = this.RotateLeft(keyWords[j] + A + B,
                    A + B);

                i1 = (i1 + 1) % this.roundKeys.Length;
                j = (j + 1) % keyWords.Length;
            }
        }



        /**
         * Encrypt the given block starting at the given offset and place the result in the provided
         * buffer starting at the given offset.
         *
         * @param src    The plaintext.
         * @param srcOff An offset into src where the plaintext starts.
         * @param p2     The array where the ciphertext should be placed.
         * @param p3     An offset into p2 where the ciphertext should be placed.
         * @return The number of bytes processed.
         */
        private int EncryptBlock(
            byte[] src,
            int srcOff,
            byte[] p2,
            int p3)
        {
            long A = BytesToWord(src, srcOff) + this.roundKeys[0];
            long B = BytesToWord(src, srcOff + bytesPerWord) + this.roundKeys[1];

            for (int i1 = 1; i1 <= this.rounds; i1++)
            {
                A = this.RotateLeft(A ^ B, B) + this.roundKeys[2 * i1];
                B = this.RotateLeft(B ^ A, A) + this.roundKeys[2 * i1 + 1];
            }

            WordToBytes(A, p2, p3);
            WordToBytes(B, p2, p3 + bytesPerWord);

            return 2 * bytesPerWord;
        }

        /**
         * Decrypt the given block starting at the given offset and place the result in the provided
         * buffer starting at the given offset.
         *
         * @param p0 The ciphertext.
         * @param p1 An offset into p0 where the ciphertext starts.
         * @param p2 The array where the plaintext should be placed.
         * @param p3 An offset into p2 where the plaintext should be placed.
         * @return The number of bytes processed.
         */
        private int DecryptBlock(
            byte[] p0,
            int p1,
            byte[] p2,
            int p3)
        {
            long A = BytesToWord(p0, p1);
            long B = BytesToWord(p0, p1 + RotationBlockCipher.bytesPerWord);

            for (int i1 = this.rounds; i1 >= 1; i1--)
            {
                B = this.RotateRight(B - this.roundKeys[2 * i1 + 1], A) ^ A;
                A = this.RotateRight(A - this.roundKeys[2 * i1], B) ^ B;
            }

            WordToBytes(A - this.roundKeys[0], p2, p3);
            WordToBytes(B - this.roundKeys[1], p2, p3 + RotationBlockCipher.bytesPerWord);

            return 2 * RotationBlockCipher.bytesPerWord;
        }

        private long RotateLeft(long p0, long p1)
        {
            return p0 << (int)(p1 & RotationBlockCipher.wordSize - 1) | (long)((ulong)p0 >> (int)(RotationBlockCipher.wordSize - (p1 & RotationBlockCipher.wordSize - 1)));
        }

        private long RotateRight(long p0, long p1)
        {
            return (long)((ulong)p0 >> (int)(p1 & RotationBlockCipher.wordSize - 1)) | p0 << (int)(RotationBlockCipher.wordSize - (p1 & RotationBlockCipher.wordSize - 1));
        }

        /**
         * Decode the given byte array into a long in little-endian byte order.
         * <p>
         * This method will convert the 8 bytes, starting at the given offset, in the given byte array to a long.
         *
         * @param src     the array containing the bytes.
         * @param srcOff  index into the array the bytes start at.
         * @return the long thus generated.
         */
        private long BytesToWord(
            byte[] src,
            int srcOff)
        {
            long word = 0;

            for (int i = bytesPerWord - 1; i >= 0; i--)
            {
                word = (word << 8) + (src[i + srcOff] & 0xff);
            }

            return word;
        }

        /**
         * Encode the given long into a sequence of bytes using little-endian byte order.
         * <p>
         * This method will convert the given long into 8 bytes, starting at the given offset, in the given byte array.
         *
         * @param p0 the long to convert.
         * @param p1 the array to copy into.
         * @param p2 the index in the byte array the bytes will start at.
         */
        private void WordToBytes(
            long p0,
            byte[] p1,
            int p2)
        {
            for (int i = 0; i < bytesPerWord; i++)
            {
                p1[i + p2] = (byte)p0;
                p0 >>= 8;
            }
        }
    }
}
