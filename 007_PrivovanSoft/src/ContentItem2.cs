/*
 * Wraps a script action node whose text lives under Symbol.eT, either as a plain string or as a
 * dictionary read through DictionaryBackedMap. GetText accepts both forms, while SetText always
 * writes the dictionary form and rejects null or empty text.
 */
using System;

internal sealed class ContentItem2 : TypedObjectBase
{
	private ContentItem2(HashDictionary node) : base(node)
	{
	}

	public override ActionKind GetNodeKind()
	{
		return ActionKind.JavaScript;
	}

	public string GetText()
	{
		VisitableNode value = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.eT, true, ValueKind.String, ValueKind.Dictionary);
		StringValue text = value as StringValue;
		// Any value that is not a string is treated as the dictionary form.
		if (text == null)
		{
			return DictionaryBackedMap.Z((HashDictionary)(object)value).oha();
		}
		return text.ToString();
	}

	public void SetText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747913));
		}
		DictionaryBackedMap item = DictionaryBackedMap.ogw();
		item.u(text);
		ElementExtensions2.AsYhElement(this)[Symbol.eT] = ElementExtensions2.AsYhElement(item).WithReadOnly(true);
	}

	internal static ContentItem2 CreateFromNode(HashDictionary node)
	{
		return ElementExtensions2.GetOrCreate((TreeNodeBase)node, () => new ContentItem2(node));
	}

	internal static ContentItem2 CreateNew()
	{
		HashDictionary node = HashDictionary.CreateDefault();
		node[Symbol.GS] = Symbol.D0;
		return CreateFromNode(node);
	}
}
