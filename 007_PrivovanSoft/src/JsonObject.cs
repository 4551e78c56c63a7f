/*
 * Object node that keeps its child values in a string-keyed dictionary. It serializes them as
 * "key":value pairs, using each child's own ToString and a pooled StringBuilder.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class JsonObject : ValueNode
{
	public JsonObject()
	{
	}

	public override ValueNode this[string key]
	{
		get
		{
			ValueNode value;
			// A missing key leaves value null, so the getter returns null instead of throwing; a
			// null key fails at key.ToString().
			this.entries.TryGetValue(key.ToString(), out value);
			return value;
		}
		set
		{
			this.entries[key] = value;
		}
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder().Append('{');
		// Records whether an entry has been written, so commas fall only between entries; an empty
		// object prints as {}.
		bool flag = false;
		foreach (KeyValuePair<string, ValueNode> keyValuePair in this.entries)
		{
			if (flag)
			{
				stringBuilder.Append(',');
			}
			stringBuilder.Append('"').Append(keyValuePair.Key).Append('"');
			stringBuilder.Append(':').Append(keyValuePair.Value.ToString());
			flag = true;
		}
		return BuilderPool.ReturnBuilder(stringBuilder.Append('}'));
	}

	private readonly Dictionary<string, ValueNode> entries = new Dictionary<string, ValueNode>();
}
