using System;
using System.Text;
using System.Runtime.CompilerServices;
using cyvera.Formula;

namespace cyvera.Core
{
    /// <summary>
    /// This writes cell values as delimited text, one line per range row. Fields are wrapped in
    /// double quotes when needed.
    /// </summary>
    public class CSVExport
    {
        /// <summary>
        /// value separator.
        /// </summary>
        private string _ValueSeparator;
        /// <summary>
        /// separator of new line.
        /// </summary>
        private string _RowSeparator;

        private System.Text.Encoding _TextEncoding;

        /// <summary>
        /// Both constructors set this to the double quote, so the quote character never varies.
        /// </summary>
        private char _Delimiter;
        /// <summary>
        /// Initialize Instance
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public CSVExport()
        {
            this._ValueSeparator = ",";
            this._RowSeparator = Environment.NewLine;
            // On .NET Framework, Encoding.Default is the system ANSI code page, so the output
            // bytes depend on the machine's settings.
            this._TextEncoding = System.Text.Encoding.Default;
            this._Delimiter = '\"';
        }
        /// <summary>
        /// Initialize Instance.
        /// </summary>
        /// <param name="ValueSeparator">they are used to separate each field in output.</param>
        /// <param name="RowSeparator">they are used to separate each record in output.</param>
        /// <param name="TextEncoding">encoding of output.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public CSVExport(string ValueSeparator, string RowSeparator, System.Text.Encoding TextEncoding)
        {
            this._ValueSeparator = ValueSeparator;
            this._RowSeparator = RowSeparator;
            this._TextEncoding = TextEncoding;
            this._Delimiter = '\"';
        }

        /// <summary>
        /// Export used range of worksheet to CSV file.
        /// </summary>
        /// <param name="worksheet">worksheet to export.</param>
        /// <param name="Filename">name of .CSV file.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public int Export(IWorksheet worksheet, string Filename)
        {
            int n = -1;
            // FileMode.Create truncates an existing file, and FileShare.None locks it until the
            // export ends.
            using (System.IO.FileStream fs = new System.IO.FileStream(Filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
            {
                n = Export(worksheet, fs);
            }
            return n;
        }
        /// <summary>
        /// Export worksheet range to CSV file.
        /// </summary>
        /// <param name="range">range to export.</param>
        /// <param name="Filename">name of .CSV file</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public int Export(IRange range, string Filename)
        {
            int n = -1;
            using (System.IO.FileStream fs = new System.IO.FileStream(Filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
            {
                n = Export(range, fs);
            }
            return n;
        }
        /// <summary>
        /// Export used range of worksheet to CSV.
        /// </summary>
        /// <param name="worksheet">worksheet to export.</param>
        /// <param name="stream">output stream</param>
        /// <returns>1 on success, -1 on failure.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int Export(IWorksheet worksheet, System.IO.Stream stream)
        {
            int Rst = -1;
            // The writer is flushed but not disposed, so the caller's stream stays open.
            System.IO.StreamWriter myswExportFile = new System.IO.StreamWriter(stream, this._TextEncoding);
            // Only the used range is written, so cells outside it are left out.
            Rst = ExportRange(worksheet.UsedRange, myswExportFile);
            myswExportFile.Flush();
            return Rst;
        }
        /// <summary>
        /// Export worksheet range to CSV.
        /// </summary>
        /// <param name="range">range to export.</param>
        /// <param name="stream">output stream.</param>
        /// <returns>1 on success, -1 on failure.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public int Export(IRange range, System.IO.Stream stream)
        {
            int Rst = -1;
            System.IO.StreamWriter myswExportFile = new System.IO.StreamWriter(stream, this._TextEncoding);
            Rst = ExportRange(range, myswExportFile);
            myswExportFile.Flush();
            return Rst;
        }


        /// <summary>
        /// Export range to myswExportFile.
        /// </summary>
        /// <param name="range">range to export.</param>
        /// <param name="myswExportFile">output StreamWriter.</param>
        /// <returns>1 on success, -1 on failure.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] private int ExportRange(IRange range, System.IO.StreamWriter myswExportFile)
        {
            // After the null checks nothing sets a failure, so the result is 1 even for an empty
            // range.
            int n_SuccRow = 1;
            if (range == null) 
						return -1;
            if (myswExportFile == null) 
						return -1;
            int rows = range.Rows.Count;
            int columns = range.Columns.Count;
            for (int i = 1; i <= rows; i++)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int j = 1; j <= columns; j++)
                {
                    // Every column is written, empty cells included, so all lines carry the same
                    // number of separators.
                    CSVAppendString(range[i, j].Value, j == 1, sb);
                }
                CSVWriteLine(sb, myswExportFile);
            }
            return n_SuccRow;
        }

        /// <summary>
        /// adjust string to CSV format.
        /// </summary>
        /// <param name="value">value.</param>
        /// <returns>adjusted string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] private string CSVAdjustValue(string value)
        {
            bool quote = false;
            // A field is quoted only if it contains a space, a line break, the row separator,
            // the value separator or the quote character.
            if (value.IndexOf(" ") >= 0 ||
                    value.IndexOf('\n') >= 0 || value.IndexOf('\r') >= 0 ||
                    value.IndexOf(this._RowSeparator) >= 0 ||
                    value.IndexOf(this._ValueSeparator) >= 0 ||
                    value.IndexOf(this._Delimiter) >= 0)
                quote = true;
            if (quote)
            {
                // Quotes are doubled before wrapping, so a"b becomes "a""b".
                value = value.Replace(this._Delimiter.ToString(), string.Format("{0}{0}", this._Delimiter));
                value = string.Format("{0}{1}{0}", this._Delimiter, value);
            }
            return value;
        }

        /// <summary>
        /// adjust object value to CSV format value.
        /// </summary>
        /// <param name="value">Object</param>
        /// <returns>adjusted string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] private string CSVAdjustValue(object value)
        {
            string text = null;
            // A null cell value becomes an empty field.
            if (value == null) 
					text = String.Empty;
				else 
					text = value.ToString();
            return CSVAdjustValue(text);
        }
        /// <summary>
        /// append string value to CSV StringBuilder.
        /// </summary>
        /// <param name="value">value.</param>
        /// <param name="IfFirst">is it first field in each row.</param>
        /// <param name="sb">StringBuilder</param>
        [MethodImpl(MethodImplOptions.NoInlining)] private void CSVAppendString(object value, bool IfFirst, System.Text.StringBuilder sb)
        {
            // A separator goes before every field except the first, so no line ends with a
            // separator.
            if (IfFirst == false) 
				sb.Append(this._ValueSeparator);
            sb.Append(this.CSVAdjustValue(value));
        } 
        /// <summary>
        /// write strings value to CSV using StreamWriter. 
        /// </summary>
        /// <param name="sb">StringBuilder</param>
        /// <param name="file">StreamWriter.</param>
        [MethodImpl(MethodImplOptions.NoInlining)] private void CSVWriteLine(System.Text.StringBuilder sb, System.IO.StreamWriter file)
        {
            // The row separator ends every line, including the last.
            sb.Append(this._RowSeparator);
            file.Write(sb);
        }
    }

    
}
