using System.Collections.Generic;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Properties kept with a workbook: the summary properties (GetSummary) and the custom ones (GetCustom). Both
    /// are emptied whenever a document is loaded.
    /// </summary>
    internal sealed class DocumentProperties
    {
        private Dictionary<string, object> summary = new Dictionary<string, object>();
        private Dictionary<string, object> custom = new Dictionary<string, object>();

        internal Dictionary<string, object> GetSummary()
        {
            return summary;
        }

        internal Dictionary<string, object> GetCustom()
        {
            return custom;
        }
    }
}
