/*
 * Context carried through rendering. Clone makes a shallow memberwise copy, so a copy's fields can
 * be changed while the objects they refer to stay shared.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class RenderState
    {
        public PaginatorOptions Options;

        public DocumentCore Document;

        public Page Page;

        public TableCellFrame TableCell;

        public Section Section;

        public AutoUpdateFields AutoUpdateFields;

        public bool IsHeaderOrFooter;
        
        public bool IsShape;
        
        public RenderState Clone()
        {
            return (RenderState)base.MemberwiseClone();
        }
    }
}
