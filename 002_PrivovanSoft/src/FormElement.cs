/*
 * Lazily yields the form's controls that take part in validation and fail CheckValidity, in the
 * order tmn().Enumerate() returns them.
 */
using System.Collections.Generic;
using AngleSharp;
using AngleSharp.Common;
using AngleSharp.Css.Dom;
using AngleSharp.Dom;
using AngleSharp.Dom.Events;
using AngleSharp.Html;
using AngleSharp.Html.Dom;
using AngleSharp.Text;

internal sealed partial class FormElement : HtmlElement, IHtmlFormElement
{
    public IEnumerable<x> GetInvalidControls()
    {
        using (var controls = tmn().Enumerate())
        {
            while (controls.MoveNext())
            {
                var control = controls.Current;
                // Controls with WillValidate false are skipped without CheckValidity being called.
                if (control.WillValidate && !control.CheckValidity())
                    yield return control;
            }
        }
    }
}
