/// <summary>
/// Static defaults: a key, four names, a RuleSet resolver and display level Inherit. The static
/// constructor assigns defaultNames, defaultRules and defaultLevel. RuleSet parses input with one
/// composed rule and converts between an ArrayDefinition and a fixed four-item array.
/// </summary>
internal static class SchemaDefinitions
{
    public static readonly string defaultKey = StringTable.Vh;

    public static readonly string[] defaultNames;

    public static readonly IResolver defaultRules;

    public static readonly INode defaultNone;

    public static readonly DisplayMode2 defaultLevel;

    static SchemaDefinitions()
	{
		defaultNames = new string[4] { StringTable.Wh, StringTable.Yh, StringTable.sh, StringTable.wh };
		defaultRules = new RuleSet();
		defaultLevel = DisplayMode2.Inherit;
	}

	private sealed class RuleSet : IItemConverter, IResolver
	{
		public RuleSet()
		{
		}

		private static readonly string name = "conditional";

		/// <summary>
		/// The sequence is an optional EasingNames.Q entry that defaults to null, followed by an
		/// intersection of three rules. It is path-separated and then limited by passing 1, 4 and
		/// the name.
		/// </summary>
		private static readonly IResolver rule = QueryExtensions.WithLimits(RuleSets.PathSeparated(RuleSets.Sequence(new IResolver[2]
		{
			RuleSets.KeyedValue<object>(EasingNames.Q, (object)null),
			RuleSets.Intersection(new IResolver[3]
			{
				RuleSets.KeyedValue<bool>(EasingNames.HA, true),
				RuleSets.OffsetRule,
				RuleSets.TextRuleA
			})
		})), 1, 4, name);

        public INode Resolve(TokenReader2 reader)
		{
			return rule.Resolve(reader);
        }

		public INode ConvertFromArray(INode[] items)
		{
			return new ArrayDefinition(items, name);
		}

		/// <summary>
		/// Non-ArrayDefinition input yields null. Otherwise the result always has four items:
		/// element 0 is read directly, which throws on an empty array, and GetItem fills in each
		/// later position.
		/// </summary>
		public INode[] ConvertToArray(INode node)
		{
			if (node is ArrayDefinition array)
			{
				return new INode[4]
				{
					array.Z()[0],
					GetItem(array, 1),
					GetItem(array, 2),
					GetItem(array, 3)
				};
			}

			return null;
        }

		/// <summary>
		/// A missing index falls back to position index/2. For a two-element array, indexes 2 and 3
		/// both look at element 1.
		/// </summary>
		private static INode GetItem(ArrayDefinition array, int index)
		{
			if (array.Z().Length > index)
			{
				return array.Z()[index];
			}

			return GetNestedItem(array, index / 2);
        }

        /// <summary>
        /// A nested ArrayDefinition of exactly three entries, with the first two null, yields its
        /// third entry. In every other case a new KeyedHandler for EasingNames.Q holding null is
        /// created.
        /// </summary>
        private static INode GetNestedItem(ArrayDefinition array, int index)
		{
			if (array.Z().Length > index && array.Z()[index] is ArrayDefinition nested && nested.Z().Length == 3 && nested.Z()[0] == null && nested.Z()[1] == null)
			{
				return nested.Z()[2];
			}

			return new KeyedHandler<object>(EasingNames.Q, null);
		}
	}
}
