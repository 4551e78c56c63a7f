/*
 * Exposes the x elements found under a search root as an HTML form controls collection, keeping
 * those that ElementFilterContext.xjy accepts with root set to the first argument. When no second
 * element is given, the search starts at the owner document's document element. controls is a lazy
 * LINQ query, so Length, both indexers and enumeration run the traversal and filter again on each
 * use and reflect the current tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AngleSharp.Common;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;

internal sealed partial class FormControlCollection : IHtmlFormControlsCollection
{
    private readonly IEnumerable<x> controls;

    public x this[int msf] => controls.GetItemByIndex(msf);

    IHtmlElement IHtmlCollection<IHtmlElement>.this[int msf] => this[msf];

    /// <summary>
    /// The string indexer resolves by id through GetById.
    /// </summary>
    IHtmlElement IHtmlCollection<IHtmlElement>.this[string msg] => GetById(msg);
    /// <summary>
    /// Count() enumerates the whole query, so this costs a full traversal on each call.
    /// </summary>
    public int Length => controls.Count();

    public x GetById(string msh)
    {
        return controls.GetElementById(msh);
    }

    public FormControlCollection(IElement msi, IElement msj = null)
    {
        var context = new ElementFilterContext();
        context.root = msi;
        msj = msj ?? msi.Owner.DocumentElement;
        controls = msj.GetNodes<x>(true, null).Where(context.xjy);
    }

    public IEnumerator<x> Enumerate() => controls.GetEnumerator();

    IEnumerator<IHtmlElement> IEnumerable<IHtmlElement>.GetEnumerator() => controls.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => controls.GetEnumerator();

    private sealed partial class ElementFilterContext
    {
        public IElement root;
    }
}
