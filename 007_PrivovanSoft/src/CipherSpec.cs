/*
 * Immutable value that pairs a cipher algorithm with a key size in bits, with four preset pairs
 * for AES and RC4. Equality, hashing and the == and != operators all compare both fields. Two
 * specs built separately with the same algorithm and size therefore match, and they work as the
 * same dictionary key.
 */
using System;

internal struct CipherSpec : IEquatable<CipherSpec>
{
  private readonly CipherMode algorithm;
  private readonly int keySize;

  public CipherSpec(CipherMode algorithm, int keySize)
  {
    this.algorithm = algorithm;
    this.keySize = keySize;
  }

  public static readonly CipherSpec Aes128 = new CipherSpec(CipherMode.AES, 128);
  public static readonly CipherSpec Aes256 = new CipherSpec(CipherMode.AES, 256);
  public static readonly CipherSpec Rc4With128 = new CipherSpec(CipherMode.RC4, 128);
  public static readonly CipherSpec Rc4With40 = new CipherSpec(CipherMode.RC4, 40);

  public readonly CipherMode GetAlgorithm() => this.algorithm;

  public readonly int GetKeySize() => this.keySize;

  /// <summary>
  /// Both fields must match; for example Aes128 and Rc4With128 share a key size but are unequal
  /// because their algorithms differ.
  /// </summary>
  public bool Equals(CipherSpec other) => this.GetAlgorithm().Equals(other.GetAlgorithm()) && this.GetKeySize() == other.GetKeySize();

  public override bool Equals(object obj) => obj is CipherSpec && this.Equals((CipherSpec) obj);

  /// <summary>
  /// Hashes both fields so that equal specs always produce the same hash.
  /// </summary>
  public override int GetHashCode() => HashCombiner.Combine(new int[] { this.GetAlgorithm().GetHashCode(), this.GetKeySize().GetHashCode() });

  public override string ToString() => string.Format(EmbeddedStrings.GetString(-1351781600), this.GetAlgorithm().ToString(), this.GetKeySize());

  public static bool operator ==(CipherSpec left, CipherSpec right) => left.Equals(right);

  public static bool operator !=(CipherSpec left, CipherSpec right) => !left.Equals(right);
}
