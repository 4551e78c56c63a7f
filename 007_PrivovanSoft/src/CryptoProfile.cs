/*
 * Keeps a name and five byte arrays of fixed length, each read and written only through
 * CompoundDocument helpers given that length.
 */
using System.Security.Cryptography;

internal class CryptoProfile
{
    private string name;

    private byte[] key;

    private byte[] nonce;

    private byte[] hash;

    private byte[] seal;

    private byte[] code;

    /// <summary>
    /// Stores the name as given, without the checks the Name setter applies.
    /// </summary>
    internal CryptoProfile(string name)
    {
        this.name = name;
    }

    public string Name()
    {
        return this.name;
    }

    public void Name(string value)
    {
        if (value == null || value.Length == 0)
            throw new ProcessingException2(EmbeddedStrings.GetString(-1351747823));
        // Names of 1 to 31 characters pass; null, empty, or 32 characters and more throw
        // ProcessingException2.
        if (value.Length > 31)
            throw new ProcessingException2(EmbeddedStrings.GetString(-1351747804));

        this.name = value;
    }

    /// <summary>
    /// Lengths passed to the helpers: 16 for the key, 4 for nonce and code, 8 for hash and seal.
    /// </summary>
    internal byte[] Key()
    {
        return CompoundDocument.ArrayOrNew(this.key, 16);
    }

    /// <summary>
    /// Getter and setter of each array pass the same length, so changing one length means changing
    /// both.
    /// </summary>
    internal void Key(byte[] value)
    {
        CompoundDocument.AssignChecked(value, 16, ref this.key);
    }

    internal byte[] Nonce()
    {
        return CompoundDocument.ArrayOrNew(this.nonce, 4);
    }

    internal void Nonce(byte[] value)
    {
        CompoundDocument.AssignChecked(value, 4, ref this.nonce);
    }

    internal byte[] Hash()
    {
        return CompoundDocument.ArrayOrNew(this.hash, 8);
    }

    internal void Hash(byte[] value)
    {
        CompoundDocument.AssignChecked(value, 8, ref this.hash);
    }

    internal byte[] Seal()
    {
        return CompoundDocument.ArrayOrNew(this.seal, 8);
    }

    internal void Seal(byte[] value)
    {
        CompoundDocument.AssignChecked(value, 8, ref this.seal);
    }

    internal byte[] Code()
    {
        return CompoundDocument.ArrayOrNew(this.code, 4);
    }

    internal void Code(byte[] value)
    {
        CompoundDocument.AssignChecked(value, 4, ref this.code);
    }
}
