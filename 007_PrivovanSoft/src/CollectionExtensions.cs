/*
 * Standalone extension helpers over objects, sequences, dictionaries, doubles and enum values,
 * sharing no state. The sequence helpers enumerate lazily or stop early. The dictionary lookups
 * turn a missing key into null or a supplied fallback instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
internal static class CollectionExtensions
{
    /// <summary>
    /// Reads every public property of the runtime type by reflection. A null source yields an empty
    /// dictionary, and a null property value is stored as an empty string rather than skipped.
    /// </summary>
    public static Dictionary<string, string> ToDictionary(this object source)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        if (source != null)
        {
            PropertyInfo[] properties = source.GetType().GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo propertyInfo = properties[i];
                object value = propertyInfo.GetValue(source, null) ?? string.Empty;
                dictionary.Add(propertyInfo.Name, value.ToString());
            }
        }

        return dictionary;
    }

    /// <summary>
    /// Walks from the start counting positions, so for index 2 over a, b, c it returns c on the
    /// third item. A negative index, or one at or past the end, falls through to the exception.
    /// </summary>
    public static T ElementAt<T>(this IEnumerable<T> source, int index)
    {
        if (index >= 0)
        {
            int position = 0;
            foreach (T result in source)
            {
                if (position++ == index)
                {
                    return result;
                }
            }
        }

		throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1352010201));
    }

    public static IEnumerable<T> Prepend<T>(this IEnumerable<T> source, T head)
    {
        yield return head;
        foreach (T item in source)
        {
            yield return item;
        }
    }

    /// <summary>
    /// Yields each item except those that are the same object reference as stopValue. A match is
    /// skipped, not treated as an end, so later items still come through.
    /// </summary>
    public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T stopValue)
    {
        foreach (T item in source)
        {
            if ((object)item == (object)stopValue)
            {
                continue;
            }

            yield return item;
        }
    }

    /// <summary>
    /// A missing key and a value of another type both give null. A boxed int requested as long also
    /// gives null.
    /// </summary>
    public static T? GetNullable<T>(this IDictionary<string, object> dictionary, string key) where T : struct
    {
        object value;
        if (!dictionary.TryGetValue(key, out value) || !(value is T))
        {
            return default(T?);
        }

        return new T?((T)value);
    }

    public static object GetValue(this IDictionary<string, object> dictionary, string key)
    {
        object result;
        dictionary.TryGetValue(key, out result);
        return result;
    }

    public static U GetValueOrDefault<T, U>(this IDictionary<T, U> dictionary, T key, U defaultValue)
    {
        U result;
        if (!dictionary.TryGetValue(key, out result))
        {
            return defaultValue;
        }

        return result;
    }

    /// <summary>
    /// Min is checked before max: 1.5 clamped to 0..1 gives 1, and -2 gives 0.
    /// </summary>
    public static double Clamp(this double value, double min, double max)
    {
        if (value < min)
        {
            return min;
        }

        if (value > max)
        {
            return max;
        }

        return value;
    }

    /// <summary>
    /// Finds the enum field named value.ToString() and returns its LabelAttribute text, or a fixed
    /// embedded string when the field has no such attribute.
    /// </summary>
    public static string GetDescription<T>(this T value) where T : struct
    {
        LabelAttribute customAttribute = typeof(T).GetTypeInfo().GetDeclaredField(value.ToString()).GetCustomAttribute<LabelAttribute>();
        if (customAttribute != null)
        {
            return customAttribute.GetLabel();
        }

        return EmbeddedStrings.GetString(-1352010150);
    }
}
