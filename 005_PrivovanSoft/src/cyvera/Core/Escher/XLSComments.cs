/*
 * Keeps the comments of one sheet in an ordered list plus a hash keyed by cell, and creates
 * comment objects lazily from the drawing's text boxes. Hash(row, col) checks the cache first and,
 * on a miss, asks the drawing for a text box at that cell and adds a comment for it, so callers
 * get null only when neither exists. List positions are exposed 1-based. The cut and copy
 * operations keep the list, the hash and, for cuts, the drawing in step.
 */
using System;
using System.Collections;

using cyvera.Formula;
using cyvera.Core.Escher.ChartEnum;

using System.Runtime.CompilerServices;


namespace cyvera.Core.Escher
{
    public class XLSComments
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XLSComments(MSODrawing drawing)
        {
            _drawing = drawing;
            _comments = new ArrayList();
            _hashComment = new Hashtable();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal XLSComment Add(MSOShapeTextBox mSOTBoxobj)
        {
            XLSComment comment = new XLSComment(mSOTBoxobj);

            _comments.Add(comment);
            AddHash(comment);

            return comment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal XLSComment FindHash(int row, int col)
        {
            // Hashtable returns null for a missing key, so a cell with no cached comment yields
            // null.
            return (XLSComment)_hashComment[OffsetToHash(row, col)];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddHash(XLSComment comment)
        {
            // A second comment at the same cell replaces the first in the hash, while both stay in
            // the list.
            _hashComment[OffsetToHash(comment.Row, comment.Column)] = comment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelHash(int row, int col)
        {
            _hashComment.Remove(OffsetToHash(row, col));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string OffsetToHash(int row, int col)
        {
            // Each coordinate becomes six zero-padded lowercase hex digits, so row 5, column 10
            // gives the key "00000500000a"; the fixed width keeps different cells from sharing a
            // key.
            return String.Format("{0:x6}{1:x6}", row, col);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal XLSComment Hash(int row, int col)
        {
            XLSComment result = FindHash(row, col);
            if (result == null)
            {
                MSOShapeTextBox textbox = _drawing.FindTextBox(row, col);

                if (textbox != null)
                    result = Add(textbox);
            }
            return result;
        }

        /// <summary>
        /// Gets the count of comments (notes) within a sheet of a workbook
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _comments.Count;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CutFromTo(int rowFrom, int colFrom, int rowTo, int colTo)
        {
            int count = Count;
            if (count > 0)
            {
                // Walks indexes from Count down to 1 so that RemoveAt does not shift entries not
                // yet visited; each match in the inclusive rectangle is dropped from the list, the
                // hash and the drawing's text boxes.
                for (int i = count; i > 0; i--)
                {
                    XLSComment comment = this[i];
                    if (comment.Row >= rowFrom && comment.Row <= rowTo && comment.Column >= colFrom && comment.Column <= colTo)
                    {
                        _comments.RemoveAt(i - 1);
                        DelHash(comment.Row, comment.Column);
                        _drawing.RemoveTextBox(comment.GetTextBox());
                        comment = null;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CopyRange(int rowFrom, int colFrom, int rowTo, int colTo, int rowDelta, int colDelta)
        {
            // Moves the comments inside the inclusive rectangle by the given deltas; the list
            // order and the drawing are left as they are.
            ArrayList indexes = new ArrayList();
            int count = Count;
            if (count > 0)
            {
                for (int i = count; i > 0; i--)
                {
                    XLSComment comment = this[i];
                    if (comment.Row >= rowFrom && comment.Row <= rowTo && comment.Column >= colFrom && comment.Column <= colTo)
                    {
                        indexes.Add(i);
                        DelHash(comment.Row, comment.Column);
                    }
                }
            }
            // All matching keys are removed before any new key is added, because list order is
            // unrelated to cell order. In a single pass, a comment moved onto a cell whose own
            // comment is processed later would lose its new key to that comment's DelHash.
            if (indexes.Count > 0)
            {
                for (int j = 0; j < indexes.Count; j++)
                {
                    XLSComment comment = this[(int)indexes[j]];
                    comment.SetRow(comment.Row + rowDelta);
                    comment.SetColumn(comment.Column + colDelta);
                    AddHash(comment);
                }
            }
        }



        public XLSComment this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                XLSComment result = null;

                // Valid indexes run from 1 to Count; 0 or anything past Count returns null instead
                // of throwing.
                if (index > 0 && index <= Count)
                {
                    result = (XLSComment)_comments[index - 1];
                }

                return result;
            }
        }

        private MSODrawing _drawing;
        private ArrayList _comments;
        private Hashtable _hashComment;
    }
}
