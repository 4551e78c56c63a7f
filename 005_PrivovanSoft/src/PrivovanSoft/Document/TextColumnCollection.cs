using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace PrivovanSoft.Document
{
    
/// <summary>
/// The column count is fixed at construction; only the settings of the existing columns can change.
/// </summary>
internal sealed class TextColumnCollection : ReadOnlyCollection<TextColumn>
{
    private bool evenlySpaced;

    private bool lineBetween;

    private double spaceBetween;

    /// <summary>
    /// A count below 1 still gives one column.
    /// </summary>
    public TextColumnCollection(int count) : base(Generate(count))
    {
        spaceBetween = 35.400001525878906;
        evenlySpaced = true;
        lineBetween = false;
    }

    public bool EvenlySpaced
    {
        get => evenlySpaced;

        set => evenlySpaced = value;
    }

    public bool LineBetween
    {
        get => lineBetween;

        set => lineBetween = value;
    }

    public double SpaceBetween
    {
        get => spaceBetween;

        set => spaceBetween = value;
    }

    private static IList<TextColumn> Generate(int count)
    {
        if (count < 1)
        {
            count = 1;
        }

        List<TextColumn> columns = new List<TextColumn>(count);
        while (count-- > 0)
        {
            columns.Add(new TextColumn());
        }

        return columns;
    }

    /// <summary>
    /// Copies the values field by field, so the clone's columns are new objects and editing them
    /// leaves this collection unchanged.
    /// </summary>
    internal TextColumnCollection Clone()
    {
        TextColumnCollection instance = new TextColumnCollection(Count);
        instance.EvenlySpaced = EvenlySpaced;
        instance.LineBetween = LineBetween;
        instance.SpaceBetween = SpaceBetween;
        for (int i = 0; i < Count; i++)
        {
            instance[i].SpaceAfter = this[i].SpaceAfter;
            instance[i].Width = this[i].Width;
        }

        return instance;
    }
}
}
