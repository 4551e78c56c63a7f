/*
 * Abstract base that keeps a DocumentProperties reference for its subclasses, along with three
 * property-set format ids that all of them share.
 */
using cyvera.Spreadsheet;
using System;
using System.Runtime.CompilerServices;

namespace Spreadsheet.DocumentSummary
{
    internal abstract class DocumentPropertiesBase
    {
        /// <summary>
        /// Format id of the Summary Information property set.
        /// </summary>
        protected static Guid SummaryInformationFormatId;

        protected static Guid DocumentSummaryFormatId;

        protected static Guid UserDefinedFormatId;

        /// <summary>
        /// Assigned by the constructor, and subclasses work through this reference.
        /// </summary>
        protected DocumentProperties properties;

        #region Methods (2)

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected DocumentPropertiesBase(DocumentProperties documentProperties)
        {
            this.properties = documentProperties;
        }
        /// <summary>
        /// Initializes static members of the <see cref="DocumentPropertiesBase"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DocumentPropertiesBase()
        {
            // The three ids are parsed from fixed strings once, when the type is first used, so
            // every subclass sees the same values.
            DocumentPropertiesBase.SummaryInformationFormatId = new Guid("{F29F85E0-4FF9-1068-AB91-08002B27B3D9}");
            DocumentPropertiesBase.DocumentSummaryFormatId = new Guid("{D5CDD502-2E9C-101B-9397-08002B2CF9AE}");
            DocumentPropertiesBase.UserDefinedFormatId = new Guid("{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
        }

        #endregion Methods
    }
}
