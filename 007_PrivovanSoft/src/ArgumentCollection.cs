/*
 * Parses a command-line style argument array into name/value pairs and reads them back as strings,
 * booleans, integers or floats. ParseArguments fills the collection first; the typed getters then
 * go through GetValue, which falls back to an optional parent collection when a name is missing
 * here. Names are stored without their leading '-' or '+', and the two validation methods check
 * those stored names against allowed lists. The base NameValueCollection compares keys
 * case-insensitively by default, so '-Name' and '-name' set the same entry.
 */
using System;
using System.Collections.Specialized;
using System.Collections;

internal sealed class ArgumentCollection : NameValueCollection
{
    /// <summary>
    /// Optional fallback collection read by GetValue; null for a root collection.
    /// </summary>
    ArgumentCollection parent;

    public ArgumentCollection() { }

    public ArgumentCollection(ArgumentCollection parent)
    {
        this.parent = parent;
    }

    public ArgumentCollection Parent() => parent;

    /// <summary>
    /// A '-' flag followed by another flag or the end gets the marker GetBoolean reads as true, and
    /// a '+' flag gets the one it reads as false. A '-' flag followed by plain words takes them
    /// all, joined by single spaces. For example {"-w","10","+v","-name","a","b"} gives w="10",
    /// v=the false marker, name="a b".
    /// </summary>
    public void ParseArguments(string[] args)
    {
        // Skip leading empty strings; an array that is empty or holds only empty strings leaves
        // the collection unchanged.
        int index = -1;
        do
        {
            index++;
            if (index >= args.Length)
                return;
        } while (args[index].Length <= 0);

        char prefix = args[index][0];
        if (prefix != '-' && prefix != '+')
            throw new InvalidFormatException(EmbeddedStrings.GetString(-1351897092) + args[index]);
        // A first argument such as '-5' is rejected, because later a '-' or '+' followed by a
        // digit counts as a value, not as a flag.
        if (args[index].Length >= 2 && char.IsDigit(args[index][1]))
            throw new InvalidFormatException(EmbeddedStrings.GetString(-1351897592) + args[index]);

        System.Text.StringBuilder value = new System.Text.StringBuilder();
        while (index < args.Length)
        {
            if (args[index].Length <= 1)
                throw new InvalidFormatException(EmbeddedStrings.GetString(-1351897556) + args[index] + EmbeddedStrings.GetString(-1351897505));
            prefix = args[index][0];

            string key = args[index++];
            value.Length = 0;

            if (index >= args.Length)
                value.Append(prefix == '-' ? EmbeddedStrings.GetString(-1352009832) : EmbeddedStrings.GetString(-1352009839));
            else
            {
                char next = args[index][0];
                if (next == '-' || next == '+')
                {
                    if (args[index].Length <= 1)
                        throw new InvalidFormatException(EmbeddedStrings.GetString(-1351897527) + args[index] + EmbeddedStrings.GetString(-1351897492));
                    // A following '-5' is not a flag, so value stays empty and the number is taken
                    // as this flag's value below.
                    if (!char.IsDigit(args[index][1]))
                        value.Append(prefix == '-' ? EmbeddedStrings.GetString(-1352009832) : EmbeddedStrings.GetString(-1352009839));
                }

                if (value.Length == 0)
                {
                    // '+' flags take no value: a plain word or a negative number after one is an
                    // error.
                    if (prefix == '+')
                        throw new InvalidFormatException(EmbeddedStrings.GetString(-1351897446) + key + EmbeddedStrings.GetString(-1351897467));

                    value.Append(args[index++]);
                    while (index < args.Length)
                    {
                        if (args[index].Length == 0)
                        {
                            index++;
                            continue;
                        }

                        prefix = args[index][0];
                        if (prefix == '-' || prefix == '+')
                        {
                            if (args[index].Length <= 1)
                                throw new InvalidFormatException(EmbeddedStrings.GetString(-1351897527) + args[index] + EmbeddedStrings.GetString(-1351897492));
                            // Stop at the next real flag and leave index on it, so the outer loop
                            // reads it as the next key.
                            if (!char.IsDigit(args[index][1]))
                                break;
                        }
                        value.Append(' ');
                        value.Append(args[index++]);
                    }
                }
            }

            // Strip the one-character prefix; the indexer setter replaces any earlier value for
            // the same name.
            this[key.Substring(1)] = value.ToString();
        }
    }

