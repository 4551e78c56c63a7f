/*
 * Defines the base for format objects that resolve their property values through an owner and an
 * optional style. A format is attached to at most one owner through Resolving, and SetStyle links
 * it to a Style, with checks that the owner and the style belong to the same document and that a
 * style is not assigned to a style. Property reads pass a ResolveMethod delegate that reports
 * whether this format holds the value itself. GetProperty and GetToggleProperty then fall back to
 * the owner, while GetDirectProperty never does.
 */
using System;

namespace PrivovanSoft.Document
{
    internal abstract class Format
    {
        /// <summary>
        /// Owner that unresolved property reads are forwarded to; null while the format is
        /// detached, which also makes Document null.
        /// </summary>
        private IFormatResolving resolving;
        protected Style _style;

        protected Format()
        {
            this.resolving = null;
            this._style = null;
        }

        /// <summary>
        /// Gets associated <see cref="IFormatResolving"/>.
        /// </summary>
        internal IFormatResolving Resolving
        {
            get { return this.resolving; }
            // Assigning null skips every check, so detaching always works; attaching to a new
            // owner needs a detach first, or the first check throws.
            set
            {
                // Validate.
                if (value != null)
                {
                    if (this.resolving != null)
                        throw new InvalidOperationException("Format is already attached to some owner.");
                    // A non-list format that already has a style may not be attached to a Style
                    // owner.
                    if (!(this is ListFormat) && value is Style && this._style!=null)
                        throw new InvalidOperationException("Based on Style property has been set. Can not attach style to another owner.");
                    if (this._style != null && this._style.Document != value.GetDocument())
                        throw new InvalidOperationException("Owner document and related Style belongs to different documents.");
                }

                // The owner is stored before EnforceCache runs, so overrides that reset caches see
                // the new owner.
                this.resolving = value;
                
                // Reset caches.
                this.EnforceCache();
            }
        }

        protected virtual void SetStyle(Style value)
        {
            // Clearing with null skips validation; a non-null style must already belong to a
            // document, and to this format's document once the format is attached.
            if (value != null)
            {
                // Validate.
                if ((!(this is ListFormat) && this.resolving is Style) || this is ListLevelFormat)
                    throw new InvalidOperationException("Can not assign Style to another Style.");
                if (this.resolving is Tables.TableStyleFormat && (this.resolving as Tables.TableStyleFormat).Document != value.Document)
                    throw new InvalidOperationException("Owner document and related Style belongs to different documents.");
                if (value.Document == null || (this.Document != null && value.Document != this.Document))
                    throw new InvalidOperationException("Style document is null or has different owner.");
            }

            this._style = value;
        }

        /// <summary>
        /// Gets associated <see cref="DocumentCore"/>.
        /// </summary>
        public DocumentCore Document
        {
            get
            {
                if (this.resolving != null)
                    return this.resolving.GetDocument();
                return null;
            }
        }

        public virtual void ClearFormatting()
        {
            this._style = null;
        }

        internal virtual void EnforceCache()
        {
        }

        /// <summary>
        /// Formats that do not override this cannot be copied to another document during import.
        /// </summary>
        internal virtual Format Export(ImportSession session)
        {
            throw new NotSupportedException();
        }

        internal T1 GetProperty<T1>(ResolveMethod<T1> code, params object[] args)
        {
            T1 prop0;
            // The delegate returns true only when this format itself holds the value, which it
            // writes to prop0; otherwise the owner resolves it, and an unattached format yields
            // default(T1).
            if (code(this, out prop0, args) == true)
                return prop0;

            if (this.resolving != null)
                return this.resolving.TryResolve<T1>(this, code, args);

            return default(T1);
        }

        internal bool? GetToggleProperty(ResolveMethod<bool?> code, params object[] args)
        {
            bool? prop0;
            if (code(this, out prop0, args) == true)
                return prop0;

            if (this.resolving != null)
                return this.resolving.ToggleTryResolve(this, code, args);

            return null;
        }

        /// <summary>
        /// Unlike GetProperty, this reads only values set on this format and never consults the
        /// owner.
        /// </summary>
        internal T1 GetDirectProperty<T1>(ResolveMethod<T1> code, params object[] args)
        {
            T1 prop0;
            if (code(this, out prop0, args) == true)
                return prop0;

            return default(T1);
        }
    }
}
