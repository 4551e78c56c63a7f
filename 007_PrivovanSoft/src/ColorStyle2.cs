/*
 * Views an annotation dictionary through AsYhElement and reads and writes its keys. Symbol.ng
 * holds either an array, read by GetColor as an ActionTarget, or a string or name, read by
 * GetColorName. Because both share that key, setting one replaces the other. The mode is stored as
 * a name under Symbol.Wn and mapped to YI values. CreateDefault builds a new dictionary with fixed
 * keys, mode and border settings. Clone starts from that default, attaches it to the target
 * document and then copies the source's values with CopyFrom.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ColorStyle2 : ClonedObject
{
	[System.Runtime.CompilerServices.SpecialName]
	public override KeyType Kind()
	{
		return KeyType.Annotation;
	}

	public StateAccessor Document()
	{
		return (StateAccessor)(object)fre;
	}

	public ActionTarget GetColor()
	{
		// Only an array value is wrapped, so a string or name color makes this return null.
		NodeList2 val = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.ng, true) as NodeList2;
		if (val != null)
		{
			return ActionTarget.Z(val);
		}
		return null;
	}

	public void SetColor(ActionTarget color)
	{
		if (color == null)
		{
			// Clearing ng also drops any color name, because both are stored under the same key.
			ElementExtensions2.AsYhElement(this).Remove(Symbol.ng);
		}
		else
		{
			ElementExtensions2.AsYhElement(this)[Symbol.ng] = ((DeferredBase)color).GetOrCreateResult().WithReadOnly(false);
		}
	}

	public string GetColorName()
	{
		VisitableNode val = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.ng, true);
		// An array value falls through both checks and gives null here.
		if (val is StringValue text)
		{
			return text.ToString();
		}
		if (val is Symbol name)
		{
			return name.GetEmpty();
		}
		return null;
	}

	public void SetColorName(string name)
	{
		// An empty name is treated like null and removes the key, discarding any color array
		// stored there as well.
		if (string.IsNullOrEmpty(name))
		{
			ElementExtensions2.AsYhElement(this).Remove(Symbol.ng);
		}
		else
		{
			ElementExtensions2.AsYhElement(this)[Symbol.ng] = StringValue.Z(name);
		}
	}

	public AnnotationList Elements()
	{
		return hzz;
	}

	public YI GetMode()
	{
		Symbol mode = (Symbol)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Wn, true, new ValueKind[1] { ValueKind.Name });
		// A missing key and Mx both read as SH, which is why SetMode(SH) removes the key instead
		// of writing Mx.
		if (mode == null || Symbol.Mx.Equals(mode))
		{
			return YI.SH;
		}
		if (Symbol.G2.Equals(mode))
		{
			return YI.dfi;
		}
		if (Symbol.UL.Equals(mode))
		{
			return YI.NSRh;
		}
		if (Symbol.fL.Equals(mode))
		{
			return YI.VSRh;
		}
		// Any other stored name reads as OSNc, and SetMode rejects OSNc, so such a value cannot be
		// written back through SetMode.
		return YI.OSNc;
	}

	public void SetMode(YI mode)
	{
		if (mode == YI.OSNc)
		{
			throw ExceptionFactory.NotSupportedFormatted(new object[2] { EmbeddedStrings.GetString(-1352114257), EmbeddedStrings.GetString(-1351749568) });
		}
		if (mode == YI.SH)
		{
			ElementExtensions2.AsYhElement(this).Remove(Symbol.Wn);
			return;
		}
		// Every value that reaches this switch other than dfi and NSRh falls to the default. For
		// example, SetMode(VSRh) writes fL, and GetMode maps fL back to VSRh.
		switch (mode)
		{
		case YI.dfi:
			ElementExtensions2.AsYhElement(this)[Symbol.Wn] = Symbol.G2;
			break;
		case YI.NSRh:
			ElementExtensions2.AsYhElement(this)[Symbol.Wn] = Symbol.UL;
			break;
		default:
			ElementExtensions2.AsYhElement(this)[Symbol.Wn] = Symbol.fL;
			break;
		}
	}

	public DynamicList<Rectangle> Options()
	{
		return this.u;
	}

	public ActionTarget CreateColor(RotatedElement element, ActionOptions options, double?[] values)
	{
		ActionTarget target = ActionTarget.mle();
		target.Z(element);
		target.Z(options, values);
		SetColor(target);
		return target;
	}

	private protected override void CopyFrom(ClonedObject source)
	{
		base.CopyFrom(source);
		// ValidateWritable returns each node's document, and the two results decide whether extra
		// data can be shared or the elements must be rebuilt.
		Document4 document = ((ClonableNode)ElementExtensions2.AsYhElement(this)).ValidateWritable();
		if (document == ((ClonableNode)ElementExtensions2.AsYhElement(source)).ValidateWritable())
		{
			// The x dictionary is reused only when both nodes belong to the same document.
			if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.x, true, new ValueKind[1] { ValueKind.Dictionary }) is HashDictionary extra)
			{
				ElementExtensions2.AsYhElement(this)[Symbol.x] = extra.WithReadOnly(true);
			}
		}
		else
		{
			// Across documents, only elements of kinds u, C and D are rebuilt in the copy;
			// elements of other kinds are not carried over.
			foreach (TypedObjectBase item in ((ColorStyle2)source).Elements())
			{
				switch (item.GetNodeKind())
				{
				case ActionKind.u:
				{
					ActionDictionary action = (ActionDictionary)item;
					if (string.IsNullOrEmpty(action.GetTargetName()))
					{
						// An action with no target name still gets a paragraph, using a fixed
						// embedded text.
						Elements().AddParagraph(EmbeddedStrings.GetString(-1351749525));
					}
					else
					{
						Elements().AddParagraph(action.GetTargetName());
					}
					break;
				}
				case ActionKind.C:
					Elements().AddCheckBox(((ContentItem2)item).GetText());
					break;
				case ActionKind.D:
					Elements().AddComboBox(((NameValue)item).GetText());
					break;
				}
			}
		}
		// Only a string value under ng is copied; a name or array value there leaves the copy's ng
		// unchanged.
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.ng, true) is StringValue text)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.ng] = text;
		}
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Wn, true, new ValueKind[1] { ValueKind.Name }) is Symbol mode)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Wn] = mode;
		}
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.SL, true, new ValueKind[1] { ValueKind.Dictionary }) is HashDictionary dictionary)
		{
			// SL and dR are given keys in the copy's document before they are stored.
			ElementExtensions2.AsYhElement(this)[Symbol.SL] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)dictionary, document).WithReadOnly(false);
		}
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.dR, true, new ValueKind[1] { ValueKind.Array }) is NodeList2 list)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.dR] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)list, document).WithReadOnly(false);
		}
	}

	/// <summary>
	/// The copy starts from CreateDefault, then takes the source's values; keys absent in the
	/// source keep the defaults, except the mode, which keeps the source's default mode.
	/// </summary>
	internal override ClonedObject Clone(Document4 document)
	{
		fre.u();
		ColorStyle2 copy = CreateDefault();
		((ClonableNode)ElementExtensions2.AsYhElement(copy)).GetEmpty().ApplyValue(document);
		copy.CopyFrom(this);
		// Suppose the source has no Wn key, so GetMode reads SH. The copy holds G2 from
		// CreateDefault, and CopyFrom copies only names that are present. SetMode(SH) removes that
		// key so the copy also reads SH.
		if (GetMode() == YI.SH)
		{
			copy.SetMode(YI.SH);
		}
		return copy;
	}

	internal static ColorStyle2 Wrap(HashDictionary node)
	{
		return ElementExtensions2.GetOrCreate<ColorStyle2>(node, () => new ColorStyle2(node));
	}

	internal static ColorStyle2 CreateDefault()
	{
		HashDictionary dictionary = HashDictionary.CreateDefault();
		dictionary.GetFrameOrDefault();
		dictionary[Symbol.IU] = Symbol.qA;
		dictionary[Symbol.bw] = Symbol.X0;
		ColorStyle2 style = Wrap(dictionary);
		// The default mode dfi is stored as the name G2.
		style.SetMode(YI.dfi);
		style.Document().SetOpacity(PresetVectors.b);
		style.Document().SetBorderStyleKind((AlignmentKind2)1);
		style.Document().SetBorderDash(DashPatterns.Solid);
		style.Document().SetBorderWidth(0.0);
		return style;
	}
}
