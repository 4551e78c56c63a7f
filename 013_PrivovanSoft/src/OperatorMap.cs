/*
 * Keeps static lookup tables between operator codes and their text, filled once by the static
 * constructor. An instance represents one operator code, and its ToString gives the matching text.
 * CodeByOperator is keyed by CodeType, OperatorByCode is keyed by the text, and AllCodes lists the
 * fifteen texts. A new operator needs an entry in all three for the tables to stay consistent with
 * each other.
 */
using System.Collections;

internal sealed class OperatorMap : CodeBase
{
  /// <summary>
  /// Keys are boxed CodeType values; Hashtable compares them with Equals, so a freshly boxed enum
  /// with the same value finds its entry.
  /// </summary>
  public static readonly Hashtable CodeByOperator = new Hashtable();
  /// <summary>
  /// Uses the default Hashtable comparer, so lookups by text are exact and case-sensitive.
  /// </summary>
  public static readonly Hashtable OperatorByCode = new Hashtable();
  public static readonly ArrayList AllCodes = new ArrayList();

  static OperatorMap()
  {
    OperatorMap.CodeByOperator[(object) CodeType.Add] = (object) StringTable.Z(401677313);
    OperatorMap.CodeByOperator[(object) CodeType.Sub] = (object) StringTable.Z(401671459);
    OperatorMap.CodeByOperator[(object) CodeType.Mul] = (object) StringTable.Z(401671543);
    OperatorMap.CodeByOperator[(object) CodeType.Div] = (object) StringTable.Z(401688052);
    OperatorMap.CodeByOperator[(object) CodeType.Power] = (object) StringTable.Z(401841468);
    OperatorMap.CodeByOperator[(object) CodeType.Concat] = (object) StringTable.Z(401702879);
    OperatorMap.CodeByOperator[(object) CodeType.Lt] = (object) StringTable.Z(401841647);
    OperatorMap.CodeByOperator[(object) CodeType.Le] = (object) StringTable.Z(401841613);
    OperatorMap.CodeByOperator[(object) CodeType.Eq] = (object) StringTable.Z(401677238);
    OperatorMap.CodeByOperator[(object) CodeType.Ge] = (object) StringTable.Z(401841604);
    OperatorMap.CodeByOperator[(object) CodeType.Gt] = (object) StringTable.Z(401677343);
    OperatorMap.CodeByOperator[(object) CodeType.Ne] = (object) StringTable.Z(401841626);
    OperatorMap.CodeByOperator[(object) CodeType.Isect] = (object) StringTable.Z(401677321);
    OperatorMap.CodeByOperator[(object) CodeType.List] = (object) StringTable.Z(401685621);
    OperatorMap.CodeByOperator[(object) CodeType.Range] = (object) StringTable.Z(401671451);
    OperatorMap.OperatorByCode[(object) StringTable.Z(401677313)] = (object) CodeType.Add;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401671459)] = (object) CodeType.Sub;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401671543)] = (object) CodeType.Mul;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401688052)] = (object) CodeType.Div;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401841468)] = (object) CodeType.Power;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401702879)] = (object) CodeType.Concat;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401841647)] = (object) CodeType.Lt;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401841613)] = (object) CodeType.Le;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401677238)] = (object) CodeType.Eq;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401841604)] = (object) CodeType.Ge;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401677343)] = (object) CodeType.Gt;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401841626)] = (object) CodeType.Ne;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401677321)] = (object) CodeType.Isect;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401685621)] = (object) CodeType.List;
    OperatorMap.OperatorByCode[(object) StringTable.Z(401671451)] = (object) CodeType.Range;
    // Holds the same fifteen texts as the tables, in code order except that the Gt text comes
    // before the Ge text.
    OperatorMap.AllCodes.AddRange((ICollection) new string[15]{ StringTable.Z(401677313), StringTable.Z(401671459), StringTable.Z(401671543), StringTable.Z(401688052), StringTable.Z(401841468), StringTable.Z(401702879), StringTable.Z(401841647), StringTable.Z(401841613), StringTable.Z(401677238), StringTable.Z(401677343), StringTable.Z(401841604), StringTable.Z(401841626), StringTable.Z(401677321), StringTable.Z(401685621), StringTable.Z(401671451) });
  }

  public OperatorMap(CodeType code)
      : base(code, 1, CodeFlags.Operator)
  {
  }

  public override string ToString()
  {
    // Returns null for a code that has no text entry, because the as cast yields null for a
    // missing key.
    return OperatorMap.CodeByOperator[(object) (CodeType) this.kex()] as string;
  }
}
