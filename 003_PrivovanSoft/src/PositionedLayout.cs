/*
 * A KD built from an AD source, whose nmFgZ override passes the ayo and ayp values of u to Z.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class PositionedLayout : KD
{
    public PositionedLayout(AD source) : base(source)
    {
    }
    public override void nmFgZ()
    {
        this.Z(this.u.ayo, this.u.ayp);
    }
}
