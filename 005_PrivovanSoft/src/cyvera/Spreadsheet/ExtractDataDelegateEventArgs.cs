/*
 * Carries the details of one data extraction problem to event handlers: an error code, the column
 * mapping, the worksheet row, the destination table and row index, and the value on each side.
 * Because the constructor is internal, only code in this assembly can create it. Everything is
 * fixed at construction except DataTableValue and Action, which a handler can overwrite on the
 * instance it receives.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data;
using System.Data.Common;

namespace cyvera.Spreadsheet
{
    public class ExtractDataDelegateEventArgs : System.EventArgs
    {
        private ExtractDataError errorID;
        private System.Data.Common.DataColumnMapping mapping;
        private ExcelRow excelRow;
        private System.Data.DataTable dataTable;
        private int dataTableRow;
        private object excelValue;
        private object dataTableValue;
        private ExtractDataEventAction action;

        /// <summary>
        /// Stores each argument exactly as given, with no null or range checks, so mapping,
        /// excelRow, dataTable and either value may arrive as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ExtractDataDelegateEventArgs(ExtractDataError errorID, DataColumnMapping mapping, ExcelRow excelRow, System.Data.DataTable dataTable, int dataTableRow, object excelValue, object dataTableValue, ExtractDataEventAction action)
        {
            this.errorID = errorID;
            this.mapping = mapping;
            this.excelRow = excelRow;
            this.dataTable = dataTable;
            this.dataTableRow = dataTableRow;
            this.excelValue = excelValue;
            this.dataTableValue = dataTableValue;
            this.action = action;
        }

        /// <summary>
        /// Read-only, unlike DataTableValue, so handlers can inspect the worksheet value but not
        /// replace it.
        /// </summary>
        public object ExcelValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.excelValue; }
        }

        /// <summary>
        /// One of only two setters in the class. Assigning replaces the stored object reference, so
        /// any later reader of this same instance sees the handler's value instead of the one
        /// passed to the constructor.
        /// </summary>
        public object DataTableValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.dataTableValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.dataTableValue = value; }
        }

        public ExtractDataError ErrorID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.errorID; }
        }

        public System.Data.Common.DataColumnMapping Mapping
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mapping; }
        }

        public ExcelRow WorksheetRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.excelRow; }
        }

        public System.Data.DataTable DestinationTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.dataTable; }
        }

        public int DataTableRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.dataTableRow; }
        }

        /// <summary>
        /// Writable so that a handler can choose a different ExtractDataEventAction from the one
        /// the constructor received.
        /// </summary>
        public ExtractDataEventAction Action
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.action; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.action = value; }
        }
    }
}
