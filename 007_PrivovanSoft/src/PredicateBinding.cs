/*
 * Adapts a predicate over IMeasurable to IRule. Matches tests only the first argument and ignores
 * the second. Description prefixes the stored text with StringTable.e, Apply hands the text to the
 * printer, and Kind is always UnitW.
 */
using System;

internal sealed class PredicateBinding : IRule
{
    private readonly Predicate<IMeasurable> predicate;
    private readonly string description;

    public PredicateBinding(Predicate<IMeasurable> pPredicate, string pDescription)
    {
        this.predicate = pPredicate;
        this.description = pDescription;
    }

    PackedVector4 IRule.Kind => PackedVector4.UnitW;
    string IRule.Description => StringTable.e + this.description;
    void IRule.Apply(ElementWriter pPrinter) => pPrinter.h2FgU(this.description);
    bool IRule.Matches(IMeasurable pExprObj, IMeasurable pCaseExpr) => this.predicate(pExprObj);
}
