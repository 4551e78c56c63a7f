/*
 * Reads and writes the Standard security handler entries of a PDF encryption dictionary and
 * encrypts or decrypts each object's strings and streams. Create parses an existing dictionary,
 * picks a revision-specific CryptHandler and records the document ID and a password source. A
 * password must then be accepted through TryPassword, either directly or from OnAttached, before
 * any key exists. For a new document, callers set passwords, method, permissions and flags while
 * the settings are still writable, and InitializeHandler then builds a handler that fills the
 * dictionary and derives the key. Visit must run before Encrypt or Decrypt for each object,
 * because the RC4 and AES-128 handlers derive the object key there and keep it in a field that
 * both calls read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

/// <summary>
/// Holds the security settings on top of the dictionary passed to the base class; handlers write
/// their entries through ElementExtensions2.AsYhElement on this object.
/// </summary>
internal sealed class PdfSecurity : OwnedNodeBase
{
    /// <summary>
    /// All three parts are encrypted; Rc4ExtendedHandler.WriteDictionary compares the flags to this
    /// exact value to choose between revision 3 and revision 4 output.
    /// </summary>
    private const PdfImageFormat DefaultFlags =
        PdfImageFormat.Content | PdfImageFormat.EmbeddedFiles | PdfImageFormat.Metadata;

    /// <summary>
    /// Revision-specific key logic, set by Create or InitializeHandler; every crypto call goes
    /// through it, so one of those two must have run first.
    /// </summary>
    private CryptHandler handler;
    /// <summary>
    /// Document ID bytes, mixed into the RC4 and AES-128 key derivations.
    /// </summary>
    private byte[] documentId;
    /// <summary>
    /// True once a password matched or InitializeHandler finished; OnAttached and Visit skip the
    /// password step when it is set.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Only Create sets this; OnAttached asks it for a password.
    /// </summary>
    private ChangeNotifier passwordSource;
    private string userPassword;
    private CipherSpec encryptionMethod;
    private SignatureFlags permissions;
    private PdfImageFormat flags;
    private string ownerPassword;

    private PdfSecurity(HashDictionary dictionary) : base(dictionary)
    {
        // Defaults for a new document: AES-128, all three encryption flags and the seven
        // permission flags listed below.
        encryptionMethod = CipherSpec.Aes128;
        flags = DefaultFlags;
        permissions = SignatureFlags.Print | SignatureFlags.Modify | SignatureFlags.Copy | SignatureFlags.Annotate
                      | SignatureFlags.FillForms | SignatureFlags.ExtractForAccessibility
                      | SignatureFlags.PrintHighQuality;
    }

    public string GetUserPassword()
    {
        // Null reads as empty, so PadPassword then returns the bare padding table.
        return userPassword ?? string.Empty;
    }

    public void SetUserPassword(string value)
    {
        // GetOrCreateResult reports whether the settings may still change; each setter throws once
        // they are read-only.
        if (GetOrCreateResult().IsReadOnly) throw ExceptionFactory.InvalidOperationReset();

        userPassword = value;
    }

    public CipherSpec GetEncryptionMethod()
    {
        return encryptionMethod;
    }

    public void SetEncryptionMethod(CipherSpec value)
    {
        if (GetOrCreateResult().IsReadOnly) throw ExceptionFactory.InvalidOperationReset();

        // Only values equal to one of the four predefined methods pass; anything else throws with
        // the joined message parts.
        if (!value.Equals(CipherSpec.Rc4With40) && !value.Equals(CipherSpec.Rc4With128)
            && !value.Equals(CipherSpec.Aes128) && !value.Equals(CipherSpec.Aes256))
            throw ExceptionFactory.InvalidOperationJoined(new object[]
            {
                EmbeddedStrings.GetString(-1352025634),
                EmbeddedStrings.GetString(-1351781514),
                EmbeddedStrings.GetString(-1351781525),
                EmbeddedStrings.GetString(-1351781475),
                EmbeddedStrings.GetString(-1351781489)
            });

        encryptionMethod = value;
    }

    public SignatureFlags GetPermissions()
    {
        return permissions;
    }

    public void SetPermissions(SignatureFlags value)
    {
        if (GetOrCreateResult().IsReadOnly) throw ExceptionFactory.InvalidOperationReset();

        permissions = value;
    }

    public PdfImageFormat GetFlags()
    {
        return flags;
    }

    public void SetFlags(PdfImageFormat value)
    {
        if (GetOrCreateResult().IsReadOnly) throw ExceptionFactory.InvalidOperationReset();

        flags = value;
    }

    public string GetOwnerPassword()
    {
        // With no owner password set, the user password is used, so both padded inputs to the
        // owner entry computation are then equal.
        return ownerPassword ?? GetUserPassword();
    }

    public void SetOwnerPassword(string value)
    {
        if (GetOrCreateResult().IsReadOnly) throw ExceptionFactory.InvalidOperationReset();

        ownerPassword = value;
    }

    internal bool TryPassword(string password)
    {
        // On a match the handler also keeps the derived key, so later Visit, Encrypt and Decrypt
        // calls need no further password; on no match it clears that key.
        var result = handler.CheckPassword(password);

        // Every handler here returns 0, 1 or 2, so at most one of the two passwords is stored per
        // call.
        if ((result & 1) != 0) ownerPassword = password;
        if ((result & 2) != 0) userPassword = password;

        // A handler result of 0 means no match. Bit 1 marks an owner password match and bit 2 a
        // user password match.
        initialized = result != 0;
        return initialized;
    }

    internal override void OnAttached()
    {
        // Already unlocked, either by an earlier password or by InitializeHandler.
        if (initialized) return;

        // Listeners get this object and may call TryPassword; the second check returns early if
        // such a call succeeded.
        passwordSource.OnChanged(new RefEventArgs(this));

        if (initialized) return;

        // Last attempt uses the source's current text; a mismatch throws PasswordException.
        if (!TryPassword(passwordSource.GetText()))
            throw new PasswordException();
    }

    internal override void Visit(Size2 reference)
    {
        // Runs the password step on first use if nothing unlocked the document yet.
        if (!initialized) OnAttached();
        // For RC4 and AES-128 this replaces the shared object key, which Encrypt and Decrypt use
        // until the next Visit; the 256-bit handler ignores the reference.
        handler.ComputeObjectKey(reference);
    }

    internal override byte[] Encrypt(byte[] data)
    {
        // The AES handlers prepend a new 16-byte IV from EntropySource.NextRandomBytes, so their
        // output is 16 bytes plus the padded ciphertext.
        return handler.Encrypt(data);
    }

    internal override byte[] Decrypt(byte[] data)
    {
        return handler.Decrypt(data);
    }

    /// <summary>
    /// Builds a handler for the chosen method and writes its entries, unlocking the dictionary only
    /// while doing so.
    /// </summary>
    internal void InitializeHandler(byte[] id)
    {
        try
        {
            ElementExtensions2.AsYhElement(this).SetLocked(false);

            documentId = id;
            // Rc4With128 and every other method not named here fall through to Rc4ExtendedHandler.
            if (GetEncryptionMethod().Equals(CipherSpec.Rc4With40))
                handler = new Rc4Handler(this);
            else if (GetEncryptionMethod().Equals(CipherSpec.Aes128))
                handler = new AesHandler(this);
            else if (GetEncryptionMethod().Equals(CipherSpec.Aes256))
                handler = new Aes256Handler(this, false);
            else
                handler = new Rc4ExtendedHandler(this);

            // Writes O, U and the other entries and sets the handler's key, so no password check
            // is needed before encrypting.
            handler.WriteDictionary();
            initialized = true;
        }
        finally
        {
            // Relocks even when WriteDictionary throws; initialized then stays false.
            ElementExtensions2.AsYhElement(this).SetLocked(true);
        }
    }

    /// <summary>
    /// Makes a default dictionary with the given method but no document ID or password source;
    /// InitializeHandler must run before it can encrypt.
    /// </summary>
    internal static PdfSecurity CreateForMethod(CipherSpec method)
    {
        var dictionary = HashDictionary.CreateDefault();
        dictionary.GetFrameOrDefault();

        return new PdfSecurity(dictionary) { encryptionMethod = method };
    }

    /// <summary>
    /// Returns null for a revision outside 2 to 6 or a missing or unknown crypt filter, and throws
    /// IOException for a bad revision 3 Length.
    /// </summary>
    internal static PdfSecurity Create(
        HashDictionary dictionary,
        ChangeNotifier passwordSource,
        byte[] id)
    {
        PdfSecurity security;
        PdfImageFormat securityFlags;
        // A missing R reads as zero and fails the range check below.
        var revision = DictionaryChain.GetValueOrDefault<IntegerValue>(dictionary, Symbol.R, IntegerValue.Zero2).GetEmpty();
        if (revision < 2 || revision > 6) return null;

        int keyLengthBits;
        var encryptContent = true;
        var encryptMetadata = true;
        var encryptEmbeddedFiles = true;
        // Revisions 4 to 6 use named crypt filters: CF must hold a StdCF dictionary whose CFM is
        // not None.
        if (revision >= 4)
        {
            var cf = DictionaryChain.GetResolvedValue(dictionary, Symbol.CF, true, new[] { ValueKind.Dictionary }) as HashDictionary;
            var defaultCryptFilter = cf != null
                ? DictionaryChain.GetResolvedValue(cf, Symbol.StdCF, true, new[] { ValueKind.Dictionary }) as HashDictionary
                : null;
            if (defaultCryptFilter == null) return null;

            var cfm = DictionaryChain.GetValueOrDefault<Symbol>(defaultCryptFilter, Symbol.CFM, Symbol.None);
            if (Symbol.None.Equals(cfm))
                return null;

            // Content counts as encrypted unless both StmF and StrF are Identity, a missing entry
            // counting as Identity. Example: StmF set to StdCF with no StrF gives true.
            encryptContent = !Symbol.Identity.Equals(DictionaryChain.GetValueOrDefault<Symbol>(dictionary, Symbol.StmF, Symbol.Identity)) ||
                             !Symbol.Identity.Equals(DictionaryChain.GetValueOrDefault<Symbol>(dictionary, Symbol.StrF, Symbol.Identity));

            // Metadata is encrypted only together with content, and only when EncryptMetadata is
            // true or absent.
            encryptMetadata = encryptContent &&
                              DictionaryChain.GetValueOrDefault<BooleanValue>(dictionary, Symbol.EncryptMetadata, BooleanValue.GetTrue()).GetValue();

            encryptEmbeddedFiles = encryptContent;

            // A present EFF overrides the content setting: it must not be Identity and must name a
            // dictionary inside CF. Example: flags of embedded files alone are written as EFF
            // StdCF with no StmF or StrF, and read back here as embedded files only.
            var embeddedFilter = DictionaryChain.GetValueOrDefault<Symbol>(dictionary, Symbol.EFF, Symbol.Empty);
            if (!ReferenceEquals(embeddedFilter, Symbol.Empty))
                encryptEmbeddedFiles = !Symbol.Identity.Equals(embeddedFilter) &&
                                       DictionaryChain.GetResolvedValue(cf, embeddedFilter, true, new[] { ValueKind.Dictionary }) != null;
        }

        // Revisions 2 and 3 skip the block above, so they always get all three flags.
        securityFlags = PdfImageFormat.None;
        if (encryptContent) securityFlags |= PdfImageFormat.Content;
        if (encryptEmbeddedFiles) securityFlags |= PdfImageFormat.EmbeddedFiles;
        if (encryptMetadata) securityFlags |= PdfImageFormat.Metadata;

        switch (revision)
        {
            case 2:
                // Revision 2 always means 40-bit RC4 and the base handler.
                security = new PdfSecurity(dictionary) { encryptionMethod = CipherSpec.Rc4With40 };
                security.handler = new Rc4Handler(security);
                break;
            case 3:
                // A missing Length defaults to 40 bits; 128 passes the check below, 44 fails it.
                keyLengthBits = DictionaryChain.GetValueOrDefault<IntegerValue>(dictionary, Symbol.Length, IntegerValue.Create(40)).GetEmpty();
                // Revision 3 key lengths must be a whole number of bytes from 40 to 128 bits; every
                // length uses the revision 3 key handling.
                if (keyLengthBits > 128 || keyLengthBits < 40 || keyLengthBits % 8 != 0)
                    throw new IOException(EmbeddedStrings.GetString(-1351781503));

                security = new PdfSecurity(dictionary)
                           { encryptionMethod = new CipherSpec(CipherMode.RC4, keyLengthBits) };
                security.handler = new Rc4ExtendedHandler(security);
                break;
            case 4:
            case 5:
            case 6:
                // The filter lookup is repeated because the earlier variables belong to the if
                // block above.
                var cf = DictionaryChain.GetResolvedValue(dictionary, Symbol.CF, true, new[] { ValueKind.Dictionary }) as HashDictionary;
                VisitableNode filterNode;
                if (cf == null)
                    filterNode = null;
                else
                    filterNode = DictionaryChain.GetResolvedValue(cf, Symbol.StdCF, true, new[] { ValueKind.Dictionary });
                var defaultCryptFilter = filterNode as HashDictionary;
                if (defaultCryptFilter == null) return null;
                var type = DictionaryChain.GetValueOrDefault<Symbol>(defaultCryptFilter, Symbol.CFM, Symbol.None);
                // CFM picks the handler: V2 gives 128-bit RC4 with the extended derivation, AESV2
                // gives AES-128, and AESV3 gives 256-bit AES, whose hash runs the extra rounds
                // only for revision 6.
                if (Symbol.V2.Equals(type))
                {
                    security = new PdfSecurity(dictionary) { encryptionMethod = CipherSpec.Rc4With128 };
                    security.handler = new Rc4ExtendedHandler(security);
                }
                else if (Symbol.AESV2.Equals(type))
                {
                    security = new PdfSecurity(dictionary) { encryptionMethod = CipherSpec.Aes128 };
                    security.handler = new AesHandler(security);
                }
                else if (Symbol.AESV3.Equals(type))
                {
                    security = new PdfSecurity(dictionary) { encryptionMethod = CipherSpec.Aes256 };
                    security.handler = new Aes256Handler(security, revision == 6);
                }
                else
                {
                    return null;
                }

                break;
            default:
                return null;
        }

        security.documentId = id;
        security.passwordSource = passwordSource;
        security.flags = securityFlags;
        // A missing P defaults by revision, and & -4 clears the two lowest bits. Example: 7
        // becomes 4, while -3904 (0xFFFFF0C0) is unchanged.
        security.permissions = (SignatureFlags)(DictionaryChain
            .GetValueOrDefault<IntegerValue>(dictionary, Symbol.P, IntegerValue.Create(revision == 2 ? -64 : -3904))
            .GetEmpty() & -4);

        // Only InitializeHandler unlocks the dictionary again, and it relocks when done.
        dictionary.SetLocked(true);
        return security;
    }

    /// <summary>
    /// CheckPassword returns 0 for no match, 1 for the owner password and 2 for the user password
    /// and keeps the derived key on success; ComputeObjectKey, Encrypt and Decrypt rely on that
    /// key, and WriteDictionary creates one for a new document.
    /// </summary>
    private abstract class CryptHandler
    {
        protected PdfSecurity Owner;

        protected CryptHandler(PdfSecurity owner)
        {
            Owner = owner;
        }

        public abstract void ComputeObjectKey(Size2 reference);

        public abstract int CheckPassword(string password);

        public abstract byte[] Encrypt(byte[] data);

        public abstract byte[] Decrypt(byte[] data);

        public abstract void WriteDictionary();
    }

    /// <summary>
    /// One 32-byte file key serves every object; CheckPassword unwraps it from OE or UE, and
    /// WriteDictionary draws it at random.
    /// </summary>
    private sealed class Aes256Handler : CryptHandler
    {
        private bool isRevision6;
        private byte[] fileKey;

        public Aes256Handler(PdfSecurity owner, bool isRevision6) : base(owner)
        {
            this.isRevision6 = isRevision6;
        }

        private byte[] ComputeHash(byte[] password, byte[] salt, int offset, int length)
        {
            return ComputeHash(password, salt, offset, length, null);
        }

        /// <summary>
        /// Hashes the password, length salt bytes from offset and, for owner checks, the whole user
        /// entry. Revision 5 returns this single digest; revision 6 refines it in the loop below.
        /// </summary>
        private byte[] ComputeHash(byte[] password, byte[] salt, int offset, int length, byte[] userEntry)
        {
            IDigest digest;
            byte[] block;
            var firstDigest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351782035));
            firstDigest.BlockUpdate(password, 0, password.Length);
            firstDigest.BlockUpdate(salt, offset, length);
            if (userEntry != null) firstDigest.BlockUpdate(userEntry, 0, userEntry.Length);

            var hash = new byte[firstDigest.GetDigestSize()];
            firstDigest.DoFinal(hash, 0);

            // Each round encrypts a block of password, current hash and user entry repeated 64
            // times, with the first 16 hash bytes as key and the next 16 as IV.
            if (isRevision6)
            {
                byte[] encrypted;
                var secondDigest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351781985));
                var thirdDigest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351781999));
                var userLength = userEntry != null ? userEntry.Length : 0;
                var inputLength = password.Length + userLength;
                var round = 0;
                do
                {
                    // The three digests may differ in size, so the block length is recomputed each
                    // round. Example: a 5-byte password, no user entry and a 32-byte hash give 37
                    // bytes, 2368 for the whole block.
                    var blockLength = inputLength + hash.Length;
                    block = new byte[blockLength * 64];
                    Array.Copy(password, 0, block, 0, password.Length);
                    Array.Copy(hash, 0, block, password.Length, hash.Length);
                    if (userEntry != null)
                        Array.Copy(userEntry, 0, block, password.Length + hash.Length, userLength);

                    for (var k = 1; k < 64; k++) Array.Copy(block, 0, block, blockLength * k, blockLength);

                    var cipher = new AesCipher(true, Enumerable.ToArray(Enumerable.Take(hash, 16)),
                        Enumerable.ToArray(Enumerable.Take(Enumerable.Skip(hash, 16), 16)));
                    encrypted = cipher.Process(block, 0, block.Length);
                    digest = null;
                    // The first 16 encrypted bytes, read as an unsigned big-endian number modulo
                    // 3, choose the next digest; case 0 reuses the first digest after Reset.
                    switch (new BigInteger(1, Enumerable.ToArray(Enumerable.Take(encrypted, 16))).Remainder(BigInteger.ValueOf(3))
                                .IntValue)
                    {
                        case 0:
                            digest = firstDigest;
                            break;
                        case 1:
                            digest = secondDigest;
                            break;
                        case 2:
                            digest = thirdDigest;
                            break;
                    }

                    digest.Reset();
                    digest.BlockUpdate(encrypted, 0, encrypted.Length);
                    hash = new byte[digest.GetDigestSize()];
                    digest.DoFinal(hash, 0);
                    round++;
                } while (round <= 63 || (encrypted[encrypted.Length - 1] & 255) > round - 32);

                // Only the first 32 bytes are kept when the final digest is longer.
                hash = hash.Length == 32 ? hash : Enumerable.ToArray(Enumerable.Take(hash, 32));
            }

            return hash;
        }

        /// <summary>
        /// Nothing to derive: all objects share fileKey.
        /// </summary>
        public override void ComputeObjectKey(Size2 reference)
        {
        }

        public override byte[] Encrypt(byte[] data)
        {
            // Output is the 16-byte IV followed by the padded CBC ciphertext.
            using var encrypted = new MemoryStream();
            var cbc = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesFastEngine()));
            var key = new KeyParameter(fileKey);
            var vector = EntropySource.NextRandomBytes(16);
            encrypted.Write(vector, 0, vector.Length);

            int returnLength;
            var parameters = new ParametersWithIV(key, vector);
            cbc.Init(true, parameters);
            // ProcessBytes writes only whole blocks and keeps the rest for DoFinal, which pads it.
            // Example: 20 input bytes give 16 bytes here and 16 from DoFinal, plus the IV, 48 in
            // all.
            var bytes = new byte[Math.Max(0, cbc.GetUpdateOutputSize(data.Length))];
            encrypted.Write(bytes, 0, cbc.ProcessBytes(data, 0, data.Length, bytes, 0));
            bytes = new byte[Math.Max(0, cbc.GetOutputSize(0))];
            returnLength = 0;
            try
            {
                // If DoFinal throws, returnLength stays 0 and only the bytes already produced are
                // written.
                returnLength = cbc.DoFinal(bytes, 0);
            }
            catch
            {
            }

            encrypted.Write(bytes, 0, returnLength);
            return encrypted.ToArray();
        }

        public override byte[] Decrypt(byte[] bytes)
        {
            // Sixteen bytes or fewer hold at most the IV, so the result is empty.
            if (bytes.Length <= 16) return new byte[0];

            var cbc = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesFastEngine()));
            var key = new KeyParameter(fileKey);
            byte[] resArray;
            var vector = new byte[16];
            Array.Copy(bytes, vector, 16);

            int returnLength;
            var parameters = new ParametersWithIV(key, vector);
            cbc.Init(false, parameters);
            var decrypted = new MemoryStream();
            resArray = new byte[Math.Max(0, cbc.GetUpdateOutputSize(bytes.Length - 16))];
            // Decryption holds the last block back for DoFinal, which strips the padding; if
            // DoFinal throws, that block is left out of the result.
            decrypted.Write(resArray, 0, cbc.ProcessBytes(bytes, 16, bytes.Length - 16, resArray, 0));
            resArray = new byte[Math.Max(0, cbc.GetOutputSize(0))];
            returnLength = 0;
            try
            {
                returnLength = cbc.DoFinal(resArray, 0);
            }
            catch
            {
            }

            decrypted.Write(resArray, 0, returnLength);
            return decrypted.ToArray();
        }

        public override int CheckPassword(string password)
        {
            // The password is UTF-8 encoded and cut to 127 bytes; null becomes an empty password.
            var userKey = password == null ? new byte[0] : Enumerable.ToArray(Enumerable.Take(Encoding.UTF8.GetBytes(password), 127));
            var ownerEntry = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.O]);
            var userEntry = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.U]);
            byte[] raw;
            var oeKey = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.OE]);
            var ueKey = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.UE]);
            var sKey = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.Perms]);

            // Entries too short to check mean no match, and the file key is cleared.
            if (ownerEntry.Length < 48 || userEntry.Length < 48 || oeKey.Length < 32 || ueKey.Length < 32
                || sKey.Length < 16)
            {
                fileKey = null;
                return 0;
            }

            // Owner check first: the validation salt is O bytes 32 to 39, and the full U entry is
            // hashed in as well.
            var hashKey = ComputeHash(userKey, ownerEntry, 32, 8, userEntry);
            int result;
            if (Enumerable.SequenceEqual(Enumerable.Take(hashKey, 32), Enumerable.Take(ownerEntry, 32)))
            {
                // Here 1 means the owner password matched, as in the RC4 handlers, and
                // TryPassword stores it in ownerPassword.
                result = 1;
                // The key salt, O bytes 40 to 47, gives the key that decrypts OE into the file
                // key.
                hashKey = ComputeHash(userKey, ownerEntry, 40, 8, userEntry);
                var option1 = new AesCipher(false, hashKey);
                fileKey = option1.Process(oeKey, 0, oeKey.Length);
            }
            else
            {
                result = 2;
                // User check, without the U entry in the hash: validation salt U bytes 32 to 39,
                // key salt U bytes 40 to 47.
                hashKey = ComputeHash(userKey, userEntry, 32, 8);
                if (!Enumerable.SequenceEqual(Enumerable.Take(hashKey, 32), Enumerable.Take(userEntry, 32)))
                {
                    fileKey = null;
                    return 0;
                }

                hashKey = ComputeHash(userKey, userEntry, 40, 8);
                var option2 = new AesCipher(false, hashKey);
                fileKey = option2.Process(ueKey, 0, ueKey.Length);
            }

            // Decrypts Perms with the recovered key; bytes 9 to 11 must match what WriteDictionary
            // wrote there, or the key is rejected.
            var aesEcb = new AesCipher(false, fileKey);
            raw = aesEcb.Process(sKey, 0, sKey.Length);

            if (raw[9] != 'a' || raw[10] != 'd' || raw[11] != 'b')
            {
                fileKey = null;
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Draws a random file key and two salts, builds U and O from a 32-byte hash plus 16 salt
        /// bytes, wraps the file key into UE and OE, and writes Perms and the AESV3 crypt filter.
        /// </summary>
        public override void WriteDictionary()
        {
            var userKey = string.IsNullOrEmpty(Owner.GetUserPassword())
                ? Array.Empty<byte>()
                : Enumerable.ToArray(Enumerable.Take(EncodingExtensions.GetBytes(CMapType.GetCodec(), Owner.GetUserPassword()), 127));
            var ownerKey = string.IsNullOrEmpty(Owner.GetOwnerPassword())
                ? Array.Empty<byte>()
                : Enumerable.ToArray(Enumerable.Take(EncodingExtensions.GetBytes(CMapType.GetCodec(), Owner.GetOwnerPassword()), 127));
            var userSalt = EntropySource.NextRandomBytes(16);
            var ownerSalt = EntropySource.NextRandomBytes(16);
            fileKey = EntropySource.NextRandomBytes(32);
            byte[] hashKey;
            // Salt bytes 0 to 7 validate and 8 to 15 derive the key, matching the offsets 32 and
            // 40 that CheckPassword reads from the stored U.
            hashKey = ComputeHash(userKey, userSalt, 0, 8);
            var hashU = new byte[48];
            Array.Copy(hashKey, 0, hashU, 0, Math.Min(hashKey.Length, 48));
            Array.Copy(userSalt, 0, hashU, 32, 16);
            hashKey = ComputeHash(userKey, userSalt, 8, 8);
            var enc1 = new AesCipher(true, hashKey);
            var ueKey = enc1.Process(fileKey, 0, fileKey.Length);
            // The owner hashes include the finished U, just as CheckPassword passes U for the
            // owner check.
            hashKey = ComputeHash(ownerKey, ownerSalt, 0, 8, hashU);
            var hashO = new byte[48];
            Array.Copy(hashKey, 0, hashO, 0, Math.Min(hashKey.Length, 48));
            Array.Copy(ownerSalt, 0, hashO, 32, 16);
            hashKey = ComputeHash(ownerKey, ownerSalt, 8, 8, hashU);
            var enc2 = new AesCipher(true, hashKey);
            var oeKey = enc2.Process(fileKey, 0, fileKey.Length);

            // -3904 is 0xFFFFF0C0, so the OR sets bits 6, 7 and 12 upward and & -4 clears bits 0
            // and 1. Example: permissions 4 become 0xFFFFF0C4.
            var perms = ((int)Owner.GetPermissions() | -3904) & -4;
            // Bytes 12 to 15 keep their random values.
            var raw = EntropySource.NextRandomBytes(16);
            raw[0] = (byte)perms;
            raw[1] = (byte)(perms >> 8);
            raw[2] = (byte)(perms >> 16);
            raw[3] = (byte)(perms >> 24);
            raw[4] = byte.MaxValue;
            raw[5] = byte.MaxValue;
            raw[6] = byte.MaxValue;
            raw[7] = byte.MaxValue;
            // Byte 8 records whether metadata is encrypted.
            raw[8] = (Owner.GetFlags() & PdfImageFormat.Metadata) == PdfImageFormat.Metadata ? (byte)'T' : (byte)'F';
            raw[9] = (byte)'a';
            raw[10] = (byte)'d';
            raw[11] = (byte)'b';
            var aesEcb = new AesCipher(true, fileKey);
            var stream = aesEcb.Process(raw, 0, raw.Length);
            ElementExtensions2.AsYhElement(Owner)[Symbol.Filter] = Symbol.Standard;
            ElementExtensions2.AsYhElement(Owner)[Symbol.P] = IntegerValue.Create(((int)Owner.GetPermissions() | -3904) & -4);
            ElementExtensions2.AsYhElement(Owner)[Symbol.O] = StringValue.Create(hashO, StringFormat.Hexadecimal);
            ElementExtensions2.AsYhElement(Owner)[Symbol.U] = StringValue.Create(hashU, StringFormat.Hexadecimal);
            ElementExtensions2.AsYhElement(Owner)[Symbol.Perms] = StringValue.Create(stream, StringFormat.Hexadecimal);
            ElementExtensions2.AsYhElement(Owner)[Symbol.OE] = StringValue.Create(oeKey, StringFormat.Hexadecimal);
            ElementExtensions2.AsYhElement(Owner)[Symbol.UE] = StringValue.Create(ueKey, StringFormat.Hexadecimal);
            // R follows the handler's revision 6 setting; V is always 5.
            ElementExtensions2.AsYhElement(Owner)[Symbol.R] = IntegerValue.Create(isRevision6 ? 6 : 5);
            ElementExtensions2.AsYhElement(Owner)[Symbol.V] = IntegerValue.Create(5);
            // Content sets StmF and StrF to StdCF, and without embedded files EFF to Identity;
            // embedded files alone set EFF to StdCF; with neither, none of the three is written,
            // and Create reads them as Identity.
            if ((Owner.GetFlags() & PdfImageFormat.Content) == PdfImageFormat.Content)
            {
                ElementExtensions2.AsYhElement(Owner)[Symbol.StmF] = Symbol.StdCF;
                ElementExtensions2.AsYhElement(Owner)[Symbol.StrF] = Symbol.StdCF;
                if ((Owner.GetFlags() & PdfImageFormat.EmbeddedFiles) != PdfImageFormat.EmbeddedFiles)
                    ElementExtensions2.AsYhElement(Owner)[Symbol.EFF] = Symbol.Identity;
            }
            else if ((Owner.GetFlags() & PdfImageFormat.EmbeddedFiles) == PdfImageFormat.EmbeddedFiles)
            {
                ElementExtensions2.AsYhElement(Owner)[Symbol.EFF] = Symbol.StdCF;
            }

            if ((Owner.GetFlags() & PdfImageFormat.Metadata) != PdfImageFormat.Metadata)
                ElementExtensions2.AsYhElement(Owner)[Symbol.EncryptMetadata] = BooleanValue.GetFalse();

            var result = HashDictionary.CreateDefault();
            ElementExtensions2.AsYhElement(Owner)[Symbol.CF] = result;
            var dictionary = HashDictionary.CreateDefault();
            result[Symbol.StdCF] = dictionary;
            dictionary[Symbol.CFM] = Symbol.AESV3;
            dictionary[Symbol.Length] = IntegerValue.Create(32);
            // EFOpen only when embedded files are the sole flag; any other mix gives DocOpen.
            dictionary[Symbol.AuthEvent] = Owner.GetFlags() == PdfImageFormat.EmbeddedFiles ? Symbol.EFOpen : Symbol.DocOpen;
        }
    }

    /// <summary>
    /// Key derivation for RC4 keys longer than 40 bits; AesHandler inherits its password and key
    /// logic.
    /// </summary>
    private class Rc4ExtendedHandler : Rc4Handler
    {
        public Rc4ExtendedHandler(PdfSecurity owner) : base(owner)
        {
        }

        /// <summary>
        /// Appended to the key hash only when metadata is left unencrypted.
        /// </summary>
        private static readonly byte[] NoMetadataSuffix = { 0xff, 0xff, 0xff, 0xff };

        protected override byte[] ComputeEncryptionKey(byte[] userKey, byte[] ownerKey)
        {
            // P comes from the dictionary when present, otherwise from the permissions, computed
            // the way WriteDictionary writes them.
            var permissions = DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(Owner), Symbol.P,
                IntegerValue.Create(((int)Owner.GetPermissions() | -3904) & -4)).GetEmpty();
            // Key length is the method's bit size in bytes; 128 bits give 16.
            var value = new byte[Owner.GetEncryptionMethod().GetKeySize() / 8];
            var md5Digest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351773012));
            md5Digest.Reset();
            md5Digest.BlockUpdate(userKey, 0, userKey.Length);
            md5Digest.BlockUpdate(ownerKey, 0, ownerKey.Length);
            var b = new byte[4];
            b[0] = (byte)permissions;
            b[1] = (byte)(permissions >> 8);
            b[2] = (byte)(permissions >> 16);
            b[3] = (byte)(permissions >> 24);
            md5Digest.BlockUpdate(b, 0, 4);
            md5Digest.BlockUpdate(Owner.documentId, 0, Owner.documentId.Length);
            if ((Owner.GetFlags() & PdfImageFormat.Metadata) != PdfImageFormat.Metadata)
                md5Digest.BlockUpdate(NoMetadataSuffix, 0, NoMetadataSuffix.Length);
            var buffer = new byte[md5Digest.GetDigestSize()];
            md5Digest.DoFinal(buffer, 0);
            // Fifty rounds each rehash only the first value.Length bytes and write the result over
            // the start of the buffer.
            for (var index = 0; index < 50; index++)
                Array.Copy(ComputeMd5(buffer, 0, value.Length), 0, buffer, 0, value.Length);
            Array.Copy(buffer, 0, value, 0, value.Length);
            return value;
        }

        protected override byte[] ComputeOwnerKey(byte[] userKey, byte[] ownerKey)
        {
            return ComputeOwnerKey(userKey, ownerKey, false);
        }

        /// <summary>
        /// Encrypts with the RC4 passes 0 to 19, or, to decrypt the owner entry, runs them from 19
        /// down to 0.
        /// </summary>
        private byte[] ComputeOwnerKey(byte[] userKey, byte[] ownerKey, bool decrypt)
        {
            byte[] key;
            var result = new byte[32];
            // The RC4 key base is the digest of the padded owner password, rehashed fifty times
            // over its first key.Length bytes.
            var hash = ComputeMd5(ownerKey, 0, ownerKey.Length);
            key = new byte[Owner.GetEncryptionMethod().GetKeySize() / 8];
            for (var index = 0; index < 50; index++)
                Array.Copy(ComputeMd5(hash, 0, key.Length), hash, key.Length);
            // Only the first 32 bytes of userKey are used, so it must be at least that long;
            // padded passwords and a 32-byte O entry both are.
            Array.Copy(userKey, 0, result, 0, 32);
            // RC4 runs 20 times, each pass keyed with the hash XORed with the pass number.
            for (var pass = 0; pass < 20; pass++)
            {
                // Each RC4 pass is its own inverse under the same key, so running the passes in
                // reverse order undoes the encryption.
                var index = decrypt ? 19 - pass : pass;
                for (var bc = 0; bc < key.Length; bc++) key[bc] = (byte)(hash[bc] ^ index);
                var rc4 = new Rc4Cipher();
                rc4.InitializeKey(key);
                rc4.TransformInPlace(result);
            }

            return result;
        }

        protected override byte[] ComputeUserEntry(byte[] bytes)
        {
            // The digest of the padding table and document ID fills bytes 0 to 15; bytes 16 to 31
            // are zero.
            var value = new byte[32];
            var md5Digest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351773012));
            md5Digest.Reset();
            md5Digest.BlockUpdate(PasswordPadding, 0, PasswordPadding.Length);
            md5Digest.BlockUpdate(Owner.documentId, 0, Owner.documentId.Length);
            var buffer = new byte[md5Digest.GetDigestSize()];
            md5Digest.DoFinal(buffer, 0);
            Array.Copy(buffer, 0, value, 0, 16);
            for (var index = 16; index < 32; index++) value[index] = 0;

            var rc4 = new Rc4Cipher();
            // Twenty RC4 passes over the first 16 bytes, each keyed with the key XORed with the
            // pass number, pass 0 using the key itself; the digest buffer holds that key, so the
            // key must not be longer than the digest.
            for (var index = 0; index < 20; index++)
            {
                for (var bc = 0; bc < bytes.Length; bc++) buffer[bc] = (byte)(bytes[bc] ^ index);
                rc4.ScheduleKey(buffer, 0, bytes.Length);
                rc4.TransformRangeInPlace(value, 0, 16);
            }

            return value;
        }

        public override int CheckPassword(string password)
        {
            // The password is first tried as the owner password: O is decrypted back to the padded
            // user password, which must reproduce U.
            var hash = PadPassword(password);
            var ownerEntry = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.O]);
            var userEntry = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.U]);

            if (ownerEntry.Length != 32)
            {
                BaseKey = null;
                return 0;
            }

            var userPadded = ComputeOwnerKey(ownerEntry, hash, true);
            BaseKey = ComputeEncryptionKey(userPadded, ownerEntry);
            var computed = ComputeUserEntry(BaseKey);

            var resultVal = 1;
            // Only the first 16 bytes are compared, the part ComputeUserEntry derives from the
            // key.
            if (!Enumerable.SequenceEqual(Enumerable.Take(userEntry, 16), Enumerable.Take(computed, 16)))
            {
                // Second try uses the padded password directly as the user password.
                BaseKey = ComputeEncryptionKey(hash, ownerEntry);
                computed = ComputeUserEntry(BaseKey);

                if (!Enumerable.SequenceEqual(Enumerable.Take(userEntry, 16), Enumerable.Take(computed, 16)))
                {
                    BaseKey = null;
                    return 0;
                }

                resultVal = 2;
            }

            return resultVal;
        }

        public override void WriteDictionary()
        {
            // Writes O and U from the padded passwords and sets the base key, so the handler can
            // encrypt without a password check.
            ElementExtensions2.AsYhElement(Owner)[Symbol.Filter] = Symbol.Standard;
            ElementExtensions2.AsYhElement(Owner)[Symbol.P] = IntegerValue.Create(((int)Owner.GetPermissions() | -3904) & -4);
            var userPadded = PadPassword(Owner.GetUserPassword());
            var ownerPadded = PadPassword(Owner.GetOwnerPassword());
            var ownerEntry = ComputeOwnerKey(userPadded, ownerPadded);
            BaseKey = ComputeEncryptionKey(userPadded, ownerEntry);
            var userEntry = ComputeUserEntry(BaseKey);
            ElementExtensions2.AsYhElement(Owner)[Symbol.O] = StringValue.Create(ownerEntry, StringFormat.Hexadecimal);
            ElementExtensions2.AsYhElement(Owner)[Symbol.U] = StringValue.Create(userEntry, StringFormat.Hexadecimal);
            // Default flags give revision 3 and V 2 with a top-level Length; any other mix needs
            // crypt filters, so revision 4 and V 4 follow.
            if (Owner.GetFlags() == DefaultFlags)
            {
                ElementExtensions2.AsYhElement(Owner)[Symbol.R] = IntegerValue.Create(3);
                ElementExtensions2.AsYhElement(Owner)[Symbol.V] = IntegerValue.Create(2);
                ElementExtensions2.AsYhElement(Owner)[Symbol.Length] = IntegerValue.Create(Owner.GetEncryptionMethod().GetKeySize());
                return;
            }

            ElementExtensions2.AsYhElement(Owner)[Symbol.R] = IntegerValue.Create(4);
            ElementExtensions2.AsYhElement(Owner)[Symbol.V] = IntegerValue.Create(4);
            if ((Owner.GetFlags() & PdfImageFormat.Content) == PdfImageFormat.Content)
            {
                ElementExtensions2.AsYhElement(Owner)[Symbol.StmF] = Symbol.StdCF;
                ElementExtensions2.AsYhElement(Owner)[Symbol.StrF] = Symbol.StdCF;
                if ((Owner.GetFlags() & PdfImageFormat.EmbeddedFiles) != PdfImageFormat.EmbeddedFiles)
                    ElementExtensions2.AsYhElement(Owner)[Symbol.EFF] = Symbol.Identity;
            }
            else if ((Owner.GetFlags() & PdfImageFormat.EmbeddedFiles) == PdfImageFormat.EmbeddedFiles)
            {
                ElementExtensions2.AsYhElement(Owner)[Symbol.EFF] = Symbol.StdCF;
            }

            if ((Owner.GetFlags() & PdfImageFormat.Metadata) != PdfImageFormat.Metadata)
                ElementExtensions2.AsYhElement(Owner)[Symbol.EncryptMetadata] = BooleanValue.GetFalse();

            var result = HashDictionary.CreateDefault();
            ElementExtensions2.AsYhElement(Owner)[Symbol.CF] = result;
            var dictionary = HashDictionary.CreateDefault();
            result[Symbol.StdCF] = dictionary;
            // Top-level Length is written only above 40 bits; the filter's Length is in bytes, 16
            // for 128 bits.
            if (Owner.GetEncryptionMethod().GetKeySize() > 40)
                ElementExtensions2.AsYhElement(Owner)[Symbol.Length] = IntegerValue.Create(Owner.GetEncryptionMethod().GetKeySize());
            dictionary[Symbol.CFM] = Symbol.V2;
            dictionary[Symbol.Length] = IntegerValue.Create(Owner.GetEncryptionMethod().GetKeySize() / 8);
            dictionary[Symbol.AuthEvent] = Owner.GetFlags() == PdfImageFormat.EmbeddedFiles ? Symbol.EFOpen : Symbol.DocOpen;
        }
    }

    /// <summary>
    /// 40-bit RC4 with a 5-byte base key; Rc4ExtendedHandler overrides its key helpers for longer
    /// keys.
    /// </summary>
    private class Rc4Handler : CryptHandler
    {
        /// <summary>
        /// Per-object key, set by ComputeObjectKey and read by Encrypt and Decrypt.
        /// </summary>
        protected byte[] ObjectKey;
        /// <summary>
        /// Document key from CheckPassword or WriteDictionary; null after a failed check.
        /// </summary>
        protected byte[] BaseKey;

        public Rc4Handler(PdfSecurity owner) : base(owner)
        {
        }

        private static readonly Encoding PasswordEncoding = Encoding.GetEncoding(EmbeddedStrings.GetString(-1351781559));

        /// <summary>
        /// Thirty-two bytes that PadPassword appends after the password bytes and ComputeUserEntry
        /// encrypts.
        /// </summary>
        protected static readonly byte[] PasswordPadding = {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 0x2E,
            0x2E, 0x00, 0xB6,
            0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
        };

        /// <summary>
        /// Always returns 32 bytes: the encoded password, then table bytes from the start. Example:
        /// a 5-byte password keeps its 5 bytes and gets the first 27 table bytes; a password longer
        /// than 32 bytes is cut to 32.
        /// </summary>
        protected static byte[] PadPassword(string s)
        {
            var result = new byte[32];
            if (string.IsNullOrEmpty(s))
            {
                Array.Copy(PasswordPadding, 0, result, 0, 32);
            }
            else
            {
                var bytes = PasswordEncoding.GetBytes(s);
                Array.Copy(bytes, 0, result, 0, Math.Min(bytes.Length, 32));
                if (bytes.Length < 32) Array.Copy(PasswordPadding, 0, result, bytes.Length, 32 - bytes.Length);
            }

            return result;
        }

        protected static byte[] ComputeMd5(byte[] bytes, int offset, int length)
        {
            var md5Digest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351773012));
            md5Digest.Reset();
            md5Digest.BlockUpdate(bytes, offset, length);
            var result = new byte[md5Digest.GetDigestSize()];
            md5Digest.DoFinal(result, 0);
            return result;
        }

        protected virtual byte[] ComputeEncryptionKey(byte[] userKey, byte[] ownerKey)
        {
            // The default P uses -64 (0xFFFFFFC0), setting bits 6 and up, and then clears bits 0
            // and 1.
            var permissions = DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(Owner), Symbol.P,
                IntegerValue.Create(((int)Owner.GetPermissions() | -64) & -4)).GetEmpty();
            // Only five key bytes, taken from the start of the digest, with no extra rounds.
            var value = new byte[5];
            var md5Digest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351773012));
            md5Digest.Reset();
            md5Digest.BlockUpdate(userKey, 0, userKey.Length);
            md5Digest.BlockUpdate(ownerKey, 0, ownerKey.Length);
            var b = new byte[4];
            b[0] = (byte)permissions;
            b[1] = (byte)(permissions >> 8);
            b[2] = (byte)(permissions >> 16);
            b[3] = (byte)(permissions >> 24);
            md5Digest.BlockUpdate(b, 0, 4);
            md5Digest.BlockUpdate(Owner.documentId, 0, Owner.documentId.Length);
            var buffer = new byte[md5Digest.GetDigestSize()];
            md5Digest.DoFinal(buffer, 0);
            Array.Copy(buffer, 0, value, 0, value.Length);
            return value;
        }

        protected virtual byte[] ComputeOwnerKey(byte[] userKey, byte[] ownerKey)
        {
            var result = new byte[32];
            // RC4 keyed with the first five digest bytes; since RC4 is symmetric, CheckPassword
            // calls this same method on O to recover the padded user password.
            var hash = ComputeMd5(ownerKey, 0, ownerKey.Length);
            var rc4 = new Rc4Cipher();
            rc4.ScheduleKey(hash, 0, 5);
            rc4.Transform(userKey, result);
            return result;
        }

        protected virtual byte[] ComputeUserEntry(byte[] key)
        {
            // The user entry is the padding table encrypted with the base key; CheckPassword
            // compares all 32 bytes.
            var result = new byte[32];
            var rc4 = new Rc4Cipher();
            rc4.InitializeKey(key);
            rc4.Transform(PasswordPadding, result);
            return result;
        }

        public override void ComputeObjectKey(Size2 reference)
        {
            var md5Digest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351773012));
            md5Digest.Reset();
            var value = new byte[5];
            // The low three bytes of the width and the low two of the height, least significant
            // first, follow the base key in the digest.
            value[0] = (byte)reference.GetWidth();
            value[1] = (byte)(reference.GetWidth() >> 8);
            value[2] = (byte)(reference.GetWidth() >> 16);
            value[3] = (byte)reference.GetHeight();
            value[4] = (byte)(reference.GetHeight() >> 8);
            md5Digest.BlockUpdate(BaseKey, 0, BaseKey.Length);
            md5Digest.BlockUpdate(value, 0, 5);
            var buffer = new byte[md5Digest.GetDigestSize()];
            md5Digest.DoFinal(buffer, 0);
            // The object key is the base key length plus five, capped at 16: a 5-byte key gives 10
            // bytes, a 16-byte key gives 16.
            ObjectKey = new byte[Math.Min(16, BaseKey.Length + 5)];
            Array.Copy(buffer, ObjectKey, ObjectKey.Length);
        }

        public override byte[] Encrypt(byte[] v)
        {
            // A new RC4 state per call starts the key stream afresh for each object; Decrypt
            // performs the same operation.
            var value = new byte[v.Length];
            var rc4 = new Rc4Cipher();
            rc4.ScheduleKey(ObjectKey, 0, ObjectKey.Length);
            rc4.TransformBlock(v, 0, v.Length, value, 0);
            return value;
        }

        public override byte[] Decrypt(byte[] bytes)
        {
            var value = new byte[bytes.Length];
            var rc4 = new Rc4Cipher();
            rc4.ScheduleKey(ObjectKey, 0, ObjectKey.Length);
            rc4.TransformBlock(bytes, 0, bytes.Length, value, 0);
            return value;
        }

        public override int CheckPassword(string password)
        {
            // Same two-step check as the extended handler, but with the 40-bit helpers.
            var hash = PadPassword(password);
            var ownerEntry = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.O]);
            var userEntry = Enumerable.ToArray((StringValue)ElementExtensions2.AsYhElement(Owner)[Symbol.U]);

            if (ownerEntry.Length != 32)
            {
                BaseKey = null;
                return 0;
            }

            var userPadded = ComputeOwnerKey(ownerEntry, hash);
            BaseKey = ComputeEncryptionKey(userPadded, ownerEntry);
            var computed = ComputeUserEntry(BaseKey);

            var resultVal = 1;
            // All 32 bytes are compared here, unlike the 16 of the extended handler.
            if (!Enumerable.SequenceEqual(Enumerable.Take(userEntry, 32), Enumerable.Take(computed, 32)))
            {
                BaseKey = ComputeEncryptionKey(hash, ownerEntry);
                computed = ComputeUserEntry(BaseKey);

                if (!Enumerable.SequenceEqual(Enumerable.Take(userEntry, 32), Enumerable.Take(computed, 32)))
                {
                    BaseKey = null;
                    return 0;
                }

                resultVal = 2;
            }

            return resultVal;
        }

        public override void WriteDictionary()
        {
            // Always revision 2 and V 1; no Length entry is written.
            ElementExtensions2.AsYhElement(Owner)[Symbol.Filter] = Symbol.Standard;
            ElementExtensions2.AsYhElement(Owner)[Symbol.R] = IntegerValue.Create(2);
            ElementExtensions2.AsYhElement(Owner)[Symbol.V] = IntegerValue.Create(1);
            ElementExtensions2.AsYhElement(Owner)[Symbol.P] = IntegerValue.Create(((int)Owner.GetPermissions() | -3904) & -4);
            var userPadded = PadPassword(Owner.GetUserPassword());
            var ownerPadded = PadPassword(Owner.GetOwnerPassword());
            var ownerEntry = ComputeOwnerKey(userPadded, ownerPadded);
            BaseKey = ComputeEncryptionKey(userPadded, ownerEntry);
            var userEntry = ComputeUserEntry(BaseKey);
            ElementExtensions2.AsYhElement(Owner)[Symbol.O] = StringValue.Create(ownerEntry, StringFormat.Hexadecimal);
            ElementExtensions2.AsYhElement(Owner)[Symbol.U] = StringValue.Create(userEntry, StringFormat.Hexadecimal);
        }
    }

    /// <summary>
    /// AES-128 with the extended handler's password and key derivation; only object keys, the
    /// cipher and the written dictionary differ.
    /// </summary>
    private sealed class AesHandler : Rc4ExtendedHandler
    {
        public AesHandler(PdfSecurity owner) : base(owner)
        {
        }

        /// <summary>
        /// Appended after the reference bytes when deriving AES object keys.
        /// </summary>
        private static readonly byte[] AesSalt = { (byte)'s', (byte)'A', (byte)'l', (byte)'T' };

        public override void ComputeObjectKey(Size2 reference)
        {
            var digest = DigestUtilities.GetDigest(EmbeddedStrings.GetString(-1351773012));
            digest.Reset();
            var vector = new byte[5];
            vector[0] = (byte)reference.GetWidth();
            vector[1] = (byte)(reference.GetWidth() >> 8);
            vector[2] = (byte)(reference.GetWidth() >> 16);
            vector[3] = (byte)reference.GetHeight();
            vector[4] = (byte)(reference.GetHeight() >> 8);
            digest.BlockUpdate(BaseKey, 0, BaseKey.Length);
            digest.BlockUpdate(vector, 0, 5);
            digest.BlockUpdate(AesSalt, 0, AesSalt.Length);
            var value = new byte[digest.GetDigestSize()];
            digest.DoFinal(value, 0);
            // A 16-byte base key plus five is capped at 16, the AES-128 key size.
            ObjectKey = new byte[Math.Min(16, BaseKey.Length + 5)];
            Array.Copy(value, ObjectKey, ObjectKey.Length);
        }

        public override byte[] Encrypt(byte[] v)
        {
            // Output is a new 16-byte IV followed by the padded CBC ciphertext.
            using var result = new MemoryStream();
            var value = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesFastEngine()));
            var key = new KeyParameter(ObjectKey);
            var iV = EntropySource.NextRandomBytes(16);
            result.Write(iV, 0, iV.Length);

            int returnLength;
            var param = new ParametersWithIV(key, iV);
            value.Init(true, param);
            var buffer = new byte[Math.Max(0, value.GetUpdateOutputSize(v.Length))];
            result.Write(buffer, 0, value.ProcessBytes(v, 0, v.Length, buffer, 0));
            buffer = new byte[Math.Max(0, value.GetOutputSize(0))];
            returnLength = 0;
            try
            {
                returnLength = value.DoFinal(buffer, 0);
            }
            catch
            {
            }

            result.Write(buffer, 0, returnLength);
            return result.ToArray();
        }

        public override byte[] Decrypt(byte[] bytes)
        {
            // At most the IV is present, so the result is empty.
            if (bytes.Length <= 16) return new byte[0];

            var cbc = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesFastEngine()));
            var iV = new KeyParameter(ObjectKey);
            var iVv = new byte[16];
            Array.Copy(bytes, iVv, 16);
            int length;
            var param = new ParametersWithIV(iV, iVv);
            cbc.Init(false, param);
            var size = new MemoryStream();
            iVv = new byte[Math.Max(0, cbc.GetUpdateOutputSize(bytes.Length - 16))];
            size.Write(iVv, 0, cbc.ProcessBytes(bytes, 16, bytes.Length - 16, iVv, 0));
            iVv = new byte[Math.Max(0, cbc.GetOutputSize(0))];
            length = 0;
            try
            {
                // If DoFinal throws, length stays 0 and the held-back last block is left out.
                length = cbc.DoFinal(iVv, 0);
            }
            catch
            {
            }

            size.Write(iVv, 0, length);
            return size.ToArray();
        }

        public override void WriteDictionary()
        {
            // Same O and U derivation as the extended RC4 handler, but always revision 4 and V 4,
            // with an AESV2 filter of 16 bytes and no top-level Length.
            ElementExtensions2.AsYhElement(Owner)[Symbol.Filter] = Symbol.Standard;
            ElementExtensions2.AsYhElement(Owner)[Symbol.P] = IntegerValue.Create(((int)Owner.GetPermissions() | -3904) & -4);
            var userPadded = PadPassword(Owner.GetUserPassword());
            var ownerPadded = PadPassword(Owner.GetOwnerPassword());
            var firstData = ComputeOwnerKey(userPadded, ownerPadded);
            BaseKey = ComputeEncryptionKey(userPadded, firstData);
            var secondData = ComputeUserEntry(BaseKey);

            ElementExtensions2.AsYhElement(Owner)[Symbol.O] = StringValue.Create(firstData, StringFormat.Hexadecimal);
            ElementExtensions2.AsYhElement(Owner)[Symbol.U] = StringValue.Create(secondData, StringFormat.Hexadecimal);
            ElementExtensions2.AsYhElement(Owner)[Symbol.R] = IntegerValue.Create(4);
            ElementExtensions2.AsYhElement(Owner)[Symbol.V] = IntegerValue.Create(4);
            if ((Owner.GetFlags() & PdfImageFormat.Content) == PdfImageFormat.Content)
            {
                ElementExtensions2.AsYhElement(Owner)[Symbol.StmF] = Symbol.StdCF;
                ElementExtensions2.AsYhElement(Owner)[Symbol.StrF] = Symbol.StdCF;
                if ((Owner.GetFlags() & PdfImageFormat.EmbeddedFiles) != PdfImageFormat.EmbeddedFiles)
                    ElementExtensions2.AsYhElement(Owner)[Symbol.EFF] = Symbol.Identity;
            }
            else if ((Owner.GetFlags() & PdfImageFormat.EmbeddedFiles) == PdfImageFormat.EmbeddedFiles)
            {
                ElementExtensions2.AsYhElement(Owner)[Symbol.EFF] = Symbol.StdCF;
            }

            if ((Owner.GetFlags() & PdfImageFormat.Metadata) != PdfImageFormat.Metadata)
                ElementExtensions2.AsYhElement(Owner)[Symbol.EncryptMetadata] = BooleanValue.GetFalse();

            var result = HashDictionary.CreateDefault();
            ElementExtensions2.AsYhElement(Owner)[Symbol.CF] = result;
            var dictionary = HashDictionary.CreateDefault();
            result[Symbol.StdCF] = dictionary;
            dictionary[Symbol.CFM] = Symbol.AESV2;
            dictionary[Symbol.Length] = IntegerValue.Create(16);
            dictionary[Symbol.AuthEvent] = Owner.GetFlags() == PdfImageFormat.EmbeddedFiles ? Symbol.EFOpen : Symbol.DocOpen;
        }
    }
}
