using System;

/// <summary>
/// Band
/// </summary>
internal sealed class Band
{
    //band offset
    public int Offset;
    /// <summary>
    /// Length and Flags carry no stated range or validation.
    /// </summary>
    public int Length;
    public int Flags;
    //band data
    public byte[] Data;
    public int Index;

    public Band()
    {

    }
}
