/*
 * Represents a cubic-bezier timing function by two control points, (x1, y1) and (x2, y2). The five
 * static presets let CssTimingFunction output a keyword when the points match one of them exactly.
 * Any other curve is written as FunctionName with the four values, which ControlPoints supplies as
 * unitless Length2 nodes, joined by a separator string.
 */
using System;
using System.Collections.Generic;

internal sealed class CubicBezierEasing : EasingBase, IAxisLike, INode, IEquatable<CubicBezierEasing>
{
    private readonly double x1;
    private readonly double y1;
    private readonly double x2;
    private readonly double y2;

    public CubicBezierEasing(double x1, double y1, double x2, double y2)
    {
        this.x1 = x1;
        this.y1 = y1;
        this.x2 = x2;
        this.y2 = y2;
    }

    /// <summary>
    /// These presets are compared by value in CssTimingFunction, so changing their numbers changes
    /// which curves get a keyword.
    /// </summary>
    public static readonly CubicBezierEasing Ease = new CubicBezierEasing(0.25, 0.1, 0.25, 1d);
    public static readonly CubicBezierEasing EaseIn = new CubicBezierEasing(0.42, 0d, 1d, 1d);
    public static readonly CubicBezierEasing EaseOut = new CubicBezierEasing(0d, 0d, 0.58, 1d);
    public static readonly CubicBezierEasing EaseInOut = new CubicBezierEasing(0.42, 0d, 0.58, 1d);
    public static readonly CubicBezierEasing Linear = new CubicBezierEasing(0d, 0d, 1d, 1d);

    public string FunctionName
    {
        get
        {
            return CharSets.CubicBezierName;
        }
    }

    public INode[] ControlPoints
    {
        get
        {
            // Builds a new array on each call, in x1, y1, x2, y2 order.
            return new INode[]
            {
                new Length2(x1, Length2.MeasureUnit.None),
                new Length2(y1, Length2.MeasureUnit.None),
                new Length2(x2, Length2.MeasureUnit.None),
                new Length2(y2, Length2.MeasureUnit.None)
            };
        }
    }

    public string CssTimingFunction
    {
        get
        {
            // Checked in this order using exact double equality, so (0.25, 0.1, 0.25, 0.9999) does
            // not match Ease and falls through to the function form.
            if (Equals(Ease))
            {
                return EasingNames.Ease;
            }
            if (Equals(EaseIn))
            {
                return EasingNames.EaseIn;
            }
            if (Equals(EaseOut))
            {
                return EasingNames.EaseOut;
            }
            if (Equals(EaseInOut))
            {
                return EasingNames.EaseInOut;
            }
            if (Equals(Linear))
            {
                return EasingNames.Linear;
            }
            // For example, (0.1, 0.2, 0.3, 0.4) matches no preset and is written as the function
            // name with those four values.
            return StringUtil.CssFunction(FunctionName, QueryExtensions.JoinDescriptions<INode>((IEnumerable<INode>)ControlPoints, EmbeddedStrings.GetString(-1352013694)));
        }
    }

    public double X1()
    {
        return x1;
    }

    public double Y1()
    {
        return y1;
    }

    public double X2()
    {
        return x2;
    }

    public double Y2()
    {
        return y2;
    }

    public bool Equals(CubicBezierEasing other)
    {
        // Compares all four coordinates with ==. The other instance must not be null, because its
        // fields are read directly.
        return x1 == other.x1 && x2 == other.x2 && y1 == other.y1 && y2 == other.y2;
    }
}
