/*
 * Lays out a whole document as a linked chain of pages. Paginate computes list items, can refresh
 * content controls, builds one FormatState shared by all pages and formats pages in order. It
 * stops when a page has nothing more to place or when the page count reaches the constructor's
 * limit, then updates automatic fields. Pages then walks the chain through Next from the first
 * page.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Pagination
{
    internal class Paginator
    {
        private DocumentCore _document;

        private PaginatorOptions _options;

        /// <summary>
        /// The most pages Paginate will format; zero formats none.
        /// </summary>
        private int _initialPageNumber;

        /// <summary>
        /// Null until Paginate runs, so Pages is empty before then.
        /// </summary>
        private Page _firstPage;

        public Paginator(DocumentCore document, PaginatorOptions options, int initialPageNumber)
        {
            _document = document;
            _options = options;
            _firstPage = null;
            _initialPageNumber = initialPageNumber;
        }

        public IEnumerable<Page> Pages
        {
            get
            {
                for (Page page = _firstPage; page != null; page = (Page)page.Next)
                    yield return page;
            }
        }



        public void Paginate()
        {
            if (_document.Sections.Count == 0)
            {
                // With no sections, a single page is created but never formatted.
                _firstPage = new Page(_document);
                return;
            }

            var listItems = _document.CalculateListItems(_options.ShowListRevisionDifferences);

            if (_options.UpdateContentControls)
            {
                var contentControls = _document.GetChildElements(true, new ElementType[] { ElementType.BlockContentControl, ElementType.InlineContentControl });
                foreach (var ctrl in contentControls)
                {
                    if (ctrl as CustomMarkups.BlockContentControl != null)
                        ((CustomMarkups.BlockContentControl)ctrl).UpdateContent();
                    else
                        ((CustomMarkups.InlineContentControl)ctrl).UpdateContent();
                }
            }

            var state = new FormatState();
            state.Options = _options;
            state.AutoUpdateFields = new AutoUpdateFields();
            state.Endnotes = new List<NoteEntry>();
            state.Document = _document;

            Page previousPage = null;
            for (var i = 0; i < _initialPageNumber; i++)
            {
                var page = new Page(_document);
                if (previousPage != null)
                    previousPage.InsertAfterSelf(page);
                else
                    _firstPage = page;
                state.Page = page;
                page.Format(state);
                previousPage = page;
                if (!page.HasFollowFragment)
                    break;
            }
            // Keeps the computed list items reachable until all pages are laid out.
            GC.KeepAlive(listItems);
            // Fields are updated only after every page exists.
            state.AutoUpdateFields.Update(this);
        }
    }
}
