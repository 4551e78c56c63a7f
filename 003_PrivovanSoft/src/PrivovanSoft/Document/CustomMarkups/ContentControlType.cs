using System;

namespace PrivovanSoft.Document.CustomMarkups
{
    /// <summary>
    /// Enumeration of Content Control types.
    /// </summary>
    public enum ContentControlType
    {
        /// <summary>
        /// A Content Control of Type: Bibliography.
        /// </summary>
        Bibliography,

        /// <summary>
        /// Undocumented members keep their place in the implicit numbering, so reordering any
        /// member shifts every value after it.
        /// </summary>
        BuildingBlockGallery,

        /// <summary>
        /// A Content Control of Type: CheckBox.
        /// </summary>
        CheckBox,

        Citation,

        /// <summary>
        /// A Content Control of Type: ComboBox.
        /// </summary>
        ComboBox,

        /// <summary>
        /// A Content Control of Type: Date.
        /// </summary>
        Date,

        /// <summary>
        /// Also a content control type, numbered by its position like the rest.
        /// </summary>
        DocPartObj,

        /// <summary>
        /// A Content Control of Type: DropDownList.
        /// </summary>
        DropDownList,

        Equation,

        Group,

        /// <summary>
        /// A Content Control of Type: Picture.
        /// </summary>
        Picture,

        /// <summary>
        /// A Content Control of Type: Plain Text.
        /// </summary>
        PlainText,

        /// <summary>
        /// RepeatingSectionItem follows it and is a separate type, so the two must stay distinct
        /// values.
        /// </summary>
        RepeatingSection,

        RepeatingSectionItem,

        /// <summary>
        /// A Content Control of Type: Rich Text.
        /// </summary>
        RichText
    }
}
