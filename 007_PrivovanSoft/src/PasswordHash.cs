/*
 * Computes and holds a salted, iterated SHA-1 password hash, together with descriptive fields that
 * are stored as text. For a non-empty password, ComputeHash sets fixed scheme fields, version 4
 * and 100000 iterations, makes a 15-byte random salt and stores both salt and hash as Base64. An
 * empty or null password clears every field instead. Clone copies all the fields.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal sealed class PasswordHash
{
    public string scheme;

    public string prefix;

    public string marker;

    public int version;

    public int iterationCount;

    public string hash;

    public string salt;

    public PasswordHash()
    {
        Reset();
    }

    private byte[] GenerateSalt(int length)
    {
        byte[] array = new byte[length];
        byte[] pair = new byte[2];
        RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create();
        int index = 0;
        while (index < length)
        {
            // Two random bytes are drawn, and the first is kept only when the second is nonzero. A
            // draw is repeated until that happens.
            do
            {
                randomNumberGenerator.GetBytes(pair);
            }
            while (pair[1] == 0);

            array[index] = pair[0];
            index++;
        }

        return array;
    }

    private byte[] Concat(byte[] first, byte[] second)
    {
        byte[] array = new byte[first.Length + second.Length];
        Buffer.BlockCopy(first, 0, array, 0, first.Length);
        Buffer.BlockCopy(second, 0, array, first.Length, second.Length);
        return array;
    }

    public bool HasHash()
    {
        return !string.IsNullOrEmpty(hash);
    }

    public void Reset()
    {
        scheme = string.Empty;
        prefix = string.Empty;
        marker = string.Empty;
        version = 0;
        iterationCount = 0;
        hash = string.Empty;
        salt = string.Empty;
    }

    public void ComputeHash(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            Reset();
            return;
        }

        // Passwords longer than 15 characters are rejected with an ArgumentException.
        if (password.Length > 15)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351942624));
        }

        scheme = EmbeddedStrings.GetString(-1351942549);
        prefix = EmbeddedStrings.GetString(-1351923554);
        marker = EmbeddedStrings.GetString(-1351942499);
        version = 4;
        iterationCount = 100000;
        byte[] saltBytes = GenerateSalt(15);
        salt = Convert.ToBase64String(saltBytes);
        // The salt comes first, followed by the password's UTF-16 little-endian bytes.
        byte[] data = Concat(saltBytes, Encoding.Unicode.GetBytes(password));
        SHA1 sHA = SHA1.Create();
        try
        {
            data = sHA.ComputeHash(data);
            // Each round appends the round number as four little-endian bytes and hashes again.
            // Round 258, for example, appends 02 01 00 00.
            byte[] counter = new byte[4];
            for (int i = 0; i < 100000; i++)
            {
                counter[0] = (byte)i;
                counter[1] = (byte)(i >> 8);
                counter[2] = (byte)(i >> 16);
                counter[3] = (byte)(i >> 24);
                data = Concat(data, counter);
                data = sHA.ComputeHash(data);
            }
        }
        finally
        {
            sHA?.Dispose();
        }

        // The stored hash is the final 20-byte digest.
        hash = Convert.ToBase64String(data);
    }

    public PasswordHash Clone()
    {
        return new PasswordHash
        {
            scheme = scheme,
            prefix = prefix,
            marker = marker,
            version = version,
            iterationCount = iterationCount,
            hash = hash,
            salt = salt
        };
    }
}
