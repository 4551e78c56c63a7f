/*
 * Class holding an anchor mode and two SkiaSharp colors, whose equality looks at the colors only
 * as far as the mode needs them.
 */
using SkiaSharp;

internal sealed class ColorStyle3 {
    public AnchorKind Mode;
    public SKColor Start;
    public SKColor End;
    public int StartIndex = -1;
    public int EndIndex = -1;

    public ColorStyle3() {
        this.Mode = AnchorKind.Z;
        this.Start = new SKColor(0, 0, 0);
        this.End = new SKColor(255, 255, 255);
    }

    public ColorStyle3(AnchorKind mode, SKColor start, SKColor end) {
        this.Mode = mode;
        this.Start = start;
        this.End = end;
    }

    /// <summary>
    /// Mode Z ignores both colors, mode u uses only Start, and other modes use both. This matches
    /// Equals, so equal objects hash alike. StartIndex and EndIndex play no part.
    /// </summary>
    public override int GetHashCode() {
        int hash = 0;

        hash ^= this.Mode.GetHashCode();

        if( this.Mode != AnchorKind.Z ) {
            hash ^= this.Start.GetHashCode();

            if( this.Mode != AnchorKind.u ) {
                hash ^= this.End.GetHashCode();
            }
        }

        return hash;
    }

    public override bool Equals(object obj) {
        // The cast has no type check: a null argument throws NullReferenceException and any other
        // type throws InvalidCastException.
        ColorStyle3 other = ((ColorStyle3) obj);

        if( other.Mode != this.Mode )
            return false;

        if( this.Mode == AnchorKind.Z )
            return true;

        // Colors are compared through their ToString text rather than through SKColor equality.
        if( other.Start.ToString() != this.Start.ToString() )
            return false;

        if( this.Mode != AnchorKind.u && other.End.ToString() != this.End.ToString() )
            return false;

        return true;
    }//func
}
