/*
 * Passes Zw.k and flag value 6 to the base constructor, along with the optional prefix.
 */
namespace PrivovanSoft.Excel
{
    internal sealed class TypedEvent : ElementBase2
    {
        public TypedEvent(IDocumentContext document, string prefix = null) : base(document, Zw.k, prefix, (JC)6)
        {
        }
    }
}
