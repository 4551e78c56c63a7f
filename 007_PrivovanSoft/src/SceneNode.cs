/*
 * Wraps a HashDictionary and registers itself as that dictionary's owner. Rotation and the
 * Symbol.e2 and Symbol.bg arrays are resolved from this node or from the dictionaries that
 * DictionaryChain.WalkParents yields. CreateFromNode builds a NodeCollection2 or a RotatedElement,
 * depending on the node's Symbol.IU name.
 */
using System.Linq;

internal abstract class SceneNode : DeferredBase
{
	private HashDictionary dictionary;
	
	internal abstract SceneNode Duplicate(Document4 document, bool deep);
	
	private protected SceneNode(HashDictionary dictionary)
	{
		this.dictionary = dictionary;
		this.dictionary.Owner(this);
	}
	
	internal override TreeNodeBase GetOrCreateResult()
	{
		return dictionary;
	}
	
	public NodeCollection2 GetParent()
	{
		HashDictionary parent = DictionaryChain.GetTypedValue(dictionary, Symbol.My, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
		if (parent == null)
		{
			return null;
		}
		return (NodeCollection2)CreateFromNode(parent);
	}
	
	/// <summary>
	/// Uses this node's Symbol.kS number if present, otherwise asks the parent recursively, and
	/// returns 0 when none is found.
	/// </summary>
	public int GetRotation()
	{
		IntegerValue rotation = DictionaryChain.GetResolvedValue(dictionary, Symbol.kS, true, new ValueKind[] { ValueKind.Number }) as IntegerValue;
		if (rotation != null)
		{
			return rotation.GetEmpty();
		}
		if (GetParent() != null)
		{
			return GetParent().GetRotation();
		}
		return 0;
	}
	
	public void SetRotation(int rotation)
	{
		// Any multiple of 90 passes, including -90 or 450, because C# % keeps the sign and 450 %
		// 90 is 0; 45 is rejected.
		if (rotation % 90 != 0)
		{
			throw ExceptionFactory.ArgumentFormattedAlt(new object[] { EmbeddedStrings.GetString(-1352025634) });
		}
		dictionary[Symbol.kS] = IntegerValue.Create(rotation);
	}
	
	public BoundingBox GetCropBox()
	{
		NodeList2 box;
		// Only a RotatedElement treats a missing Symbol.e2 array as an error; other nodes return
		// null.
		if (this is RotatedElement)
		{
			box = DictionaryChain.WalkParents(dictionary, true)
				.Select(node => (NodeList2)DictionaryChain.GetResolvedValue(node, Symbol.e2, true, new ValueKind[] { ValueKind.Array }))
				.FirstOrDefault(entry => entry != null);
			if (box == null)
			{
				throw KeyedDefinition.CreateDefault(dictionary, Symbol.e2, new ValueKind[] { ValueKind.Array });
			}
			return BoundingBox.FromHandle(box);
		}
		NodeList2 inherited = DictionaryChain.WalkParents(dictionary, true)
			.Select(node => (NodeList2)DictionaryChain.GetResolvedValue(node, Symbol.e2, true, new ValueKind[] { ValueKind.Array }))
			.FirstOrDefault(entry => entry != null);
		if (inherited == null)
		{
			return null;
		}
		return BoundingBox.FromHandle(inherited);
	}
	
	public void SetCropBox(BoundingBox box)
	{
		// A null box removes the entry from this node's own dictionary only, so a value found
		// through WalkParents on another dictionary can still be returned by the getter.
		if (box == null)
		{
			dictionary.Remove(Symbol.e2);
			return;
		}
		ElementExtensions2.AsYhElement(this)[Symbol.e2] = NodeKeyExtensions.AssignKeyToNode(box.GetOrCreateResult(), GetOrCreateResult().ValidateWritable()).WithReadOnly(false);
	}
	
	public BoundingBox GetMediaBox()
	{
		NodeList2 box = DictionaryChain.WalkParents(dictionary, true)
			.Select(node => (NodeList2)DictionaryChain.GetResolvedValue(node, Symbol.bg, true, new ValueKind[] { ValueKind.Array }))
			.FirstOrDefault(entry => entry != null);
		if (box != null)
		{
			return BoundingBox.FromHandle(box);
		}
		// With no Symbol.bg array found, the result comes from GetCropBox, so it can be null or,
		// for a RotatedElement, throw.
		return GetCropBox();
	}
	
	public void SetMediaBox(BoundingBox box)
	{
		if (box == null)
		{
			dictionary.Remove(Symbol.bg);
			return;
		}
		ElementExtensions2.AsYhElement(this)[Symbol.bg] = NodeKeyExtensions.AssignKeyToNode(box.GetOrCreateResult(), GetOrCreateResult().ValidateWritable()).WithReadOnly(false);
	}
	
	public void SetMediaBoxRect(double left, double bottom, double right, double top)
	{
		SetMediaBox(BoundingBox.FromBounds(left, bottom, right, top));
	}
	
	public void SetMediaBoxSize(double first, double second)
	{
		SetMediaBox(BoundingBox.FromSize(new Size2D2(first, second)));
	}
	
	public void SetCropBoxRect(double left, double bottom, double right, double top)
	{
		SetCropBox(BoundingBox.FromBounds(left, bottom, right, top));
	}
	
	public void SetCropBoxSize(double first, double second)
	{
		SetCropBox(BoundingBox.FromSize(new Size2D2(first, second)));
	}
	
	internal static SceneNode CreateFromNode(HashDictionary node)
	{
		// The Symbol.IU entry is required and must be a name; any value other than Symbol.Cy or
		// Symbol.zL throws.
		Symbol type = (Symbol)DictionaryChain.GetResolvedRequiredValue(node, Symbol.IU, new ValueKind[] { ValueKind.Name });
		if (type.Equals(Symbol.Cy))
		{
			return NodeCollection2.Z(node);
		}
		if (type.Equals(Symbol.zL))
		{
			return RotatedElement.CreateFromNode(node);
		}
		throw KeyedDefinition.CreateRoot(node, Symbol.IU, type, new ValueKind[] { ValueKind.Name });
	}
}
