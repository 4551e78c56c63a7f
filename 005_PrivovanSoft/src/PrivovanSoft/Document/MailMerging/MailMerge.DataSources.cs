using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace PrivovanSoft.Document.MailMerging
{
	/// <summary>
	/// The record walking of the mail merge data sources that MailMerge.cs declares: each one reads
	/// field values of its current record by name (ignoring case) and opens a named child range.
	/// Sources of a single record (a row, an object, a pair) give that record once.
	/// </summary>
	internal sealed partial class MailMerge
	{
		/// <summary>
		/// Reads a named value of one record: a dictionary entry, a column of a row, or a property.
		/// </summary>
		private static bool TryGetMember(object item, string fieldName, out object value)
		{
			value = null;
			if (item == null)
				return false;
			if (item is IMailMergeDataSource source)
				return source.TryGetValue(fieldName, out value);
			if (item is IDictionary dictionary)
			{
				foreach (DictionaryEntry entry in dictionary)
				{
					if (string.Equals(Convert.ToString(entry.Key), fieldName, StringComparison.InvariantCultureIgnoreCase))
					{
						value = entry.Value;
						return true;
					}
				}
				return false;
			}
			if (item is DataRow row)
			{
				if (!row.Table.Columns.Contains(fieldName))
					return false;
				value = row[fieldName];
				return true;
			}
			PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(fieldName, true);
			if (property == null)
				return false;
			value = property.GetValue(item);
			return true;
		}

		private static DataRelation FindRelation(DataRelationCollection relations, string tableName)
		{
			foreach (DataRelation relation in relations)
			{
				if (string.Equals(relation.RelationName, tableName, StringComparison.InvariantCultureIgnoreCase)
					|| string.Equals(relation.ChildTable.TableName, tableName, StringComparison.InvariantCultureIgnoreCase))
					return relation;
			}
			return null;
		}

		private sealed partial class MailMergeDataSource
		{
			public string Name => this.columns.Values.FirstOrDefault()?.Table.TableName ?? string.Empty;

			public bool MoveNext() => this.enumerator.MoveNext();

			public bool TryGetValue(string fieldName, out object value)
			{
				value = null;
				if (!this.columns.TryGetValue(fieldName, out DataColumn column) || !(this.enumerator.Current is DataRowView row))
					return false;
				value = row[column.ColumnName];
				return true;
			}

			public IMailMergeDataSource GetChildDataSource(string tableName)
			{
				if (!this.relations.TryGetValue(tableName, out DataRelation relation) || !(this.enumerator.Current is DataRowView row))
					return null;
				return new MailMergeDataSource(row.CreateChildView(relation));
			}
		}

		private sealed partial class MailMergeAdapter
		{
			/// <summary>
			/// The data source for any object the mail merge is given.
			/// </summary>
			internal static IMailMergeDataSource Create(object dataSource)
			{
				switch (dataSource)
				{
					case IMailMergeDataSource source: return source;
					case DataSet dataSet: return new MailMergeDataSet(dataSet);
					case DataTable table: return new MailMergeDataTable(table, table.Rows.GetEnumerator());
					case DataView view: return new MailMergeDataSource(view);
					case DataRowView rowView: return new MailMergeDataRowView(rowView);
					case DataRow row: return new MailMergeDataRow(row);
					case IDataReader reader: return new MailMergeDataReader(reader);
					case IDataRecord record: return new MailMergeDataReaderWrapper(record);
					case KeyValuePair<string, object> pair: return new MailMergeKeyAndValue(pair);
					case IEnumerable<KeyValuePair<string, object>> pairs: return new MailMergeTable(pairs);
					case ICustomTypeDescriptor descriptor: return new MailMergeCustomTypeDescriptor(descriptor);
					case IEnumerable items when !(dataSource is string) && !(dataSource is IDictionary): return new MailMergeEnumerable(items);
					default: return new MailMergeAdapter(dataSource);
				}
			}

			public string Name => this.data.GetType().Name;

			public bool MoveNext()
			{
				bool first = !this.hasData;
				this.hasData = true;
				return first;
			}

			public bool TryGetValue(string fieldName, out object value) => TryGetMember(this.data, fieldName, out value);

			public IMailMergeDataSource GetChildDataSource(string tableName) =>
				TryGetMember(this.data, tableName, out object value) && value != null ? Create(value) : null;
		}

		private sealed partial class MailMergeDataReader
		{
			public string Name => this.reader.GetSchemaTable()?.TableName ?? string.Empty;

			public bool MoveNext()
			{
				if (this.columns.Count == 0)
				{
					for (int i = 0; i < this.reader.FieldCount; i++)
						this.columns[this.reader.GetName(i)] = i;
				}
				return this.reader.Read();
			}

			public bool TryGetValue(string fieldName, out object value)
			{
				value = null;
				if (!this.columns.TryGetValue(fieldName, out int index))
					return false;
				value = this.reader.GetValue(index);
				return true;
			}

			public IMailMergeDataSource GetChildDataSource(string tableName) => null;
		}

		private sealed partial class MailMergeDataTable
		{
			public string Name => this.tableName;

			public bool MoveNext() => this.rows.MoveNext();

			public bool TryGetValue(string fieldName, out object value)
			{
				value = null;
				if (!this.columns.TryGetValue(fieldName, out DataColumn column) || !(this.rows.Current is DataRow row))
					return false;
				value = row[column];
				return true;
			}

			public IMailMergeDataSource GetChildDataSource(string tableName)
			{
				if (!this.relations.TryGetValue(tableName, out DataRelation relation) || !(this.rows.Current is DataRow row))
					return null;
				return new MailMergeDataTable(relation.ChildTable, row.GetChildRows(relation).GetEnumerator());
			}
		}

		private sealed partial class MailMergeKeyAndValue
		{
			public string Name => this.kvp.Key;

			public bool MoveNext()
			{
				bool first = !this.hasData;
				this.hasData = true;
				return first;
			}

			public bool TryGetValue(string fieldName, out object value)
			{
				bool found = string.Equals(this.kvp.Key, fieldName, StringComparison.InvariantCultureIgnoreCase);
				value = found ? this.kvp.Value : null;
				return found;
			}

			public IMailMergeDataSource GetChildDataSource(string tableName) =>
				TryGetValue(tableName, out object value) && value != null ? MailMergeAdapter.Create(value) : null;
		}

		private sealed partial class MailMergeDataSet
		{
			public string Name => this.dataSet.DataSetName;

			public bool MoveNext()
			{
				bool first = !this.hasData;
				this.hasData = true;
				return first;
			}

			public bool TryGetValue(string fieldName, out object value)
			{
				value = null;
				return false;
			}

			public IMailMergeDataSource GetChildDataSource(string tableName)
			{
				DataTable table = this.dataSet.Tables.Contains(tableName) ? this.dataSet.Tables[tableName] : null;
				return table == null ? null : new MailMergeDataTable(table, table.Rows.GetEnumerator());
			}
		}

		private sealed partial class MailMergeTable
		{
			public string Name => string.Empty;

			public bool MoveNext()
			{
				bool first = !this.hasData;
				this.hasData = true;
				return first;
			}

			public bool TryGetValue(string fieldName, out object value)
			{
				foreach (KeyValuePair<string, object> pair in this.kvps)
				{
					if (string.Equals(pair.Key, fieldName, StringComparison.InvariantCultureIgnoreCase))
					{
						value = pair.Value;
						return true;
					}
				}
				value = null;
				return false;
			}

			public IMailMergeDataSource GetChildDataSource(string tableName) =>
				TryGetValue(tableName, out object value) && value != null ? MailMergeAdapter.Create(value) : null;
		}

		private sealed partial class MailMergeDataRowView
		{
			public string Name => this.rowView.Row.Table.TableName;

			public bool MoveNext()
			{
				bool first = !this.hasData;
				this.hasData = true;
				return first;
			}

			public bool TryGetValue(string fieldName, out object value) => TryGetMember(this.rowView.Row, fieldName, out value);

			public IMailMergeDataSource GetChildDataSource(string tableName)
			{
				DataRelation relation = FindRelation(this.rowView.Row.Table.ChildRelations, tableName);
				return relation == null ? null : new MailMergeDataSource(this.rowView.CreateChildView(relation));
			}
		}

		private sealed partial class MailMergeEnumerable
		{
			public string Name => string.Empty;

			public bool MoveNext() => this.enumerator.MoveNext();

			public bool TryGetValue(string fieldName, out object value) => TryGetMember(this.enumerator.Current, fieldName, out value);

			public IMailMergeDataSource GetChildDataSource(string tableName) =>
				TryGetMember(this.enumerator.Current, tableName, out object value) && value != null ? MailMergeAdapter.Create(value) : null;
		}

		private sealed partial class MailMergeCustomTypeDescriptor
		{
			public string Name => this.typeDescriptor.GetClassName() ?? string.Empty;

			public bool MoveNext()
			{
				bool first = !this.hasData;
				this.hasData = true;
				return first;
			}

			public bool TryGetValue(string fieldName, out object value)
			{
				value = null;
				PropertyDescriptor property = this.properties.Find(fieldName, true);
				if (property == null)
					return false;
				value = property.GetValue(this.typeDescriptor.GetPropertyOwner(property));
				return true;
			}

			public IMailMergeDataSource GetChildDataSource(string tableName) =>
				TryGetValue(tableName, out object value) && value != null ? MailMergeAdapter.Create(value) : null;
		}

		private sealed partial class MailMergeDataRow
		{
			public string Name => this.row.Table.TableName;

			public bool MoveNext()
			{
				bool first = !this.hasData;
				this.hasData = true;
				return first;
			}

			public bool TryGetValue(string fieldName, out object value) => TryGetMember(this.row, fieldName, out value);

			public IMailMergeDataSource GetChildDataSource(string tableName)
			{
				DataRelation relation = FindRelation(this.row.Table.ChildRelations, tableName);
				return relation == null ? null : new MailMergeDataTable(relation.ChildTable, this.row.GetChildRows(relation).GetEnumerator());
			}
		}

		private sealed partial class MailMergeDataReaderWrapper
		{
			public string Name => string.Empty;

			public bool MoveNext()
			{
				bool first = !this.hasData;
				this.hasData = true;
				return first;
			}

			public bool TryGetValue(string fieldName, out object value)
			{
				for (int i = 0; i < this.row.FieldCount; i++)
				{
					if (string.Equals(this.row.GetName(i), fieldName, StringComparison.InvariantCultureIgnoreCase))
					{
						value = this.row.GetValue(i);
						return true;
					}
				}
				value = null;
				return false;
			}

			public IMailMergeDataSource GetChildDataSource(string tableName) => null;
		}
	}
}
