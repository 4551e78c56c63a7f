/*
 * Handles a key exchange in which a key taken from the peer's certificate is used to send a random
 * 48-byte secret in encrypted form. ReadCertificate parses and checks the first certificate and
 * keeps its key. WriteEncryptedKey depends on that stored key, so it must come after
 * ReadCertificate, and TakeSessionKey then hands the secret over once. Messages this exchange does
 * not use either do nothing or throw PKFaHoAQL1fYeHDDPQ7 with a code from N9E7ZZQmXw6Al1kk5D8, and
 * the checks below report failures the same way.
 */
namespace KeyExchange {
    using lxDCSQAbdXxE2Bm8Zti;
    using SMh0s4ZkWN4vtJco5Jj;
    using Bs160vZrFpZQFRMoSC9;
    using fcRr40A0j1Tpe0ohvpX;
    using m4bxTAAfxpMO0yUvR1m;
    using System;
    using System.IO;
    using dv;
    using m4QsjOWW6C9m0kKM6hv;
    using dVLA2iDdyAOtawJKhaX;
    using cq;
    using Ye2hfCIyEFPuSQnJOOs;
    using bf;
    using EydwxoAZVsiuRTUglCZ;
    using GppJnfcc1MWVlN5da8j;
    using vXUajnQnRMCC50XGRFP;
    using liVp8wQ7CUicRirjrNE;
    using WArcoOpxlMsxBPWRG91;
    using cByYKhSfIW5rWK5TKHL;
    using Stf6D5XISBQl8JpJm1C;
    using ekcbrnA1cWtcE1ctKi2;
    using ixWOFRZ0Yq47QUd7lQ5;

