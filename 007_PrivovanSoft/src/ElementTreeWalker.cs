/*
 * Lazily turns a sequence of chg elements into copies. It recurses into the children of iky and
 * ikz elements, deep-copies iku, ila, ilb and ilc, turns ild into either a copy or a single-space
 * qr, and skips every other kind. Each copy then takes on its source's format value.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class ElementTreeWalker : bou, axi
{
    public IEnumerable<chg> erx(IEnumerable<chg> elements, bool flatten)
    {
        foreach (chg element in elements)
        {
            chg copy;
            switch (element.erw())
            {
                case rf.iky:
                    foreach (chg child in erx(((auy)element).aftl(), flatten))
                    {
                        yield return child;
                    }
                    // Continuing here skips the format step for the container itself, because its
                    // children were already yielded with their own formats.
                    continue;
                case rf.ikz:
                    foreach (chg child in erx(((dnv)element).aihk(), flatten))
                    {
                        yield return child;
                    }
                    continue;
                case rf.ild:
                    // Only when flatten is false and zsv() is 3 is the ild element copied; for
                    // example, with flatten true it always becomes a qr holding a space.
                    if (!flatten && ((czb)element).zsv() == (dna)3)
                    {
                        copy = element.wcp(true);
                    }
                    else
                    {
                        copy = new qr(this.ozx(), ' ');
                    }
                    break;
                case rf.iku:
                case rf.ila:
                case rf.ilb:
                case rf.ilc:
                    copy = element.wcp(true);
                    break;
                default:
                    continue;
            }
            clx sourceFormat = element.__n8ea841ab31d3a47ce5cad0d6();
            // Sources without a format leave the copy's format untouched; otherwise the copy's
            // format gets iio() and then the source's xap() value.
            if (sourceFormat != null)
            {
                clx copyFormat = copy.__n8ea841ab31d3a47ce5cad0d6();
                copyFormat.iio();
                copyFormat.xap(sourceFormat.xap());
            }
            yield return copy;
        }
    }
}
