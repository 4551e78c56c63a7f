/*
 * Holds the text of a literal, fixed at construction. Strings go through
 * StringUtil.ToQuotedLiteral, doubles use the invariant culture so the decimal separator is always
 * a period, and booleans pick one of two embedded strings.
 */
using System;

internal sealed class Literal : ValueNode
{
    private readonly string PyIntParam;

    public Literal(string param)
    {
        this.PyIntParam = StringUtil.ToQuotedLiteral(param);
    }

    public Literal(double param)
    {
        PyIntParam = param.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public Literal(bool param)
    {
        PyIntParam = ((param) ? EmbeddedStrings.GetString(-1352035337) : EmbeddedStrings.GetString(-1352035389));
    }

    public override string ToString()
    {
        return PyIntParam;
    }
}