    internal class RsaKeyExchange
        : k0w4XaAAXjMpj5P2YmH
    {
        /// <summary>
        /// The context supplies the SecureRandom used both to fill the secret and in the encryption
        /// parameters.
        /// </summary>
        protected ZgDN4hAMQ4bFUsOXteN context;
        protected my peerCertificate;
        protected X5sKX9QF6AuwZr4mE0t peerPublicKey;
        /// <summary>
        /// Holds the 48-byte secret from WriteEncryptedKey until TakeSessionKey clears it.
        /// </summary>
        protected byte[] sessionKey;

        internal RsaKeyExchange(
            ZgDN4hAMQ4bFUsOXteN context)
        {
            this.context = context;
        }

        public virtual void ThrowUnsupported()
        {
            throw new PKFaHoAQL1fYeHDDPQ7(N9E7ZZQmXw6Al1kk5D8.xD6MKGN5W);
        }

        public virtual void ReadCertificate(
            qo a)
        {
            // Only the first entry of the list is parsed; any further entries are not examined
            // here.
            skSLZdpsFoHKRKhhMTi b = a.Af22VCbDI[0];
            lsPwyASaTbLMV28CHxq c = b.vsp6oew8B();

            // Any exception from parsing is replaced by one exception with a fixed code, so the
            // original cause is not passed on.
            try
            {
                // Parse the certificate message
                this.peerCertificate = HIo23sXPr79ExmmcYtP.KidkXfUQm(c);
            }
            catch (Exception)
            {
                throw new PKFaHoAQL1fYeHDDPQ7(N9E7ZZQmXw6Al1kk5D8.qCH7syIMD);
            }

            // A certificate for which cVPMXoXpt returns true is rejected with a different code
            // than a parse failure.
            if (this.peerCertificate.cVPMXoXpt())
            {
                throw new PKFaHoAQL1fYeHDDPQ7(N9E7ZZQmXw6Al1kk5D8.v5KKVuh5u);
            }

            // The certificate object itself is cast to the key type and passed through
            // ValidateKeyUsage, which returns it unchanged or throws.
            this.peerPublicKey = ValidateKeyUsage((X5sKX9QF6AuwZr4mE0t)
                        this.peerCertificate);

            DTOlJ8AB0DXMJM3NX0Z.DAdU2dSoH(b, 32);
        }

        public virtual void SkipMessage()
        {
        }

        public virtual void ReadKeyMessage(
            Stream a)
        {
            // This exchange accepts no message of this kind, so receiving one always fails.
            throw new PKFaHoAQL1fYeHDDPQ7(N9E7ZZQmXw6Al1kk5D8.xD6MKGN5W);
        }

        public virtual void ValidateExtensions(
            QOWXmBZ6tkCHLwe1MXC a)
        {
            // Each listed value must be one of three accepted members. The first other value
            // throws, and an empty list passes.
            qcBVKyZtuPEFZQSlfpi[] b = a.l6yYhkUdO();
            foreach (qcBVKyZtuPEFZQSlfpi c in b)
            {
                switch (c)
                {
                    case qcBVKyZtuPEFZQSlfpi.l6yYhkUdO:
                    case qcBVKyZtuPEFZQSlfpi.xD6MKGN5W:
                    case qcBVKyZtuPEFZQSlfpi.eOaroaxZI:
                        continue;
                    default:
                        throw new PKFaHoAQL1fYeHDDPQ7(N9E7ZZQmXw6Al1kk5D8.SEHeuOBL6);
                }
            }
        }

        public virtual void ResetState()
        {
        }

        public virtual void ValidateParameters(
            ysEqtOAtKGyZdJwfq9x a)
        {
            // Only parameters of type yHirNJAa0mPe17rXswR are accepted; anything else throws, and
            // so does null, because the is test is false for it.
            if (!(a is yHirNJAa0mPe17rXswR))
            {
                throw new PKFaHoAQL1fYeHDDPQ7(N9E7ZZQmXw6Al1kk5D8.v5KKVuh5u);
            }
        }

        public virtual void WriteEncryptedKey(
            Stream a)
        {
            /*
             * Choose a random secret and write it encrypted with the peer's public key
             */
            this.sessionKey = new byte[48];
            // The order matters: the random fill comes first, and VUebXckXf is applied to the
            // buffer afterwards at offset 0.
            this.context.SecureRandom.NextBytes(sessionKey);
            DTOlJ8AB0DXMJM3NX0Z.VUebXckXf(this.sessionKey, 0);

            bdRwy9j8OrLISrY1gbm b = new bdRwy9j8OrLISrY1gbm(new nnhjtGWjQVUIfjnyVUu());

            // The encryptor is set up for encryption with the stored peer key and the context's
            // random source, so peerPublicKey must already be set by ReadCertificate.
            b.iJecrSZpcq(true, new C67Ch2IEexVCs1dWH7C((dVLA2iDdyAOtawJKhaX.QwifUfDHhjOgPysiXgO)peerPublicKey, context.SecureRandom));

            try
            {
                byte[] c = b.VkZcO2qEMU(sessionKey, 0, sessionKey.Length);

                // Writes c.Length + 2 before the encrypted bytes; for 128 encrypted bytes the
                // value written is 130.
                DTOlJ8AB0DXMJM3NX0Z.eOaroaxZI(c.Length + 2, a);
                DTOlJ8AB0DXMJM3NX0Z.V06p80KnS(c, a);
            }
            catch (Lvo1HsR3nP3MDo2bIpC)
            {
                // Only Lvo1HsR3nP3MDo2bIpC failures are rethrown as the shared exception type;
                // other exception types pass through unchanged.
                throw new PKFaHoAQL1fYeHDDPQ7(N9E7ZZQmXw6Al1kk5D8.v5KKVuh5u);
            }
        }

        public virtual byte[] TakeSessionKey()
        {
            // Returns the secret and clears the field, so the caller owns the array and a second
            // call returns null.
            byte[] a = this.sessionKey;
            this.sessionKey = null;
            return a;
        }

        protected virtual X5sKX9QF6AuwZr4mE0t ValidateKeyUsage(
            X5sKX9QF6AuwZr4mE0t a)
        {
            // Rejects the key unless lmPkqLgxv().v5KKVuh5u(2) returns true.
            if (!a.lmPkqLgxv().v5KKVuh5u(2))
            {
                throw new PKFaHoAQL1fYeHDDPQ7(N9E7ZZQmXw6Al1kk5D8.SEHeuOBL6);
            }

            return a;
        }

    }
}
