/*
 * Defines one conditional format of a table style: a region type such as the first row or a banded
 * column, with its own character, paragraph, cell, row and table format. The owning style calls
 * InvokeMethod to read a value from the part that matches the querying format, and each part
 * points its Resolving at this object. Clone and Export rebuild the format with copies of all five
 * parts, and the collection that stores the result attaches it to its owner.
 */
namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableStyleFormat : Format, IFormatResolving
    {
        #region fields

        private CharacterFormat cf;
        private ParagraphFormat pf;
        private TableCellFormat tcf;
        private TableRowFormat trf;
        private TableFormat tf;
        private TableStyleFormatType formatType;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new instance of the <see cref="TableStyleFormat"/> class.
        /// </summary>
        public TableStyleFormat(TableStyleFormatType formatType)
        {
            // The type is stored before the parts are attached; each setter wires its part to this
            // format.
            this.formatType = formatType;
            CharacterFormat = new CharacterFormat();
            ParagraphFormat = new ParagraphFormat();
            CellFormat = new TableCellFormat();
            RowFormat = new TableRowFormat();
            TableFormat = new TableFormat();
        }

        #endregion

        #region properties

        public CharacterFormat CharacterFormat
        {
            get { return cf; }
            set
            {
                // Same steps as in every part setter: reject null, ignore the current instance,
                // clear the replaced part's Resolving, then point the new part here.
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, cf))
                    return;

                if (cf != null)
                    cf.Resolving = null;
                value.Resolving = this;
                cf = value;
            }
        }
        public ParagraphFormat ParagraphFormat
        {
            get { return pf; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, pf))
                    return;

                if (pf != null)
                    pf.Resolving = null;
                value.Resolving = this;
                pf = value;
            }
        }
        public TableCellFormat CellFormat
        {
            get { return tcf; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, tcf))
                    return;

                if (tcf != null)
                    tcf.Resolving = null;
                value.Resolving = this;
                tcf = value;
            }
        }
        public TableRowFormat RowFormat
        {
            get { return trf; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, trf))
                    return;

                if (trf != null)
                    trf.Resolving = null;
                value.Resolving = this;
                trf = value;
            }
        }
        public TableFormat TableFormat
        {
            get { return tf; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, tf))
                    return;

                if (tf != null)
                    tf.Resolving = null;
                value.Resolving = this;
                tf = value;
            }
        }
        /// <summary>
        /// The collection stores formats under the type read when they are added, so changing
        /// FormatType afterwards does not move the entry to another key.
        /// </summary>
        public TableStyleFormatType FormatType
        {
            get { return formatType; }
            set { formatType = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Clears the five parts but keeps FormatType, so the format stays in its collection slot
        /// as an empty entry.
        /// </summary>
        public override void ClearFormatting()
        {
            this.CharacterFormat.ClearFormatting();
            this.ParagraphFormat.ClearFormatting();
            this.CellFormat.ClearFormatting();
            this.RowFormat.ClearFormatting();
            this.TableFormat.ClearFormatting();
        }

        /// <summary>
        /// Equal when the region type and all five parts are equal; Resolving is not part of the
        /// comparison.
        /// </summary>
        public override bool Equals(object a)
        {
            if (!(a is TableStyleFormat))
                return false;

            if (this == a)
                return true;

            var data = (TableStyleFormat)a;
            if (FormatType != data.FormatType || !cf.Equals(data.cf) || !pf.Equals(data.pf) ||
                !tcf.Equals(data.tcf) || !trf.Equals(data.trf) || !tf.Equals(data.tf))
                return false;

            return true;
        }

        /// <summary>
        /// Returns a copy whose parts are cloned and point at the copy; the copy's own Resolving is
        /// not set here, and AddOrReplace sets it when the copy is stored.
        /// </summary>
        internal TableStyleFormat Clone()
        {
            TableStyleFormat format;
            format = new TableStyleFormat(this.FormatType);
            format.CharacterFormat = this.CharacterFormat.Clone();
            format.ParagraphFormat = this.ParagraphFormat.Clone();
            format.CellFormat = this.CellFormat.Clone();
            format.RowFormat = this.RowFormat.Clone();
            format.TableFormat = this.TableFormat.Clone();
            return format;
        }

        /// <summary>
        /// Each part is exported through the session; as in Clone, the result's own Resolving is
        /// not set here.
        /// </summary>
        internal override Format Export(ImportSession session)
        {
            TableStyleFormat format;
            format = new TableStyleFormat(this.FormatType);
            format.CharacterFormat = (CharacterFormat)this.CharacterFormat.Export(session);
            format.ParagraphFormat = (ParagraphFormat)this.ParagraphFormat.Export(session);
            format.CellFormat = (TableCellFormat)this.CellFormat.Export(session);
            format.RowFormat = (TableRowFormat)this.RowFormat.Export(session);
            format.TableFormat = (TableFormat)this.TableFormat.Export(session);
            return format;
        }
        internal override void EnforceCache()
        {
            cf.EnforceCache();
            pf.EnforceCache();
            tcf.EnforceCache();
            trf.EnforceCache();
            tf.EnforceCache();
        }

        #endregion

        #region internal members

        #region IFormatResolving

        /// <summary>
        /// Parts that resolve through this format reach its document through Document.
        /// </summary>
        DocumentCore IFormatResolving.GetDocument()
        {
            return this.Document;
        }
        /// <summary>
        /// Returns the default of T, so a part asking this format to resolve gets no value from it;
        /// lookups by region go through InvokeMethod instead.
        /// </summary>
        T IFormatResolving.TryResolve<T>(Format source, ResolveMethod<T> resolveMethod, object[] args)
        {
            return default;
        }
        /// <summary>
        /// Likewise returns null for toggle values.
        /// </summary>
        bool? IFormatResolving.ToggleTryResolve(Format source, ResolveMethod<bool?> resolveMethod, object[] args)
        {
            return default;
        }
        /// <summary>
        /// Picks the part of the same kind as source, sending any other kind to the table format,
        /// and returns what resolveMethod reports for it. Unlike TableStyle.InvokeMethod there is
        /// no fallback, and cell border queries are answered from the cell part.
        /// </summary>
        internal bool InvokeMethod<T>(Format source, ResolveMethod<T> resolveMethod,
            out T result, params object[] args)
        {
            result = default;
            Format formatObj;
            if (source is CharacterFormat)
                formatObj = cf;
            else if (source is ParagraphFormat)
                formatObj = pf;
            else if (source is TableCellFormat)
                formatObj = tcf;
            else if (source is TableRowFormat)
                formatObj = trf;
            else
                formatObj = tf;

            if (resolveMethod(formatObj, out result, args))
                return true;

            return false;
        }

        #endregion

        #endregion
    }
}
