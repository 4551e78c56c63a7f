/*
 * Enums for TIFF-related settings: field data types, planar layout, chroma siting, ink, sample and
 * corner choices.
 */
using System;

internal enum ColorMode
{
    RAW = 0,
    RGB = 1,
}

[Flags]
internal enum ChunkFlags
{
    /// <summary>
    /// UNKNOWN is -1, which has every bit set, so testing it for any flag reports that flag
    /// present, e.g. UNKNOWN &amp; FILLBITS = 4.
    /// </summary>
    UNKNOWN = -1,
    ENCODING2D = 1,
    UNCOMPRESSED = 2,
    FILLBITS = 4,
}

internal enum ChromaPosition
{
    CENTERED = 1,
    COSITED = 2,
}

internal enum PlanarConfig
{
    UNKNOWN = 0,
    CONTIG = 1,
    SEPARATE = 2,
}

internal enum TiffFieldType : short
{
    NOTYPE = 0,
    /// <summary>
    /// ANY shares the value 0 with NOTYPE, so the two cannot be told apart at run time.
    /// </summary>
    ANY = 0,
    BYTE = 1,
    ASCII = 2,
    SHORT = 3,
    LONG = 4,
    RATIONAL = 5,
    SBYTE = 6,
    UNDEFINED = 7,
    SSHORT = 8,
    SLONG = 9,
    SRATIONAL = 10,
    FLOAT = 11,
    DOUBLE = 12,
    IFD = 13,
    LONG8 = 16,
    SLONG8 = 17,
    IFD8 = 18,
}

internal enum ResampleMode
{
    NONE = 1,
    HORIZONTAL = 2,
    FLOATINGPOINT = 3,
}

internal enum InkMode
{
    CMYK = 1,
    MULTIINK = 2,
}

internal enum NumericKind
{
    UINT = 1,
    INT = 2,
    IEEEFP = 3,
    VOID = 4,
    COMPLEXINT = 5,
    COMPLEXIEEEFP = 6,
}

internal enum CornerPosition
{
    TOPLEFT = 1,
    TOPRIGHT = 2,
    BOTRIGHT = 3,
    BOTLEFT = 4,
    LEFTTOP = 5,
    RIGHTTOP = 6,
    RIGHTBOT = 7,
    LEFTBOT = 8,
}
