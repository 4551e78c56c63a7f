/*
 * Base for nodes whose style is read and replaced through the abstract GetCurrentStyle and
 * SetCurrentStyle. The locked and visible flags can be read internally but set only inside this
 * class. The constructor clears locked after the base constructor runs.
 */
namespace PrivovanSoft.Excel
{
    internal abstract class StyledObject : IItemNode
    {
        private bool locked;
        private bool visible;
        internal abstract N3 GetCurrentStyle();
        internal abstract void SetCurrentStyle(N3 style);
        public StyledObject(IDocumentContext document, string name, string namespaceUri, JC flags = default(JC)) : base(document, name, namespaceUri, flags)
        {
            SetLocked(false);
        }
        internal bool GetLocked()
        {
            return locked;
        }
        private void SetLocked(bool value)
        {
            locked = value;
        }
        internal bool GetVisible()
        {
            return visible;
        }
        private void SetVisible(bool value)
        {
            visible = value;
        }
    }
}
