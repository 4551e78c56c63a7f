/*
 * Wraps a dictionary whose text lives under nU as a hex-format string, encoded and decoded through
 * the codec from CMapType.Z; GetNodeKind reports it as Named.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class NameValue : TypedObjectBase
{
	private NameValue(HashDictionary dictionary)
		: base(dictionary)
	{
	}

	[SpecialName]
	public override ActionKind GetNodeKind()
	{
		return ActionKind.Named;
	}

	public string GetText()
	{
		// A missing nU entry falls back to StringValue.bth before decoding.
		return EncodingExtensions.GetString((ICodec)CMapType.Z(), DictionaryChain.GetValueOrDefault<StringValue>(ElementExtensions2.AsYhElement(this), Symbol.nU, StringValue.bth).jlh());
	}

	public void SetText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			// Null and empty text are both rejected with ArgumentNullException.
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747926));
		}
		ElementExtensions2.AsYhElement(this)[Symbol.nU] = StringValue.Z(EncodingExtensions.GetBytes((ICodec)CMapType.Z(), text), StringFormat.Hexadecimal);
	}

	internal static NameValue CreateFromNode(HashDictionary dictionary)
	{
		return ElementExtensions2.GetOrCreate<NameValue>(dictionary, () => new NameValue(dictionary));
	}

	internal static NameValue CreateNew()
	{
		HashDictionary dictionary = HashDictionary.CreateDefault();
		// New dictionaries get GS set to nU before they are wrapped.
		dictionary[Symbol.GS] = Symbol.nU;
		return CreateFromNode(dictionary);
	}
}
