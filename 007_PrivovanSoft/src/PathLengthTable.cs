/*
 * Yields the running horizontal position after each glyph token of the text operands from Key(),
 * scaled by the font size and the lvm() factor.
 */
using System.Collections;
using System.Collections.Generic;


internal sealed class PathLengthTable : StyledObject2
{
    internal IEnumerable<double> MeasureText()
    {
        var font = GetStyleAccessor().kkq().Z(out double num2);
        if (font == null)
        {
            yield break;
        }
        // A size of zero is treated as 1 so widths still advance.
        if (num2 == 0.0)
        {
            num2 = 1.0;
        }
        double num = 0.0;
        VisitableNode operand = NodeFactory2.Z(Key());
        IEnumerable<VisitableNode> operands = operand is StringValue single ? new VisitableNode[] { single } : (NodeList2)operand;
        foreach (var TJ in operands)
        {
            if (!(TJ is StringValue proj))
            {
                if (TJ is NumericValue tJValue)
                {
                    // A number subtracts value/1000 of the size without yielding: 250 at size 10
                    // with lvm() equal to 1 subtracts 2.5.
                    num += -tJValue.GetEmpty() / 1000.0 * num2 * GetStyleAccessor().kkq().lvm();
                }
                continue;
            }

            foreach (TextToken item2 in font.JsFgZ(proj))
            {
                num += item2.Width() * num2 * GetStyleAccessor().kkq().lvm();
                yield return num;
                double spacing = item2.IsSpaceRun() ? GetStyleAccessor().kkq().lvl() : 0.0;
                num += (GetStyleAccessor().kkq().lvk() + spacing) * GetStyleAccessor().kkq().lvm();
            }
        }
    }
}
