/*
 * Contract for objects that resolve format properties: each exposes its document and tries to
 * resolve a value through a caller delegate, with a nullable-boolean variant for toggle
 * properties.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal interface IFormatResolving
    {
        DocumentCore GetDocument();
        TResult TryResolve<TResult>(Format format, ResolveMethod<TResult> caller, params object[] p);
        Boolean? ToggleTryResolve(Format format, ResolveMethod<Boolean?> caller, params object[] p);
    }
}
