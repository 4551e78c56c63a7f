/*
 * Converts style value nodes into doubles, integers, strings, matrices and generic struct values.
 * Each converter first tries its own node type, then unwraps a one-element fy list to element 0,
 * then an IWrapper whose YyFgZ() is non-null. It recurses, so nested lists and wrappers are peeled
 * until something matches. Anything else, including a null node, gets a fixed default.
 */
using System;


/// <summary>
/// Adapters for get type.
/// </summary>
internal static class ValueExtensions
{
    public static double ToDouble(this INode node)
    {
        if (node is Length2 length && (byte)length.GetUnit() == 0)
        {
            return length.GetValue();
        }
        if (node is cR number)
        {
            return number.Z();
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToDouble();
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToDouble();
        }
        return 0;
    }
    public static double ToDoubleAt(this INode node, IRenderOptions options, AggregateKind kind)
    {
        if (node is Length2 length && (byte)length.GetUnit() != 0)
        {
            return length.ToPixels(options, kind);
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToDoubleAt(options, kind);
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToDoubleAt(options, kind);
        }
        // A KeyedHandler<Length2> is checked only after the list and wrapper cases, and its held
        // length is converted the same way.
        if (node is KeyedHandler<Length2> handler)
        {
            return handler.Z().ToPixels(options, kind);
        }
        return 0;
    }

    public static double ToLength(this INode node)
    {
        if (node is CssTime time && (byte)time.GetUnit() != 0)
        {
            return time.ToSeconds();
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToLength();
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToLength();
        }
        return 0;
    }

    public static double ToAngle(this INode node)
    {
        if (node is Dimension dimension && (byte)dimension.Unit() != 0)
        {
            return dimension.ValueInPoints();
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToAngle();
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToAngle();
        }
        return 0;
    }

    public static double ToPercent(this INode node)
    {
        if (node is Angle angle && angle.jlq() != 0)
        {
            return angle.Z();
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToPercent();
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToPercent();
        }
        return 0;
    }

    public static double ToWeight(this INode node)
    {
        if (node is Measure measure && measure.GetUnit() != 0)
        {
            return measure.GetNormalizedValue();
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToWeight();
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToWeight();
        }
        return 0;
    }

    public static int ToInt32(this INode node)
    {
        if (node is Color2 color)
        {
            return color.GetPacked();
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToInt32();
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToInt32();
        }
        // A node that is not a color, null included, yields the packed black value rather than 0,
        // so a missing color cannot be told apart from real black.
        return Color2.Black.GetPacked();
    }

    public static string ToStringValue(this INode node)
    {
        if (node is StringValueNode text)
        {
            return text.Value();
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToStringValue();
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToStringValue();
        }
        // Unlike the numeric converters, a miss yields null, so callers must check the result.
        return null;
    }

    public static Matrix4x4 ResolveFor(this INode node, IRenderOptions options)
    {
        if (node is IStyleConverter converter)
        {
            return converter.Convert(options);
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ResolveFor(options);
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ResolveFor(options);
        }
        // A miss gives null here as well.
        return null;
    }

    public static int ToInteger(this INode node)
    {
        // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
        return (int)node.ToDouble();
    }

    public static bool ToBoolean(this INode node)
    {
        // This goes through the truncated integer, so 0.5 becomes 0 and reads as false, while -1.2
        // becomes -1 and reads as true.
        return node.ToInteger() != 0;
    }

    public static T ToValue<T>(this INode node) where T : struct, IComparable
    {
        if (node is KeyedHandler<T> handler)
        {
            return handler.Z();
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].ToValue<T>();
        }
        if (node is IWrapper wrapper && wrapper.YyFgZ() != null)
        {
            return wrapper.YyFgZ().ToValue<T>();
        }
        // A miss gives default(T), which is zero for numeric types and the zero value for an enum.
        return default;
    }

    public static bool IsNamed(this INode node, string name)
    {
        // A StringKey is compared by its text against name through StringUtil.u.
        if (node is StringKey key && StringUtil.u(key.GetText(), name))
        {
            return true;
        }
        // Compares the runtime type's generic definition against the open generic type, so
        // any closed keyed handler matches.
        if (node != null && node.GetType().IsGenericType && node.GetType().GetGenericTypeDefinition() == typeof(KeyedHandler<>) && StringUtil.u(node.K9FgZ(), name))
        {
            return true;
        }
        if (node is fy list && list.fyFgZ() == 1)
        {
            return list[0].IsNamed(name);
        }
        // A null node fails every check and returns false.
        return node is IWrapper wrapper && wrapper.YyFgZ() != null && wrapper.YyFgZ().IsNamed(name);
    }
}
