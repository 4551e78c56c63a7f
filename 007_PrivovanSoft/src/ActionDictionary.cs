/*
 * Wraps a dictionary node as an action object and reads or writes its target under the Symbol.eg
 * key, where the target is held either as a NodeList2 built from an ActionTarget or as a string
 * value. Wrappers are obtained through ElementExtensions2.GetOrCreate with a factory for a new
 * instance, and CreateDefault seeds a fresh dictionary with Symbol.GS set to Symbol.Tn before
 * wrapping it.
 */
using System;

internal sealed class ActionDictionary : TypedObjectBase
{
	internal new static ActionDictionary CreateFromNode(HashDictionary pdfDict)
	{
		return ElementExtensions2.GetOrCreate(pdfDict, () => new ActionDictionary(pdfDict));
	}

	internal static ActionDictionary CreateDefault()
	{
		HashDictionary yH = HashDictionary.CreateDefault();
		yH[Symbol.GS] = Symbol.Tn;
		return ActionDictionary.CreateFromNode(yH);
	}

	private ActionDictionary(HashDictionary pdfDict)
		: base(pdfDict)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ActionKind GetNodeKind()
	{
		return ActionKind.Action;
	}

	public ActionTarget GetTarget()
	{
		// Yields null when the entry is missing or holds a name or string instead of a list, so
		// callers that accept either form must also try GetTargetName.
		if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.eg, true, Array.Empty<ValueKind>()) is NodeList2 qH))
		{
			return null;
		}
		return ActionTarget.Z(qH);
	}

	public void SetTarget(ActionTarget pdfMatrix)
	{
		if (pdfMatrix == null)
		{
			throw new ArgumentNullException("pdfMatrix");
		}
		ElementExtensions2.AsYhElement(this)[Symbol.eg] = ((DeferredBase)pdfMatrix).GetOrCreateResult().WithReadOnly(false);
	}

	public string GetTargetName()
	{
		VisitableNode jH = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.eg, true, Array.Empty<ValueKind>());
		if (jH is StringValue cr)
		{
			return cr.ToString();
		}
		// A Symbol entry returns that symbol's GetEmpty(); any other kind, including a list
		// target, gives null.
		return (jH as Symbol)?.GetEmpty();
	}

	public void SetTargetName(string pdfMatrix)
	{
		if (pdfMatrix == null)
		{
			throw new ArgumentNullException("pdfMatrix");
		}
		ElementExtensions2.AsYhElement(this)[Symbol.eg] = StringValue.Z(pdfMatrix);
	}

	public ActionTarget CreateTarget(RotatedElement position, ActionOptions angle, double?[] skew)
	{
		ActionTarget er2 = ActionTarget.mle();
		er2.Z(position);
		er2.Z(angle, skew);
		SetTarget(er2);
		return er2;
	}
}
