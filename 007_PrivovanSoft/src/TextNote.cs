/*
 * Wraps a dictionary as a script action whose text sits under eT as either a string or a
 * dictionary. Instances come only from CreateFromNode, which goes through GetOrCreate with the
 * private constructor.
 */
using System;

internal sealed class TextNote : TypedObjectBase
{
	private TextNote(HashDictionary dictionary)
		: base(dictionary)
	{
	}

	public override ActionKind GetNodeKind
	{
		get
		{
			return ActionKind.JavaScript;
		}
	}

	public string GetText()
	{
		VisitableNode value = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.eT, true, new ValueKind[2]
		{
			ValueKind.String,
			ValueKind.Dictionary
		});
		StringValue text = value as StringValue;
		// A non-string value is cast to a dictionary and read through oha().
		if (text == null)
		{
			return DictionaryBackedMap.Z((HashDictionary)value).oha();
		}
		return text.ToString();
	}

	public void SetText(string text)
	{
		// Empty text throws rather than clearing the entry.
		if (string.IsNullOrEmpty(text))
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756647));
		}
		// The text is stored as a read-only map built from it, not as a plain string, so GetText
		// reads it back through the dictionary path.
		DictionaryBackedMap map = DictionaryBackedMap.ogw();
		map.u(text);
		ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.eT] = ElementExtensions2.AsYhElement((DeferredBase)map).WithReadOnly(true);
	}

	internal static TextNote CreateFromNode(HashDictionary dictionary)
	{
		return ElementExtensions2.GetOrCreate<TextNote>(dictionary, () => new TextNote(dictionary));
	}

	internal static TextNote CreateDefault()
	{
		// A fresh dictionary gets GS set to qx and eT set to StringValue.bth before it is wrapped.
		HashDictionary dictionary = HashDictionary.CreateDefault();
		dictionary[Symbol.GS] = Symbol.qx;
		dictionary[Symbol.eT] = StringValue.bth;
		return CreateFromNode(dictionary);
	}
}
