namespace PrivovanSoft.Document.MailMerging
{
    /// <summary>
    /// This interface represents a data source to provide tabular data for a MailMergeDataTable.
    /// The way of using it is similar to a forward-only read-only data reader such
    /// as the SQLDataReader of ADO.NET.
    /// </summary>
    public interface IMailMergeDataSource
    {
        /// <summary>
        /// Queries and retrieves the next record of data.
        /// </summary>
        /// <returns>True if successful, false if there aren't any more records.</returns>
        bool MoveNext();

        /// <summary>
        /// Retrieves a data field value by its name.
        /// </summary>
        /// <returns>True if successful, false if no data field value exist for the given name.</returns>
        bool TryGetValue(string valueName, out object value);

        /// <summary>
        /// Returns child data source according to its name.
        /// </summary>
        IMailMergeDataSource GetChildDataSource(string sourceName);

        /// <summary>
        /// Name of the data source
        /// </summary>
        string Name { get; }
    }
}
