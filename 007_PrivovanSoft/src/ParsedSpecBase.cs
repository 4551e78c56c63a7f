/*
 * Base for a parsed spec bound to a block source, an index, an output writer and a component set.
 * Subclasses implement Run, and SetTarget attaches a header writer afterwards. Create is the entry
 * point: it validates the argument keys against the static table and parses the series argument
 * into a WeightedSeries. It then replaces the component set's Progression with a new Buffer2 sized
 * from tile count, component count and the series' ScaleValue, and returns a DefaultParsedSpec.
 * ParseSeries reads numbers, each optionally followed by '+' and a count, and adds the values to
 * the series in order.
 */
using System;
using System.IO;

internal abstract class ParsedSpecBase : DelegatingNodeBase
{
    // Fields
    protected internal BlockSource Owner;
    protected internal ComponentSet Context;
    protected internal int Index;
    internal OutputWriter Config;
    internal HeaderWriter Target;

    /// <summary>
    /// Two rows of four strings, passed to FlattenFirstValues for key validation; the string at row
    /// 1, column 0 is also the argument name that Create reads the series text from.
    /// </summary>
    private static readonly string[][] table = new string[][]
    {
        new string[] { EmbeddedStrings.GetString(-1351881264), EmbeddedStrings.GetString(-1351885883), EmbeddedStrings.GetString(-1351886184), null },
        new string[] { EmbeddedStrings.GetString(-1351891130), EmbeddedStrings.GetString(-1351891080), EmbeddedStrings.GetString(-1351891010), EmbeddedStrings.GetString(-1351892781) },
    };

    // Constructors
    public ParsedSpecBase(BlockSource source, int index, OutputWriter config, ComponentSet context) : base(source)
    {
        this.Owner = source;
        this.Context = context;
        this.Index = index;
        this.Config = config;
    }

    // Methods
#nullable disable

    public abstract void Run();

    public virtual void SetTarget(HeaderWriter target)
    {
        this.Target = target;
    }

    public virtual int GetIndex()
    {
        return this.Index;
    }

    /// <summary>
    /// Returns the shared array itself, so changes made by a caller also change what Create
    /// validates against.
    /// </summary>
    public static string[][] GetTable()
    {
        return table;
    }

    public static ParsedSpecBase Create(BlockSource source, ArgumentCollection arguments, float scale, OutputWriter config, ComponentSet components)
    {
        // Runs before the series is parsed or Progression is touched.
        arguments.ValidateKeysWithPrefix('A', ArgumentCollection.FlattenFirstValues(table));

        WeightedSeries series = ParseSeries(arguments.GetString(EmbeddedStrings.GetString(-1351891130)), scale);

        int tileCount = components.TileCount;
        int componentCount = components.ComponentCount;
        int scaleValue = series.ScaleValue();

        // Parsing has already succeeded at this point, so a malformed series throws before the
        // shared component set is changed.
        components.Progression = new Buffer2(tileCount, componentCount, scaleValue, components.Levels, (byte)2, arguments);

        return new DefaultParsedSpec(source, series, config, components, arguments);
    }

    /// <summary>
    /// Traced through the loop, the tokens 0.5 + 3 1.0 add (0.5, 3) and then, after the loop, (1.0,
    /// 0). A number followed directly by another number is added with count 0.
    /// </summary>
    private static WeightedSeries ParseSeries(string text, float scale)
    {
        WeightedSeries series = new WeightedSeries(scale);
        ByteHelper.StreamTokenizer tokenizer = new ByteHelper.StreamTokenizer(new StringReader(text));

        tokenizer.SetEolSignificant(false);

        // Read errors from the tokenizer become a plain Exception with a fixed message, here and
        // at every later NextToken.
        try
        {
            tokenizer.NextToken();
        }
        catch (IOException)
        {
            throw new Exception(EmbeddedStrings.GetString(-1351892741));
        }

        // hasValue means a number was read but not yet added; pendingCount means a '+' was seen,
        // so the next number is that value's count.
        bool hasValue = false;
        bool pendingCount = false;
        float value = 0f;

        while (tokenizer.TokenType != -1)
        {
            int tokenType = tokenizer.TokenType;

            // A token of type -3 is accepted only as the last token; it adds nothing, and any
            // token after it raises ArgumentException.
            if (tokenType == -3)
            {
                try
                {
                    tokenizer.NextToken();
                }
                catch (IOException)
                {
                    throw new Exception(EmbeddedStrings.GetString(-1351892741));
                }

                if (tokenizer.TokenType != -1)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351892080));
                }
            }
            else if (tokenType == -2)
            {
                if (pendingCount)
                {
                    try
                    {
                        // The cast drops any fraction, so a count of 2.9 becomes 2.
                        series.Add(value, (int)tokenizer.NumberValue);
                    }
                    catch (ArgumentException e)
                    {
                        // Only the inner message is kept, behind a fixed prefix; the original
                        // exception is not attached.
                        throw new ArgumentException(String.Concat(EmbeddedStrings.GetString(-1351892164), e.Message));
                    }

                    hasValue = false;
                    pendingCount = false;
                }
                else
                {
                    // A value still waiting is added with count 0 before the new number replaces
                    // it.
                    if (hasValue)
                    {
                        try
                        {
                            series.Add(value, 0);
                        }
                        catch (ArgumentException e)
                        {
                            throw new ArgumentException(String.Concat(EmbeddedStrings.GetString(-1351892164), e.Message));
                        }
                    }

                    value = (float)tokenizer.NumberValue;
                    hasValue = true;
                }
            }
            else if (tokenType == '+')
            {
                // '+' needs a preceding value and cannot follow another '+', so a leading '+' or
                // two in a row is rejected.
                if (!hasValue || pendingCount)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351892134));
                }

                pendingCount = true;
            }
            else
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351892011));
            }

            try
            {
                tokenizer.NextToken();
            }
            catch (IOException)
            {
                throw new Exception(EmbeddedStrings.GetString(-1351892741));
            }
        }

        // A trailing '+' with no count after it is an error.
        if (pendingCount)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351892011));
        }

        // A final value not consumed by a count is added with count 0.
        if (hasValue)
        {
            try
            {
                series.Add(value, 0);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException(String.Concat(EmbeddedStrings.GetString(-1351892164), e.Message));
            }
        }

        return series;
    }
#nullable enable
}
