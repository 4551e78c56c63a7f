/*
 * Reads and writes an optional six-number matrix on a dictionary-backed element, and picks a
 * concrete subtype from a required number.
 */
using System.Collections.Generic;

internal abstract class ValueNode2 : PageElement
{
    private protected ValueNode2(HashDictionary node)
        : base(node)
	{
	}

    public Matrix2D GetRoot()
	{
		if (ElementExtensions2.AsYhElement(this)[Symbol.o0] is NodeList2 numbers)
		{
			return Matrix2D.FromNumbers(numbers);
		}
		return Matrix2D.Identity();
	}

    public void Payload(Matrix2D matrix)
	{
		// The identity matrix is stored by removing the entry, which GetRoot reads back as
		// identity.
		if (matrix == Matrix2D.Identity())
		{
			ElementExtensions2.AsYhElement(this).Remove(Symbol.o0);
		}
		else
		{
			// The six numbers are written in the order M11, M12, M21, M22, OffsetX, OffsetY.
			ElementExtensions2.AsYhElement(this)[Symbol.o0] = NodeList2.FromArray(new NumericValue[] { NumericValue.FromDouble(matrix.M11()), NumericValue.FromDouble(matrix.M12()), NumericValue.FromDouble(matrix.M21()), NumericValue.FromDouble(matrix.M22()), NumericValue.FromDouble(matrix.OffsetX()), NumericValue.FromDouble(matrix.OffsetY()) });
		}
	}

	internal static ValueNode2 FromNode(HashDictionary node)
	{
		IntegerValue val = (IntegerValue)DictionaryChain.GetResolvedRequiredValue(node, Symbol.Iy, new ValueKind[1] { ValueKind.Number });
		// A value of 1 builds a PageLayout2 and 2 builds an EdgeListValue; any other number throws
		// the error made by KeyedDefinition.CreateRoot.
		return val.GetEmpty() switch
		{
			1 => PageLayout2.FromNode(node), 
			2 => EdgeListValue.Z(node), 
			_ => throw KeyedDefinition.CreateRoot(node, Symbol.Iy, val, new ValueKind[1] { ValueKind.Number }), 
		};
	}
}
