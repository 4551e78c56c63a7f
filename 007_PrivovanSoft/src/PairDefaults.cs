/// <summary>
/// Default metadata for a paired property: a primary name, two alternate names, a PairConverter, a
/// null default value and the Paired display mode. The converter reads a node with a union rule and
/// reverses the order of two values when packing them into or out of an ArrayDefinition.
/// </summary>
internal static class PairDefaults {
   public static readonly string PrimaryName = StringTable.JA;
   public static readonly string[] AlternateNames = new string[2] { StringTable.KA, StringTable.TA };
   public static readonly IResolver Converter = new PairConverter();
   public static readonly INode NoValue = (INode)null;
   public static readonly DisplayMode2 DefaultKind = DisplayMode2.Paired;

   private sealed class PairConverter : IItemConverter, IResolver {
      private static readonly IResolver rule = RuleSets.Union(new IResolver[] { RuleSets.NodeRuleBN, RuleSets.NodeRuleBN });

      public INode Resolve(TokenReader2 reader) {
         return PairConverter.rule.Resolve(reader);
      }

      /// <summary>
      /// Needs at least two items. Returns null only when both are null, otherwise an array of
      /// [second, first]; for example, [a, null] becomes [null, a].
      /// </summary>
      public INode ConvertFromArray(INode[] items) {
         INode first = items[0];
         INode second = items[1];
         return second != null || first != null ? (INode)new ArrayDefinition(new INode[2] { second, first }, null) : (INode)null;
      }

      /// <summary>
      /// Swaps the first two elements back into the order ConvertFromArray took them. A non-array
      /// gives null.
      /// </summary>
      public INode[] ConvertToArray(INode item) {
         ArrayDefinition array = item as ArrayDefinition;
         return array != null ? new INode[2]
         {
            array.Z()[1],
            array.Z()[0]
         } : (INode[])null;
      }
   }
}
