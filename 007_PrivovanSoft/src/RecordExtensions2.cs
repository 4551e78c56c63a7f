using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

internal static class RecordExtensions2
{
    /// <summary>
    /// Assigns the supplied values to the matching fields of the form.
    /// </summary>
    /// <param name="form">The form whose fields are filled.</param>
    /// <param name="values">The field names mapped to the values to assign.</param>
    /// <param name="createMissing">
    /// Indicates whether a new input should be added for each name
    /// that has no matching field.
    /// </param>
    /// <returns>The form for chaining.</returns>
    public static ItemState ApplyValues(
        this ItemState     form,
        IDictionary<string, string> values,
        bool               createMissing)
    {
        if (form == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1352036182));
        }

        if (values == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1352036191));
        }

        IEnumerable<Node> fields = Enumerable.OfType<Node>(form.Elements);

        using (IEnumerator<KeyValuePair<string, string>> enumerator = values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, string> entry = enumerator.Current;
                // The first field whose name matches the key wins; later fields with the same name
                // are reached only through the radio branch.
                Node                         target = Enumerable.FirstOrDefault<Node>(fields, field => StringUtil.IsEqual(field.GetName(), entry.Key));

                if (target != null)
                {
                    if (target is IInputElement input)
                    {
                        // For a radio group every input sharing the name is visited, so exactly
                        // the ones whose value equals the supplied value end up checked and all
                        // others are cleared.
                        if (StringUtil.IsEqual(input.Type, EntryKind.Radio))
                        {
                            foreach (IInputElement radio in Enumerable.Where<IInputElement>(Enumerable.OfType<IInputElement>(fields), element => { return StringUtil.IsEqual(element.Name, target.GetName()); }))
                            {
                                radio.IsChecked = StringUtil.IsEqual(radio.Value, entry.Value);
                            }
                        }
                        else
                        {
                            input.Value = entry.Value;
                        }
                    }
                    else if (target is SelectElement selectElement)
                    {
                        selectElement.Value = entry.Value;
                    }
                    else if (target is TextAreaElement textArea)
                    {
                        textArea.Value = entry.Value;
                    }
                }
                else if (createMissing)
                {
                    IInputElement created = ChangeTracker.Create<IInputElement>(((CompletionOption)form).Owner);

                    created.Type = EntryKind.Hidden;
                    created.Name = entry.Key;
                    created.Value = entry.Value;

                    ((CompletionOption)form).AppendChild((CompletionOption)created);
                }
                else
                {
                    // Without createMissing an unmatched key aborts the loop, leaving keys already
                    // applied in place.
                    throw new KeyNotFoundException(String.Concat(EmbeddedStrings.GetString(-1352036140), entry.Key, EmbeddedStrings.GetString(-1352036151)));
                }
            }
        }

        return form;
    }

    /// <summary>
    /// Assigns the values of an object's properties to the matching fields of the form and saves it.
    /// </summary>
    /// <param name="form">The form to update.</param>
    /// <param name="values">
    /// The object where each property name maps to the value to assign.
    /// </param>
    /// <returns>A task that completes when saving finishes.</returns>
    public static Task<IDocument> ApplyObjectAsync(
        this ItemState form,
        object         values)
    {
        return ApplyValuesAsync(form, CollectionExtensions.ToDictionary(values), false);
    }

    /// <summary>
    /// Assigns the supplied values to the matching fields of the form and saves it.
    /// </summary>
    /// <param name="form">The form to update.</param>
    /// <param name="values">The field names mapped to the values to assign.</param>
    /// <param name="createMissing">
    /// Indicates whether a new input should be added for each name
    /// that has no matching field.
    /// </param>
    /// <returns>A task that completes when saving finishes.</returns>
    public static Task<IDocument> ApplyValuesAsync(
        this ItemState     form,
        IDictionary<string, string> values,
        bool               createMissing)
    {
        // Values are applied synchronously before saving starts, so exceptions from unmatched keys
        // surface before any task exists.
        form.ApplyValues(values, createMissing);

        return form.SaveAsync();
    }

    /// <summary>
    /// Assigns the values of an object's properties to the fields of the form that holds the record.
    /// </summary>
    /// <param name="record">The record whose form is updated.</param>
    /// <param name="values">
    /// The object where each property name maps to the value to assign.
    /// </param>
    /// <returns>A task that completes when saving finishes.</returns>
    public static Task<IDocument> ApplyToRecordAsync(
        this StyledNode record,
        object          values)
    {
        return ApplyValuesToRecordAsync(record, CollectionExtensions.ToDictionary(values), false);
    }

    /// <summary>
    /// Assigns the supplied values to the fields of the form that holds the record.
    /// </summary>
    /// <param name="record">The record whose form is updated.</param>
    /// <param name="values">The field names mapped to the values to assign.</param>
    /// <param name="createMissing">
    /// Indicates whether a new input should be added for each name
    /// that has no matching field.
    /// </param>
    /// <returns>A task that completes when saving finishes, or null when the record has no form.</returns>
    public static Task<IDocument> ApplyValuesToRecordAsync(
        this StyledNode record,
        IDictionary<string, string> values,
        bool            createMissing)
    {
        if (record is Node node)
        {
            ItemState state = node.GetState();

            if (state != null)
            {
                ApplyValues(state, values, createMissing);

                // The record itself is passed to the save so the form knows which node triggered
                // it.
                return state.SaveAsync((StyledNode)node);
            }

            return null;
        }

        throw new ArgumentException(EmbeddedStrings.GetString(-1352036105));
    }
}
#nullable restore
