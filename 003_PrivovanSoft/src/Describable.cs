/*
 * Abstract base for records that read and write themselves through binary readers and writers.
 * Each record takes its version from a RecordAttribute on the concrete type and builds a text
 * description through the overridable AppendDescription.
 */
using System;
using System.Text;
using System.Reflection;
using System.Linq;

internal abstract class Describable : IBinaryRecord
{
	public abstract void ReadFrom(System.IO.BinaryReader reader);

	public abstract void WriteTo(System.IO.BinaryWriter writer);

	/// <summary>
	/// Throws NotSupportedException when the attribute's y flag is set, and BX when the type
	/// carries no RecordAttribute.
	/// </summary>
	public virtual int GetVersion()
	{
		RecordAttribute attribute = (from o in GetType().GetCustomAttributes()
		                             where o is RecordAttribute
		                             select o).FirstOrDefault() as RecordAttribute;
		if (attribute != null)
		{
			if (attribute.y)
			{
				throw new NotSupportedException();
			}
			return attribute.C;
		}
		else
		{
			throw new BX(StringTable.Z(-1806930209) + GetType().ToString() + StringTable.Z(-1806930375));
		}
	}

	public string GetDescription()
	{
		StringBuilder stringBuilder = new StringBuilder();
		AppendDescription(stringBuilder);
		return stringBuilder.ToString();
	}

	public virtual void AppendDescription(StringBuilder builder)
	{
		builder.AppendFormat(StringTable.Z(-1807013355), GetType().Name).AppendLine();
	}
}
