/*
 * The contract for an HTML input element. It steps its value up or down by a count, selects all of
 * its text, sets a selection range with a direction, and reports whether it is overridden.
 */
#nullable disable
[DomName("HTMLInputElement")]
internal interface IInputElement : StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity {
 [DomName("stepUp")]
 void StepUp(int count);

 [DomName("stepDown")]
 void StepDown(int count);

 bool IsOverridden();

 [DomName("select")]
 void SelectAll();

 [DomName("setSelectionRange")]
 void SetSelection(int start, int end, string direction);
}
