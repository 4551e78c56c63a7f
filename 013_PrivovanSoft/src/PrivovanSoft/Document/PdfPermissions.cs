using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Specifies in what ways a user can change a PDF document.
    /// </summary>
    [Flags]
    internal enum PdfPermissions
    {
        /// <summary>
        /// All changes are prohibited when the document is opened by some user. 
        /// </summary>
        DisallowAll = 0,

        /// <summary>
        /// All changes are allowed when the document is opened by any user. 
        /// </summary>
        AllowAll = 65535,

        /// <summary>
        /// User can extract/copy document contents, except of encryption and some text attributes. 
        /// </summary>
        ContentCopy = 16,

        /// <summary>
        /// User can extract/copy document contents only for reading by a text reader, without encryption and some text attributes, but also with formatting.
        /// </summary>
        ContentCopyForAccessibility = 512,

        /// <summary>
        /// User can change document's contents with a various forms of manipulations.
        /// </summary>
        ModifyContents = 8,

        /// <summary>
        /// User can add/modify/remove annotations, fill in form fields and, if ModifyContents flag is set, too, can change this forms structure. 
        /// </summary>
        ModifyAnnotations = 32,

        /// <summary>
        /// User can add/modify/remove annotations, fill in form fields.
        /// </summary>
        FillIn = 256,

        /// <summary>
        /// User can insert, rotate and/or delete pages or add bookmarks.
        /// </summary>
        DocumentAssembly = 1024,

        /// <summary>
        /// User can print document contents with low resolution.
        /// </summary>
        Printing = 4,

        /// <summary>
        /// User can print document contents with high resolution.
        /// </summary>
        HighResolutionPrinting = 2052
    }
}