    public string GetValue(string name)
    {
        string value = this[name];
        // Only one level of fallback: parent.Get reads the parent's own entries, not the parent's
        // parent.
        if (value == null && parent != null)
            value = parent.Get(name);
        return value;
    }

    public bool GetBoolean(string name)
    {
        string value = GetValue(name);
        if (value == null)
            throw new ArgumentException(EmbeddedStrings.GetString(-1351897423) + name);
        // Only the two markers that ParseArguments writes for bare flags are accepted; a word
        // given after a '-' flag raises InvalidFormatException here.
        if (value.Equals(EmbeddedStrings.GetString(-1352009832)))
            return true;
        if (value.Equals(EmbeddedStrings.GetString(-1352009839)))
            return false;
        throw new InvalidFormatException(EmbeddedStrings.GetString(-1351897389) + name + EmbeddedStrings.GetString(-1351897407) + value);
    }

    public int GetInt32(string name)
    {
        string value = GetValue(name);
        if (value == null)
            throw new ArgumentException(EmbeddedStrings.GetString(-1351897423) + name);
        try
        {
            // Int32.Parse uses the current culture; only FormatException is rewrapped with the
            // name, so an out-of-range number raises OverflowException as is.
            return Int32.Parse(value);
        }
        catch (FormatException ex)
        {
            throw new FormatException(EmbeddedStrings.GetString(-1351897389) + name + EmbeddedStrings.GetString(-1351897370) + ex.Message);
        }
    }

    public float GetSingle(string name)
    {
        string value = GetValue(name);
        if (value == null)
            throw new ArgumentException(EmbeddedStrings.GetString(-1351897423) + name);
        try
        {
            // float.Parse also follows the current culture, so the expected decimal separator
            // depends on the running system.
            return float.Parse(value);
        }
        catch (FormatException ex)
        {
            throw new FormatException(EmbeddedStrings.GetString(-1351897389) + name + EmbeddedStrings.GetString(-1351898865) + ex.Message);
        }
    }

    public void ValidateKeysWithPrefix(char prefix, string[] allowedKeys)
    {
        System.Collections.IEnumerator keys = this.Keys.GetEnumerator();
        while (keys.MoveNext())
        {
            string key = (string)keys.Current;
            // Only names whose first character equals prefix are checked, each needing an exact,
            // case-sensitive match in allowedKeys; with allowedKeys null, any such name throws.
            if (key.Length > 0 && key[0] == prefix)
            {
                int i;
                bool found = false;
                if (allowedKeys != null)
                {
                    for (i = allowedKeys.Length - 1; i >= 0; i--)
                    {
                        if (key.Equals(allowedKeys[i]))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351898833) + key + EmbeddedStrings.GetString(-1351898786));
            }
        }
    }

    public void ValidateKeysWithPrefixes(char[] prefixes, string[] allowedKeys)
    {
        string key;
        int i;
        var keys = this.Keys.GetEnumerator();
        bool found;

        var prefixText = new string(prefixes);
        while (keys.MoveNext())
        {
            key = (string)keys.Current;
            // Unlike ValidateKeysWithPrefix, this checks names whose first character is not in
            // prefixes; names starting with one of them pass unchecked.
            if (key.Length > 0 && prefixText.IndexOf(key[0]) == -1)
            {
                found = false;
                if (allowedKeys != null)
                {
                    for (i = allowedKeys.Length - 1; i >= 0; i--)
                    {
                        if (key.Equals(allowedKeys[i]))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351898833) + key + EmbeddedStrings.GetString(-1351898786));
            }
        }
    }

    public static string[] FlattenFirstValues(string[][] values)
    {
        if (values == null)
            return null;

        string[] result = new string[values.Length];
        // Takes element 0 of each inner array, so every inner array must be non-null and
        // non-empty; a null outer array gives null.
        for (int i = values.Length - 1; i >= 0; i--)
            result[i] = values[i][0];

        return result;
    }
}
