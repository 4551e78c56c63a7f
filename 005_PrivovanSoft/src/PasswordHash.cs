using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Holds the settings and result of a salted, iterated SHA-1 password hash as strings. SetPassword
/// fills every field. It draws a random 15-byte salt and hashes the salt plus the UTF-16 password
/// with SHA-1. It then rehashes 100000 times, appending a 4-byte counter each round. Reset empties
/// all fields, and HasHash tells whether a hash is present.
/// </summary>
internal sealed class PasswordHash
{
    public string version;

    public string name;

    public string kind;

    public int counterLength;

    public int iterations;

    public string hash;

    public string salt;

    public PasswordHash()
    {
        Reset();
    }

    /// <summary>
    /// Draws two random bytes per attempt and keeps the first only when the second is non-zero,
    /// looping until count bytes are kept. Zero bytes can still appear in the result.
    /// </summary>
    private byte[] GenerateSalt(int count)
    {
        byte[] result = new byte[count];
        byte[] sample = new byte[2];
        RandomNumberGenerator random = RandomNumberGenerator.Create();
        int index = 0;
        while (index < count)
        {
            random.GetBytes(sample);
            if (sample[1] == 0)
            {
                continue;
            }

            result[index] = sample[0];
            index++;
        }

        return result;
    }

    private byte[] Concat(byte[] first, byte[] second)
    {
        byte[] result = new byte[first.Length + second.Length];

        System.Buffer.BlockCopy((System.Array)first, 0, (System.Array)result, 0, first.Length);

        System.Buffer.BlockCopy((System.Array)second, 0, (System.Array)result, first.Length, second.Length);

        return result;
    }

    public bool HasHash()
    {
        return !string.IsNullOrEmpty(this.hash);
    }

    public void Reset()
    {
        version = string.Empty;
        this.name = string.Empty;
        this.kind = string.Empty;
        this.counterLength = 0;
        this.iterations = 0;
        this.hash = string.Empty;
        this.salt = string.Empty;
    }

    public void SetPassword(string password)
    {
        // A null or empty password clears all fields instead of hashing.
        if (string.IsNullOrEmpty(password))
        {
            Reset();
            return;
        }

        // Passwords longer than 15 characters are rejected; exactly 15 is accepted.
        if (password.Length > 15)
        {
            throw new System.ArgumentException(StringDecoder.Z(-1320879023));
        }

        version = StringDecoder.Z(-1320879078);
        this.name = StringDecoder.Z(-1320859345);
        this.kind = StringDecoder.Z(-1320879084);
        this.counterLength = 4;
        this.iterations = 100000;
        byte[] saltBytes = this.GenerateSalt(15);
        this.salt = System.Convert.ToBase64String(saltBytes);
        // Encoding.Unicode is UTF-16 little-endian, so "ab" adds the bytes 61 00 62 00 after the
        // salt.
        byte[] buffer = this.Concat(saltBytes, Encoding.Unicode.GetBytes(password));
        SHA1Managed sha = new SHA1Managed();

        try
        {
            buffer = sha.ComputeHash(buffer);
            byte[] counter = new byte[4];
            for (int i = 0; i < 100000; i++)
            {
                // Counter bytes are written least significant first: i = 258 gives 02 01 00 00.
                counter[0] = (byte)i;
                counter[1] = (byte)(i >> 8);
                counter[2] = (byte)(i >> 16);
                counter[3] = (byte)(i >> 24);
                // Each round hashes the previous 20-byte digest plus the counter, 24 bytes in all.
                buffer = this.Concat(buffer, counter);
                buffer = sha.ComputeHash(buffer);
            }
        }
        finally
        {
            ((System.IDisposable)sha).Dispose();
        }

        this.hash = System.Convert.ToBase64String(buffer);
    }

    public PasswordHash Clone()
    {
        // Copies all seven fields; since strings are immutable, changing one object's fields does
        // not affect the other.
        return new PasswordHash(){version = version, name = this.name, kind = this.kind, counterLength = this.counterLength, iterations = this.iterations, hash = this.hash, salt = this.salt};
    }
}
