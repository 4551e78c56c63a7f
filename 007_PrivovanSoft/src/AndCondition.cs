using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// And expression.
/// </summary>
internal sealed class AndCondition : IMatchFilter, IWritable
{
    private readonly IMatchFilter[] operands;

    /// <summary>
    /// Initializes a new instance of the <see cref="AndCondition"/> class.
    /// </summary>
    /// <param name="operands">The expressions.</param>
    public AndCondition(IEnumerable<IMatchFilter> operands)
    {
        // The operands are copied into an array once, so later changes to the source sequence do
        // not change what is evaluated.
        this.operands = operands.ToArray<IMatchFilter>();
    }

    /// <summary>
    /// Evaluates the specified annotations data.
    /// </summary>
    /// <param name="metrics">The annotations data.</param>
    /// <returns><code>true</code> when all operands evaluate to <code>true</code>; <code>false</code> otherwise.</returns>
    public bool Matches(IBoxMetrics metrics)
    {
        // Evaluation stops at the first operand that fails. With no operands the result is true.
        foreach (IMatchFilter sg in this.operands)
        {
            if (!sg.Matches(metrics))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Writes the expression with the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="context">The write context.</param>
    public void WriteTo(TextWriter writer, WriteContext context)
    {
        bool first = true;

        foreach (IMatchFilter sg in this.operands)
        {
            // The separator goes only between operands, so n operands write n - 1 separators and
            // an empty list writes nothing.
            if (first)
            {
                first = false;

            }
            else
            {
                writer.Write(EmbeddedStrings.GetString(-1352013789));

            }
            sg.WriteTo(writer, context);
        }
    }
}
