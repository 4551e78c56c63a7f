/*
 * Paginates a document once, during construction, and exposes the result as a read-only list of
 * DocumentPage wrappers numbered from zero in page order. GetElementFrames lazily gathers frames
 * of the requested element types, page by page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using PrivovanSoft.Document.Pagination;
using PrivovanSoft.Document.Pdf.Writer;

namespace PrivovanSoft.Document
{
    internal sealed partial class DocumentPaginator
    {
        private readonly ReadOnlyCollection<DocumentPage> documentPages;

        internal DocumentPaginator(DocumentCore doc, PaginatorOptions options, int newThreadSize)
        {
            Paginator paginator = new Paginator(doc, options, newThreadSize);
            // Pagination runs on its own thread, but Join makes the constructor wait until it
            // finishes, so Pages is complete once construction returns; newThreadSize goes to
            // Paginator unchanged.
            Thread paginatorThread = new Thread(paginator.Paginate);
            paginatorThread.Start();
            paginatorThread.Join();
            var dpages = new List<DocumentPage>();
            foreach (var p in paginator.Pages)
                dpages.Add(new DocumentPage(p, dpages.Count));
            this.documentPages = new ReadOnlyCollection<DocumentPage>(dpages);
        }

        public ReadOnlyCollection<DocumentPage> Pages
        {
            get { return this.documentPages; }
        }

        /// <summary>
        /// Gets document element frames.
        /// </summary>
        public IEnumerable<ElementFrame> GetElementFrames(params ElementType[] types)
        {
            // Deferred: nothing is read until the caller enumerates, and frames come in page
            // order.
            foreach (var page in this.documentPages)
                foreach (var elmPartition in page.Page.GetElementFramesInternal(types))
                    yield return elmPartition;
        }
    }
}
