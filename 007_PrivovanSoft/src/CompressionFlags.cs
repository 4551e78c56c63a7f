/*
 * Combinable compression options; CLASSF shares value one with NORTC, so the two test identically.
 */
using System;

[Flags]
internal enum CompressionFlags
{
	CLASSIC = 0,
	NORTC = 1,
	NOEOL = 2,
	BYTEALIGN = 4,
	WORDALIGN = 8,
	CLASSF = 1
}
