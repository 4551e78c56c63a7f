/*
 * Immutable value holding a key, an index and an owner; ToString prints the index as text with the
 * owner, or "p.End" for control keys.
 */
using System;

internal readonly struct SymbolCell
{
    private readonly int key;
    private readonly int index;
    private readonly Owner owner;

    public SymbolCell(int key, Owner owner)
    {
        // With no separate index, the index equals the key.
        this.key = this.index = key;
        this.owner = owner;
    }
    public SymbolCell(int index, int key, Owner owner)
    {
        this.index = index;
        this.key = key;
        this.owner = owner;
    }

    public int Key()
    {
        return key;
    }
    public int Index()
    {
        return index;
    }
    public Owner Owner()
    {
        return owner;
    }
    public override string ToString()
    {
        if (CharCodec.Control(Key()))
        {
            return "p.End";
        }
        // The index goes through Char32ToChars when Char32IsNumber holds; otherwise it is cast to
        // one char.
        return String.Format("{0}, '{1}'", CharCodec.Char32IsNumber(Index()) ? new string(CharCodec.Char32ToChars(Index())) : "" + (char)Index(), Owner());
    }
}
