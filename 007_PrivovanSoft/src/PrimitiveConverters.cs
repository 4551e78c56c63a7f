/*
 * Keeps a fixed table of thirteen ValueBinding entries, one per primitive type from bool to
 * double. Each entry pairs a name and a type with three delegates: a schema-name function, a
 * parser and a formatter. All the delegates point at methods of one shared InvariantConverters
 * instance. FindByName and FindByType search the table in order and return the first match, or
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal static class PrimitiveConverters
{
	/// <summary>
	/// Holds an array, so the list has a fixed size, and its order decides which entry a search
	/// finds first.
	/// </summary>
	private static System.Collections.Generic.IList<ValueBinding> converters;

	static PrimitiveConverters()
	{
		// For bool, DateTime and string, the schema-name function returns the entry's own name id.
		// The numeric schema-name functions return either the int entry's name or the double
		// entry's name.
		converters = new ValueBinding[]
		{
			new ValueBinding(EmbeddedStrings.GetString(-1351922113), typeof(bool), new ValueFormatter(InvariantConverters.instance.BooleanSchemaName), new ValueParser(InvariantConverters.instance.ParseBoolean), new ValueFormatter(InvariantConverters.instance.FormatBoolean)),
			new ValueBinding(EmbeddedStrings.GetString(-1351922164), typeof(System.DateTime), new ValueFormatter(InvariantConverters.instance.DateTimeSchemaName), new ValueParser(InvariantConverters.instance.ParseDateTime), new ValueFormatter(InvariantConverters.instance.FormatDateTime)),
			new ValueBinding(EmbeddedStrings.GetString(-1351922126), typeof(string), new ValueFormatter(InvariantConverters.instance.StringSchemaName), new ValueParser(InvariantConverters.instance.ParseString), new ValueFormatter(InvariantConverters.instance.FormatString)),
			new ValueBinding(EmbeddedStrings.GetString(-1351977812), typeof(sbyte), new ValueFormatter(InvariantConverters.instance.SByteSchemaName), new ValueParser(InvariantConverters.instance.ParseSByte), new ValueFormatter(InvariantConverters.instance.FormatSByte)),
			new ValueBinding(EmbeddedStrings.GetString(-1351977819), typeof(byte), new ValueFormatter(InvariantConverters.instance.ByteSchemaName), new ValueParser(InvariantConverters.instance.ParseByte), new ValueFormatter(InvariantConverters.instance.FormatByte)),
			new ValueBinding(EmbeddedStrings.GetString(-1351977765), typeof(short), new ValueFormatter(InvariantConverters.instance.Int16SchemaName), new ValueParser(InvariantConverters.instance.ParseInt16), new ValueFormatter(InvariantConverters.instance.FormatInt16)),
			new ValueBinding(EmbeddedStrings.GetString(-1351977776), typeof(ushort), new ValueFormatter(InvariantConverters.instance.UInt16SchemaName), new ValueParser(InvariantConverters.instance.ParseUInt16), new ValueFormatter(InvariantConverters.instance.FormatUInt16)),
			new ValueBinding(EmbeddedStrings.GetString(-1351922146), typeof(int), new ValueFormatter(InvariantConverters.instance.Int32SchemaName), new ValueParser(InvariantConverters.instance.ParseInt32), new ValueFormatter(InvariantConverters.instance.FormatInt32)),
			new ValueBinding(EmbeddedStrings.GetString(-1351977786), typeof(uint), new ValueFormatter(InvariantConverters.instance.UInt32SchemaName), new ValueParser(InvariantConverters.instance.ParseUInt32), new ValueFormatter(InvariantConverters.instance.FormatUInt32)),
			new ValueBinding(EmbeddedStrings.GetString(-1351977732), typeof(long), new ValueFormatter(InvariantConverters.instance.Int64SchemaName), new ValueParser(InvariantConverters.instance.ParseInt64), new ValueFormatter(InvariantConverters.instance.FormatInt64)),
			new ValueBinding(EmbeddedStrings.GetString(-1351977739), typeof(ulong), new ValueFormatter(InvariantConverters.instance.UInt64SchemaName), new ValueParser(InvariantConverters.instance.ParseUInt64), new ValueFormatter(InvariantConverters.instance.FormatUInt64)),
			new ValueBinding(EmbeddedStrings.GetString(-1351977749), typeof(float), new ValueFormatter(InvariantConverters.instance.SingleSchemaName), new ValueParser(InvariantConverters.instance.ParseSingle), new ValueFormatter(InvariantConverters.instance.FormatSingle)),
			new ValueBinding(EmbeddedStrings.GetString(-1351922153), typeof(double), new ValueFormatter(InvariantConverters.instance.DoubleSchemaName), new ValueParser(InvariantConverters.instance.ParseDouble), new ValueFormatter(InvariantConverters.instance.FormatDouble))
		};
	}

	/// <summary>
	/// Linear search that returns the first entry whose name Equals the argument. A null argument
	/// matches nothing and returns null.
	/// </summary>
	public static ValueBinding FindByName(string name)
	{
		foreach (ValueBinding binding in converters)
		{
			if (binding.GetName().Equals(name))
			{
				return binding;
			}
		}

		return null;
	}

	/// <summary>
	/// Type.Equals needs the exact type, so a base type or a nullable form such as int? finds no
	/// entry. A null type returns null.
	/// </summary>
	public static ValueBinding FindByType(System.Type type)
	{
		foreach (ValueBinding binding in converters)
		{
			if (binding.GetValueType().Equals(type))
			{
				return binding;
			}
		}

		return null;
	}

	[System.Serializable]
	private sealed class InvariantConverters
	{
		/// <summary>
		/// One shared instance that is the target of every delegate in the table.
		/// </summary>
		public static readonly PrimitiveConverters.InvariantConverters instance = new PrimitiveConverters.InvariantConverters();

		public InvariantConverters()
		{ }

		internal string BooleanSchemaName(object value)
		{
			return EmbeddedStrings.GetString(-1351922113);
		}

		/// <summary>
		/// bool.Parse ignores case and surrounding white space. Other text throws FormatException,
		/// and null throws ArgumentNullException.
		/// </summary>
		internal object ParseBoolean(string text)
		{
			return bool.Parse(text);
		}

		internal string FormatBoolean(object value)
		{
			// Writes lowercase text, for example "true" or "false" for a boxed bool.
			return value.ToString().ToLowerInvariant();
		}

		internal string DateTimeSchemaName(object value)
		{
			return EmbeddedStrings.GetString(-1351922164);
		}

		internal object ParseDateTime(string text)
		{
			// The format string is embedded. With AssumeUniversal alone, the parsed UTC time is
			// returned converted to local time with Kind Local.
			return System.DateTime.ParseExact(text, EmbeddedStrings.GetString(-1351977847), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal);
		}

		internal string FormatDateTime(object value)
		{
			System.DateTime date = (System.DateTime)value;
			// A value of Unspecified kind is treated as local when converted. Formatting and then
			// parsing gives back the same instant expressed as local time.
			date = date.ToUniversalTime();
			return date.ToString(EmbeddedStrings.GetString(-1351977847), System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string StringSchemaName(object value)
		{
			return EmbeddedStrings.GetString(-1351922126);
		}

		internal object ParseString(string text)
		{
			return text;
		}

		internal string FormatString(object value)
		{
			// A null value throws NullReferenceException from ToString.
			return value.ToString();
		}

		internal string SByteSchemaName(object value)
		{
			// The unboxing cast requires a boxed sbyte. A boxed int, for example, throws
			// InvalidCastException. Negative values get the double entry's name, and all others
			// the int entry's name.
			if ((sbyte)value < 0)
			{
				return EmbeddedStrings.GetString(-1351922153);
			}

			return EmbeddedStrings.GetString(-1351922146);
		}

		internal object ParseSByte(string text)
		{
			return sbyte.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatSByte(object value)
		{
			return ((sbyte)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string ByteSchemaName(object value)
		{
			return EmbeddedStrings.GetString(-1351922146);
		}

		internal object ParseByte(string text)
		{
			return byte.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatByte(object value)
		{
			return ((byte)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string Int16SchemaName(object value)
		{
			if ((short)value < 0)
			{
				return EmbeddedStrings.GetString(-1351922153);
			}

			return EmbeddedStrings.GetString(-1351922146);
		}

		internal object ParseInt16(string text)
		{
			return short.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatInt16(object value)
		{
			return ((short)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string UInt16SchemaName(object value)
		{
			return EmbeddedStrings.GetString(-1351922146);
		}

		internal object ParseUInt16(string text)
		{
			return ushort.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatUInt16(object value)
		{
			return ((ushort)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string Int32SchemaName(object value)
		{
			if ((int)value < 0)
			{
				return EmbeddedStrings.GetString(-1351922153);
			}

			return EmbeddedStrings.GetString(-1351922146);
		}

		internal object ParseInt32(string text)
		{
			return int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatInt32(object value)
		{
			return ((int)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string UInt32SchemaName(object value)
		{
			// Values above int.MaxValue get the double entry's name. For example, 3000000000 gets
			// the double name and 7 gets the int name.
			if ((uint)value > 2147483647u)
			{
				return EmbeddedStrings.GetString(-1351922153);
			}

			return EmbeddedStrings.GetString(-1351922146);
		}

		internal object ParseUInt32(string text)
		{
			return uint.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatUInt32(object value)
		{
			return ((uint)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string Int64SchemaName(object value)
		{
			// Values outside 0 to int.MaxValue get the double entry's name. For example, -1 and
			// 2147483648 both get the double name, while 5 gets the int name.
			if ((long)value < 0L || (long)value > 2147483647L)
			{
				return EmbeddedStrings.GetString(-1351922153);
			}

			return EmbeddedStrings.GetString(-1351922146);
		}

		internal object ParseInt64(string text)
		{
			return long.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatInt64(object value)
		{
			return ((long)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string UInt64SchemaName(object value)
		{
			// Only the upper limit applies, because ulong cannot be negative.
			if ((ulong)value > 2147483647ul)
			{
				return EmbeddedStrings.GetString(-1351922153);
			}
			return EmbeddedStrings.GetString(-1351922146);
		}

		internal object ParseUInt64(string text)
		{
			return ulong.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatUInt64(object value)
		{
			return ((ulong)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string SingleSchemaName(object value)
		{
			// Every float, whatever its value, gets the double entry's name.
			return EmbeddedStrings.GetString(-1351922153);
		}

		internal object ParseSingle(string text)
		{
			return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatSingle(object value)
		{
			return ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string DoubleSchemaName(object value)
		{
			return EmbeddedStrings.GetString(-1351922153);
		}

		internal object ParseDouble(string text)
		{
			return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal string FormatDouble(object value)
		{
			return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
