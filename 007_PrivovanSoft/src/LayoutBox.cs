/*
 * Plain holder for a kind code and left, right, top, bottom and spacing values, with a text
 * rendering.
 */
using System;

internal sealed class LayoutBox
{
    /// <summary>
    /// The fields are public and mutable with no checks; ToString throws unless Kind is 0 to 4.
    /// </summary>
    public int Kind, Left, Right, Top, Bottom, Spacing;

    public LayoutBox(int pKind, int pLeft, int pRight, int pTop, int pBottom, int pSpacing)
    {
        Kind = pKind;
        Left = pLeft;
        Right = pRight;
        Top = pTop;
        Bottom = pBottom;
        Spacing = pSpacing;
    }

    public override string ToString()
    {
        var clText = EmbeddedStrings.GetString(-1351881451);
        // Kinds 3 and 4 render the same text; any other kind throws instead of printing.
        switch (this.Kind)
        {
            case 0:
                clText += EmbeddedStrings.GetString(-1351881466);
                break;
            case 1:
                clText += EmbeddedStrings.GetString(-1351881416);
                break;
            case 2:
                clText += EmbeddedStrings.GetString(-1351881428);
                break;
            case 3:
                clText += EmbeddedStrings.GetString(-1351881380);
                break;
            case 4:
                clText += EmbeddedStrings.GetString(-1351881380);
                break;
            default:
                throw new Exception(EmbeddedStrings.GetString(-1351881395));
        }
        // The horizontal pair, then the vertical pair, then the spacing are appended, with fixed
        // separators between them.
        clText += EmbeddedStrings.GetString(-1351881364) + this.Left.ToString() + EmbeddedStrings.GetString(-1352013697) + this.Right.ToString() + EmbeddedStrings.GetString(-1352013694);
        clText += EmbeddedStrings.GetString(-1351881314) + this.Top.ToString() + EmbeddedStrings.GetString(-1352013697) + this.Bottom.ToString() + EmbeddedStrings.GetString(-1352013694);
        clText += EmbeddedStrings.GetString(-1351881325) + this.Spacing.ToString();
        return clText;
    }
}
