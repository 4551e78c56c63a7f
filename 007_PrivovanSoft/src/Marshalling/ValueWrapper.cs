/*
 * Wraps a type code and an optional binary value in a ValueResult; the int constants name type
 * codes callers may pass.
 */
using System;

namespace Marshalling
{
	internal class ValueWrapper
	{
		public const int Void = 0;

		public const int Boolean = 1;

		public const int Integer = 2;

		public const int Float = 3;

		public const int Text = 5;

		public const int Bytes = 6;

		public ValueResult Wrap(int type, object reference)
		{
			bool isNull = reference == null;
			ValueResult result;
			if (isNull)
			{
				// A null reference still yields a result, carrying the type code and no FieldSpec.
				result = new ValueResult(new ValueContainer(new IntegerValue(type), (FieldSpec)null));
			}
			else
			{
				bool isBinary = reference is BinaryWrapper;
				if (!isBinary)
				{
					throw new DataException(Strings.Decode("dQBuAGsAbgBvAHcAbgAgAHIAZQBzAHAAbwBuAHMAZQAgAG8AYgBqAGUAYwB0AA=="));
				}
				BinaryWrapper wrapper = (BinaryWrapper)reference;
				SourceReader reader;
				try
				{
					// A failure while getting the bytes or opening the reader is rethrown as a
					// DataException that keeps the original as inner exception.
					reader = new BufferReader(wrapper.GetBytes());
				}
				catch (Exception ex)
				{
					throw new DataException(Strings.Decode("YwBhAG4AJwB0ACAAZQBuAGMAbwBkAGUAIABvAGIAagBlAGMAdAAuAA=="), ex);
				}
				FieldSpec spec = new FieldSpec(FieldKind.Binary, reader);
				result = new ValueResult(new ValueContainer(new IntegerValue(type), spec));
			}
			return result;
		}
	}
}
