/*
 * Holds fixed settings for one expression form and a binder that both parses that form and
 * converts it to and from an argument array. Parsing goes through one static resolver chain.
 * Conversion wraps the parts in an ArrayDefinition named by FunctionName and reads them back out
 * as two items.
 */
using System.Text;

internal static class ExpressionHelpers
{
    public static readonly string DefaultKey = StringTable.Rh;

    public static readonly string[] Prefixes = new string[]
	{
		StringTable.Wh,
		StringTable.sh
	};

    public static readonly IResolver Resolver = new ExpressionHelpers.FunctionCallBinder();

    public static readonly INode NullValue = null;

    public static readonly DisplayMode2 Mode = (DisplayMode2)16;

    private sealed class FunctionCallBinder : IItemConverter, IResolver
    {
        public INode Resolve(TokenReader2 reader)
        {
            return FunctionCallBinder.Parser.Resolve(reader);
        }

        public INode ConvertFromArray(INode[] items)
        {
            return new ArrayDefinition(items, FunctionCallBinder.FunctionName);
        }

        public INode[] ConvertToArray(INode node)
        {
            ArrayDefinition definition = node as ArrayDefinition;
            if (definition != null)
            {
                // GetArgument fills the second slot, so a definition with only one part still
                // yields two items.
                return new INode[]
				{
					definition.Z()[0],
					FunctionCallBinder.GetArgument(definition, 1)
				};
            }
            return null;
        }

        private static INode GetArgument(ArrayDefinition definition, int index)
        {
            if (definition.Z().Length > index)
            {
                return definition.Z()[index];
            }
            // With too few parts, a nested three-part definition whose first two parts are null
            // gives its third part. Otherwise the result is the same keyed default that the parser
            // starts with.
            ArrayDefinition inner = definition.Z()[0] as ArrayDefinition;
            if (inner != null && inner.Z().Length == 3 && inner.Z()[0] == null && inner.Z()[1] == null)
            {
                return inner.Z()[2];
            }
            return new KeyedHandler<object>(EasingNames.Q, null);
        }

        private static readonly string FunctionName = EmbeddedStrings.GetString(-1352013764);

        /// <summary>
        /// The sequence begins with the same keyed value that GetArgument falls back to, so a
        /// missing argument reads back as that default.
        /// </summary>
        private static readonly IResolver Parser = QueryExtensions.WithLimits(RuleSets.PathSeparated(RuleSets.Sequence(new IResolver[]
		{
			RuleSets.KeyedValue<object>(EasingNames.Q, null),
			RuleSets.Intersection(new IResolver[]
			{
				RuleSets.KeyedValue<bool>(EasingNames.HA, true),
				RuleSets.OffsetRule,
				RuleSets.TextRuleA
			})
		})), 1, 2, FunctionCallBinder.FunctionName);
    }
}
