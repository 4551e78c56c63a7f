using PrivovanSoft.Document;
namespace PrivovanSoft.Document.MailMerging
{
    /// <summary>
    /// Class for supporting mail merge operation.
    /// You should implement this interface in your own class in order to provide data access to <see cref="DocumentCore"/>.
    /// </summary>
    internal interface IMailMergeDataSource
    {
        /// <summary>
        /// Move current record pointer to next record.
        /// </summary>
        /// <returns>Return true if new record exists.</returns>
        bool MoveNext();

        /// <summary>
        /// Try get value from current record.
        /// </summary>
        /// <param name="fieldName">Name of field.</param>
        /// <param name="value">Readable object.</param>
        /// <returns>Return true if value exists.</returns>
        bool TryGetValue(string fieldName, out object value);

        /// <summary>
        /// Get relation with another data source.
        /// </summary>
        /// <param name="tableName">Ather data source name. This name is realation name.</param>
        /// <returns>New data source for specifed relation.</returns>
        IMailMergeDataSource GetChildDataSource(string tableName);

        /// <summary>
        /// Get data source name.
        /// </summary>
        string Name {get;}
    }
}
