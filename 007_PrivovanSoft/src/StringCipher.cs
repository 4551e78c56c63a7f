/*
 * Encrypts and decrypts strings in CBC mode with a key derived by PasswordDeriveBytes from the
 * password, the ASCII salt, the hash name and the iteration count, and an IV taken from the ASCII
 * bytes of initVector. Encrypt turns UTF-8 text into Base64 ciphertext and Decrypt reverses it, so
 * both need the same parameters to round-trip. Null or empty input gives an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal static class StringCipher
{
	public static string Encrypt(string plainText, string password, string salt, string hashAlgorithm, int iterations, string initVector, int keySize)
	{
		if (string.IsNullOrEmpty(plainText))
		{
			return string.Empty;
		}
		byte[] rgbIV = Encoding.ASCII.GetBytes(initVector);
		byte[] bytes = Encoding.ASCII.GetBytes(salt);
		byte[] bytes2 = Encoding.UTF8.GetBytes(plainText);
		PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(password, bytes, hashAlgorithm, iterations);
		// keySize is in bits, so 256 yields a 32-byte key.
		byte[] bytes3 = passwordDeriveBytes.GetBytes(keySize / 8);
		CipherAlgorithm algorithm = new CipherAlgorithm();
		algorithm.Mode = CipherMode.CBC;
		byte[] array = null;
		using (ICryptoTransform cryptoTransform = algorithm.CreateEncryptor(bytes3, rgbIV))
		{
			using MemoryStream memoryStream = new MemoryStream();
			using CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
			cryptoStream.Write(bytes2, 0, bytes2.Length);
			// Writes the final block; without it ToArray would miss the last block of ciphertext.
			cryptoStream.FlushFinalBlock();
			array = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
		}
		passwordDeriveBytes.Dispose();
		algorithm.Clear();
		return Convert.ToBase64String(array);
	}

	public static string Decrypt(string cipherText, string password, string salt, string hashAlgorithm, int iterations, string initVector, int keySize)
	{
		if (string.IsNullOrEmpty(cipherText))
		{
			return string.Empty;
		}
		byte[] rgbIV = Encoding.ASCII.GetBytes(initVector);
		byte[] bytes = Encoding.ASCII.GetBytes(salt);
		// Input that is not valid Base64 throws FormatException here.
		byte[] array = Convert.FromBase64String(cipherText);
		PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(password, bytes, hashAlgorithm, iterations);
		byte[] bytes2 = passwordDeriveBytes.GetBytes(keySize / 8);
		CipherAlgorithm algorithm = new CipherAlgorithm();
		algorithm.Mode = CipherMode.CBC;
		// The plaintext is never longer than the ciphertext, so a buffer of that length suffices;
		// num tracks how much was actually produced.
		byte[] array2 = new byte[array.Length];
		int num = 0;
		using (ICryptoTransform cryptoTransform = algorithm.CreateDecryptor(bytes2, rgbIV))
		{
			using MemoryStream stream = new MemoryStream(array);
			using CryptoStream cryptoStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Read);
			int read;
			// Read may return fewer bytes than asked, so the loop continues until it returns 0.
			while ((read = cryptoStream.Read(array2, num, array2.Length - num)) > 0)
			{
				num += read;
			}
			stream.Close();
			cryptoStream.Close();
		}
		passwordDeriveBytes.Dispose();
		algorithm.Clear();
		return Encoding.UTF8.GetString(array2, 0, num);
	}
}
