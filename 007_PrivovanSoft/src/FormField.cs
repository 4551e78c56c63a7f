/*
 * A form input element built on TextFieldBase. Most getter and setter pairs read and write a keyed
 * entry through PropertyStore, while value conversion, stepping, validation and blank checks go to
 * the filter object. LoadSource builds that filter from the IValueResolver obtained for the style
 * sheet and from the string stored under PropertyKeys.x. LoadValue, ResetState and Clone all call
 * LoadSource, so it must run before any member that dereferences filter. Required state combines a
 * stored attribute with an optional in-memory override.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

internal sealed class FormField : TextFieldBase, IInputElement, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity
{
	/// <summary>
	/// Null until LoadSource runs. Label, DateValue, NumericValue, StepUp, StepDown, Validate,
	/// ApplyState and IsBlank dereference it directly, while GetMinimumValue, IsHidden and Items go
	/// through an "as" cast and so tolerate null.
	/// </summary>
	private FilterBase filter;

	/// <summary>
	/// Null means "use the stored attribute". Clone copies this value and ResetState clears it.
	/// </summary>
	private bool? requiredOverride;

	/// <summary>
	/// The next three flags live only in memory: they are not written to PropertyStore and Clone
	/// does not copy them.
	/// </summary>
	private bool marked;

	private bool markedFlag;

	private bool sealedFlag;

	public FormField(DocumentContext context, string prefix = null)
		: base(context, KeyNames.l, prefix, ElementFlags2.Focusable)
	{
	}

	/// <summary>
	/// Reads the same key that Caption writes, turning null into an empty string.
	/// </summary>
	public override string Spacing()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.I) ?? string.Empty;
	}

	public override void Caption(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.I, value, false);
	}

	public bool IsRequired()
	{
		return PropertyStore.mti((NodeBase)(object)this, PropertyKeys.Ih);
	}

	public void IsRequired(bool value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.Ih, value);
	}

	/// <summary>
	/// An override takes precedence over the stored attribute. For example, with the attribute true
	/// and RequiredOverride(false), the result is false. Without an override, the attribute
	/// decides.
	/// </summary>
	public bool IsRequiredEffective()
	{
		if (!requiredOverride.HasValue)
		{
			return IsRequired();
		}
		return requiredOverride.Value;
	}

	public void RequiredOverride(bool value)
	{
		requiredOverride = value;
	}

	/// <summary>
	/// The getter reads from the filter, while the setter writes PropertyKeys.x, which LoadSource
	/// reads. A new label therefore reaches the filter only the next time LoadValue, ResetState or
	/// Clone runs.
	/// </summary>
	public string Label()
	{
		return filter.Z();
	}

	public void Label(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.x, value, false);
	}

	public bool IsMarked()
	{
		return marked;
	}

	public void IsMarked(bool value)
	{
		marked = value;
	}

	public bool IsReadOnlyField()
	{
		return PropertyStore.mti((NodeBase)(object)this, PropertyKeys.lA);
	}

	public void IsReadOnlyField(bool value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.lA, value);
	}

	public DateTime? DateValue()
	{
		return filter.V3FgZ(((TextFieldBase)this).StFgy());
	}

	/// <summary>
	/// A null date clears the text. Any other date is turned into text by the filter.
	/// </summary>
	public void DateValue(DateTime? value)
	{
		if (!value.HasValue)
		{
			StFgC(string.Empty);
		}
		else
		{
			StFgC(filter.V3FgZ(value.Value));
		}
	}

	/// <summary>
	/// When the filter returns null for the current text, the result is NaN rather than an
	/// exception.
	/// </summary>
	public double NumericValue()
	{
		return filter.V3FgZ(((TextFieldBase)this).StFgy()) ?? double.NaN;
	}

	public void NumericValue(double value)
	{
		// Infinity is rejected before the NaN test. So +∞ throws TypeMismatch, NaN clears the
		// text, and any finite value is formatted by the filter.
		if (double.IsInfinity(value))
		{
			throw new DomException(ErrorCode2.TypeMismatch);
		}

		if (double.IsNaN(value))
		{
			StFgC(string.Empty);
		}
		else
		{
			StFgC(filter.V3FgZ(value));
		}
	}

	/// <summary>
	/// The stored value wins. Otherwise the document context supplies one, and the result is null
	/// when there is no context.
	/// </summary>
	public string Hint()
	{
		string text = PropertyStore.Z((NodeBase)(object)this, PropertyKeys.K);
		if (text != null)
		{
			return text;
		}
		DocumentContext context = mvw();
		return context?.DSFgC();
	}

	public void Hint(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.K, value, false);
	}

	/// <summary>
	/// The stored value passes through StringUtil.t first, and a null result becomes an empty
	/// string. Suffix does the same using StringUtil.M.
	/// </summary>
	public string Prefix()
	{
		return StringUtil.t(PropertyStore.Z((NodeBase)(object)this, PropertyKeys.g)) ?? string.Empty;
	}

	public void Prefix(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.g, value, false);
	}

	public string Suffix()
	{
		return StringUtil.M(PropertyStore.Z((NodeBase)(object)this, PropertyKeys.T)) ?? string.Empty;
	}

	public void Suffix(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.T, value, false);
	}

	public bool IsNumeric()
	{
		return PropertyStore.mti((NodeBase)(object)this, PropertyKeys.n);
	}

	public void IsNumeric(bool value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.n, value);
	}

	public string Placeholder()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.J) ?? string.Empty;
	}

	public void Placeholder(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.J, value, false);
	}

	public string Tooltip()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.mh);
	}

	public void Tooltip(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.mh, value, false);
	}

	/// <summary>
	/// This getter and Kind share PropertyKeys.B. Kind stores the enum's ToString() text, and the
	/// getter passes that text and Iw.Default to StringUtil.Z.
	/// </summary>
	public Iw IsLocked()
	{
		return StringUtil.Z(PropertyStore.Z((NodeBase)(object)this, PropertyKeys.B), Iw.Default);
	}

	public void Kind(Iw value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.B, value.ToString(), false);
	}

	public string GroupName()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.X);
	}

	public void GroupName(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.X, value, false);
	}

	public string Unit()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.GA);
	}

	public void Unit(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.GA, value, false);
	}

	/// <summary>
	/// Returns null unless the filter is a SegmentWriter.
	/// </summary>
	public ItemCollectionBase Items()
	{
		return (filter as SegmentWriter)?.GetItems();
	}

	/// <summary>
	/// The id stored under PropertyKeys.Oh is looked up through the document context. The result is
	/// null when there is no context or the match is not a dU.
	/// </summary>
	public dU Form()
	{
		string formId = PropertyStore.Z((NodeBase)(object)this, PropertyKeys.Oh);
		return mvw()?.bSFgZ(formId) as dU;
	}

	public string Reference()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.Zh);
	}

	public void Reference(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.Zh, value, false);
	}

	public string DefaultText()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.oA);
	}

	public void DefaultText(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.oA, value, false);
	}

	public string Pattern()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.kh);
	}

	public void Pattern(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.kh, value, false);
	}

	public int Digits()
	{
		return StringUtil.Z(PropertyStore.Z((NodeBase)(object)this, PropertyKeys.Uh), 20);
	}

	public void Digits(int value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.Uh, value.ToString(), false);
	}

	/// <summary>
	/// This getter and Format share PropertyKeys.i.
	/// </summary>
	public string IsOverridden()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.i);
	}

	public void Format(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.i, value, false);
	}

	public string Placement()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.ph);
	}

	public void Placement(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.ph, value, false);
	}

	public string Script()
	{
		return PropertyStore.Z((NodeBase)(object)this, PropertyKeys.xA);
	}

	public void Script(string value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.xA, value, false);
	}

	/// <summary>
	/// The second argument to StringUtil.Z comes from the filter when it is a ZP, and is 0
	/// otherwise. MaximumLength follows the same pattern through IsHidden.
	/// </summary>
	public int MinimumLength()
	{
		return StringUtil.Z(PropertyStore.Z((NodeBase)(object)this, PropertyKeys.V), GetMinimumValue());
	}

	public void MinimumLength(int value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.V, value.ToString(), false);
	}

	public int MaximumLength()
	{
		return StringUtil.Z(PropertyStore.Z((NodeBase)(object)this, PropertyKeys.f), IsHidden());
	}

	public void MaximumLength(int value)
	{
		PropertyStore.Z((NodeBase)(object)this, PropertyKeys.f, value.ToString(), false);
	}

	/// <summary>
	/// Returns 0 when the filter is null or is not a ZP. The int-returning IsHidden below follows
	/// the same rule.
	/// </summary>
	public int GetMinimumValue()
	{
		return (filter as ZP)?.Z() ?? 0;
	}

	public int IsHidden()
	{
		return (filter as ZP)?.u() ?? 0;
	}

	internal bool GetMarkedFlag()
	{
		return markedFlag;
	}

	internal void SetMarkedFlag(bool value)
	{
		markedFlag = value;
	}

	internal bool GetSealedFlag()
	{
		return sealedFlag;
	}

	internal void SetSealedFlag(bool value)
	{
		sealedFlag = value;
	}

	/// <summary>
	/// Rather than sharing this filter, the copy builds its own from the string this filter
	/// returns, the same string Label returns. The three in-memory flags are not carried over.
	/// </summary>
	public override ContainerNode3 Clone(DocumentContext context, bool deep)
	{
		FormField copy = (FormField)base.Clone(context, deep);
		copy.requiredOverride = requiredOverride;
		copy.LoadSource(filter.Z());
		return (ContainerNode3)copy;
	}

	/// <summary>
	/// The style sheet task is awaited first, and if it reports the save as handled, nothing else
	/// happens. The label picks the action on the item state: the EntryKind.N match awaits hUFgZ,
	/// and the EntryKind.q match starts it without waiting. Because the method is async void, its
	/// caller cannot await it.
	/// </summary>
	public override async void RunSave()
	{
		bool handled = await ((NodeBase3)this).GetStyleSheet().ConfigureAwait(continueOnCapturedContext: false);
		ItemState state = ((Node)this).StFgZ();
		if (handled)
		{
			return;
		}

		if (state != null)
		{
			string label = Label();
			if (StringUtil.Z(label, EntryKind.N))
			{
				await state.hUFgZ().ConfigureAwait(continueOnCapturedContext: false);
			}
			else if (StringUtil.Z(label, EntryKind.q))
			{
				state.hUFgZ();
			}
		}
	}

	/// <summary>
	/// Captures the item state, the label and the current text, so that SetHandle can later restore
	/// them.
	/// </summary>
	internal override H3 GetHandle()
	{
		return new H3(((Node)this).StFgZ(), Label(), ((TextFieldBase)this).StFgy());
	}

	/// <summary>
	/// The text is restored only when both the label and the item state in the handle match this
	/// field's current ones. Otherwise the handle is ignored.
	/// </summary>
	internal override void SetHandle(H3 handle)
	{
		if (StringUtil.Z(handle.C(), Label()) && StringUtil.Z(handle.Z(), ((Node)this).StFgZ()))
		{
			StFgC(handle.u());
		}
	}

	public void StepUp(int amount = 1)
	{
		filter.V3FgZ(amount);
	}

	/// <summary>
	/// Passes the negated amount, so StepDown(3) sends -3 to the filter, exactly as StepUp(-3)
	/// would.
	/// </summary>
	public void StepDown(int amount = 1)
	{
		filter.V3FgZ(-amount);
	}

	/// <summary>
	/// Always false when StFgu() is true. Otherwise the result is the negation of StFgy().
	/// </summary>
	internal bool IsEmpty()
	{
		if (!StFgu())
		{
			return !((TextFieldBase)this).StFgy();
		}

		return false;
	}

	/// <summary>
	/// The base loads first, and only then is the filter rebuilt from the stored PropertyKeys.x
	/// string.
	/// </summary>
	internal override void LoadValue()
	{
		base.LoadValue();
		string source = PropertyStore.Z((NodeBase)(object)this, PropertyKeys.x);
		this.LoadSource(source);
	}

	internal void LoadSource(string source)
	{
		filter = HostExtensions.GetEncoding<IValueResolver>(((NodeBase)this).GetStyleSheet()).ResolveValue(this, source);
	}

	/// <summary>
	/// The filter decides, given the submitter, whether this field contributes at all. Only then
	/// does it write into the builder.
	/// </summary>
	internal override void Validate(PayloadBuilder builder, StyledNode submitter)
	{
		if (filter.V3FgZ(submitter))
		{
			filter.V3FgZ(builder);
		}
	}

	internal override void ResetState()
	{
		base.ResetState();
		// Clears the override and rebuilds the filter from the stored label, so the field returns
		// to its attribute-driven state.
		requiredOverride = null;
		LoadSource(PropertyStore.Z((NodeBase)(object)this, PropertyKeys.x));
	}

	/// <summary>
	/// The filter computes its flags after the base has applied the state, and those flags are then
	/// set on the same state object.
	/// </summary>
	protected override void ApplyState(FlagSet2 state)
	{
		base.ApplyState(state);
		FilterFlags flags = filter.V3FgZ((FilterInput)(object)state);
		state.SetFlags(flags);
	}

	/// <summary>
	/// Defers to the base only when the filter's lox() is true. Otherwise the field is never
	/// reported as blank.
	/// </summary>
	protected override bool IsBlank()
	{
		if (filter.lox())
		{
			return base.IsBlank();
		}

		return false;
	}
}
