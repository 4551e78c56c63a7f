using System.Collections.Generic;

internal static class FormulaParser2
{
   /// <summary>
   /// Returns null unless the reader consumed the whole input, so trailing text fails the whole
   /// parse.
   /// </summary>
   public static IEnumerable<IStringSource> Parse(string input, FunctionFactory tDef)
   {
      var iResult = new CharReader(input);
      var returnList = ParseTokens(iResult, tDef);
      return iResult.IsDone() ? returnList : null;
   }

   public static IEnumerable<IStringSource> ParseTokens(this CharReader scanner, FunctionFactory tDef)
   {
      var returnList = new List<IStringSource>();
      while (!scanner.IsDone())
      {
         char next = SourceReaderExtensions.NextSignificantChar(scanner);
         if (returnList.Count > 0)
         { // Every token that is not the first must be preceded by a comma
            // A missing comma between tokens makes the whole result null.
            if (next != ',')
            {
               return null;
            }
            else
            {
               SourceReaderExtensions.AdvanceAndPeek(scanner);
            }
         }
         var jIndex = scanner.CurrentIndex();
         var tResult = NameTokenParser.Parse(scanner);
         string funcName = Constants.None;
         string args = tResult?.GetValue();
         if (tResult == null)
         { // No name token was found, scan again for a function call with its arguments in parentheses
            // Rewinds to the token start so the second attempt reads from the same place.
            SourceReaderExtensions.SkipToPosition(scanner, jIndex);
            funcName = IdentifierParser.ReadIdentifier(scanner);
            // A name not followed by '(' fails the whole parse.
            if (funcName == null || scanner.CurrentChar() != '(') return null; // we didn't find a function, but a pre-condition for a function
            SourceReaderExtensions.AdvanceAndPeek(scanner);
            args = StringLiteralParser.ReadLiteral(scanner);
            if (SourceReaderExtensions.NextSignificantChar(scanner) != ')')
               return null;
            SourceReaderExtensions.AdvanceAndPeek(scanner);
         }

         // At this point we have the instruction name in "funcName" and all its parameters in "args"
         var t = tDef.CreateToken(funcName, args);
         // If the factory rejects any token, the whole result is null and never a partial list.
         if (t == null) return null;
         returnList.Add(t);
      }
      // Empty input gives an empty list, not null.
      return returnList;
   }
}
