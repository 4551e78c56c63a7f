/*
 * Holds two free-form strings, a title and a description, with no validation: any value, including
 * null, is stored and returned as given.
 */
namespace PrivovanSoft.Document.Tables
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    internal sealed class TableMetadata
    {
        #region Fields

        private string description;
        private string title;

        #endregion Fields

        /// <exclude/>
        public TableMetadata()
        {
        }

        #region Public Properties


        public string Description
        {
            get { return description; }
            set { description = value; }
        }


        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        #endregion Public Properties
    }
}
