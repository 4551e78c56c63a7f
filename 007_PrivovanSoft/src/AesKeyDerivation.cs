/*
 * Derives an encryption key, an authentication key and a two-byte password verifier from one
 * password and salt with Rfc2898DeriveBytes at 1000 iterations. Create draws a fresh random salt.
 * Read instead takes the salt and stored verifier from a stream and throws when a non-null
 * password derives a different verifier. The three values are derived together on first request
 * and cached under keysDerived. ValidateAuthCode then checks a 10-byte code read from a stream
 * against ExpectedAuthCode, which the caller must have set.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal sealed class AesKeyDerivation
{
	internal byte[] Salt;
	internal byte[] VerifierBytes;
	internal byte[] derivedVerifier;
	internal int KeySizeBits;
	private byte[] authenticationKey;
	private byte[] readAuthCode;
	private byte[] encryptionKey;
	private short storedVerifier;
	private short computedVerifier;
	private string password;
	private bool keysDerived;
	public byte[] ExpectedAuthCode;
	private int iterations = 1000;
	private AesKeyDerivation(string password, int keySizeBits)
	{
		this.password = password;
		this.KeySizeBits = keySizeBits;
	}
	private AesKeyDerivation()
	{
	}
	public static AesKeyDerivation Create(string password, int keySizeBits)
	{
		AesKeyDerivation derivation = new AesKeyDerivation(password, keySizeBits);
		// The salt is half the key length: a 256-bit key gives 32 key bytes and a 16-byte salt.
		int saltLength = derivation.GetKeyLength() / 2;
		derivation.Salt = new byte[saltLength];
		using (RandomNumberGenerator random = RandomNumberGenerator.Create())
		{
			random.GetBytes(derivation.Salt);
		}
		return derivation;
	}
	public static AesKeyDerivation Read(string password, int keySizeBits, Stream stream)
	{
		AesKeyDerivation derivation = new AesKeyDerivation(password, keySizeBits);
		int saltLength = derivation.GetKeyLength() / 2;
		derivation.Salt = new byte[saltLength];
		derivation.VerifierBytes = new byte[2];
		stream.Read(derivation.Salt, 0, derivation.Salt.Length);
		stream.Read(derivation.VerifierBytes, 0, derivation.VerifierBytes.Length);
		// The verifier bytes are little-endian: bytes 0x34, 0x12 give 0x1234.
		derivation.storedVerifier = (short)((int)derivation.VerifierBytes[0] + (int)derivation.VerifierBytes[1] * 256);
		// With a null password the check is skipped, so SetPassword can verify against
		// storedVerifier later.
		bool hasPassword = password != null;
		if (hasPassword)
		{
			derivation.computedVerifier = (short)((int)derivation.GetPasswordVerifier()[0] + (int)derivation.GetPasswordVerifier()[1] * 256);
			bool mismatch = derivation.computedVerifier != derivation.storedVerifier;
			if (mismatch)
			{
				throw new ValidationException2("Can't validate password.");
			}
		}
		return derivation;
	}
	public byte[] GetPasswordVerifier()
	{
		bool pending = !this.keysDerived;
		if (pending)
		{
			this.DeriveKeys();
		}
		return this.derivedVerifier;
	}
	public byte[] GetSalt()
	{
		return this.Salt;
	}
	private int GetKeyLength()
	{
		return this.KeySizeBits / 8;
	}
	public int GetHeaderLength()
	{
		// Salt bytes plus 10 auth code bytes plus 2 verifier bytes; a 256-bit key gives 16 + 10 +
		// 2 = 28.
		return this.GetKeyLength() / 2 + 10 + 2;
	}
	public void SetPassword(string password)
	{
		this.password = password;
		bool hasPassword = this.password != null;
		if (hasPassword)
		{
			this.computedVerifier = (short)((int)this.GetPasswordVerifier()[0] + (int)this.GetPasswordVerifier()[1] * 256);
			bool mismatch = this.computedVerifier != this.storedVerifier;
			if (mismatch)
			{
				throw new Exception("Can't validate password.");
			}
		}
	}
	private void DeriveKeys()
	{
		// One generator serves all three outputs, and each GetBytes call continues its output
		// stream. The order encryption key, authentication key, verifier therefore fixes which
		// bytes each gets, and reordering these calls changes all three.
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(this.password, this.GetSalt(), this.iterations);
		this.encryptionKey = deriveBytes.GetBytes(this.GetKeyLength());
		this.authenticationKey = deriveBytes.GetBytes(this.GetKeyLength());
		this.derivedVerifier = deriveBytes.GetBytes(2);
		this.keysDerived = true;
	}
	public byte[] GetEncryptionKey()
	{
		bool pending = !this.keysDerived;
		if (pending)
		{
			this.DeriveKeys();
		}
		return this.encryptionKey;
	}
	public byte[] GetAuthenticationKey()
	{
		bool pending = !this.keysDerived;
		if (pending)
		{
			this.DeriveKeys();
		}
		return this.authenticationKey;
	}
	public void ValidateAuthCode(Stream stream)
	{
		bool differs = false;
		long position = stream.Position;
		// Reads exactly 10 bytes from the current stream position; an ExpectedAuthCode of any
		// other length counts as a mismatch.
		this.readAuthCode = new byte[10];
		stream.Read(this.readAuthCode, 0, this.readAuthCode.Length);
		bool lengthDiffers = this.readAuthCode.Length != this.ExpectedAuthCode.Length;
		if (lengthDiffers)
		{
			differs = true;
		}
		if (!differs)
		{
			// Checks every byte rather than stopping at the first difference.
			for (int i = 0; i < this.readAuthCode.Length; i++)
			{
				bool byteDiffers = this.readAuthCode[i] != this.ExpectedAuthCode[i];
				if (byteDiffers)
				{
					differs = true;
				}
			}
		}
		if (differs)
		{
			throw new Exception(string.Format("Cant decrypt, bytes differ. Current: {0} != Expected: {1}", ByteDumper.Dump(this.readAuthCode), ByteDumper.Dump(this.ExpectedAuthCode)));
		}
	}
}
