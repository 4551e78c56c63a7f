using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Shapes2D;
using PrivovanSoft.Document.Shapes3D;
using PrivovanSoft.Document.MsDoc;
using PrivovanSoft.Document.Fields;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Lets a format look up a property it does not set directly through its owner, and reach the
    /// document.
    /// </summary>
    public interface IFormatResolving
    {
        DocumentCore GetDocument();
        TResult TryResolve<TResult>(Format format, ResolveMethod<TResult> caller, params object[] p);
        Boolean? ToggleTryResolve(Format format, ResolveMethod<Boolean?> caller, params object[] p);
    }
}
