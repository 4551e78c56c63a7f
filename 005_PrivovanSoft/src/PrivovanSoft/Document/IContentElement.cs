using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// An element that holds other elements, in one or more content collections.
    /// </summary>
    internal interface IContentElement
    {
        IEnumerable<ElementCollection> Content { get; }
    }
}
