/*
 * Static style defaults: a title, three known names, Justify alignment, a null fallback style and
 * a resolver built from three rules.
 */
using System.Linq;

internal static class DefaultStyleSettings
{
	public static string TitleText = ResourceKeys.Title;

	public static Binding DefaultResolver = new StyleResolver();

	public static INode FallbackStyle = null;

	public static ElementKind3 DefaultJustify = ElementKind3.Justify;

	public static string[] KnownNames = new string[3]
	{
		ResourceKeys.PrimaryName,
		ResourceKeys.SecondaryName,
		ResourceKeys.TertiaryName
	};

	private sealed class StyleResolver : CombinerBase, Binding
	{
		public StyleResolver()
		{
		}

		/// <summary>
		/// Pairs each binding with its catalog entry and combines the three into the single rule
		/// that Resolve delegates to for every instance.
		/// </summary>
		private static readonly Binding resolver = ColorDefaults.Combine(new Binding[3]
		{
			RuleBuilder.Create(ColorDefaults.PrimaryBinding, Catalog.PrimaryEntry),
			RuleBuilder.Create(ColorDefaults.SecondaryBinding, Catalog.SecondaryEntry),
			RuleBuilder.Create(ColorDefaults.TertiaryBinding, Catalog.TertiaryEntry)
		});

		public INode Resolve(CharCursor cursor)
		{
			return resolver.Resolve(cursor);
		}

		public INode CreateFromStyles(INode[] styles)
		{
			// Any IStyleSurrogate among the styles yields null; otherwise, even for an empty
			// array, the styles are wrapped with a null second part.
			if (!styles.OfType<IStyleSurrogate>().Any())
			{
				return new ComponentPair(styles, null);
			}
			return null;
		}

		public INode[] ExpandStyle(INode style)
		{
			// Only a ComponentPair expands; any other node gives null.
			if (style is ComponentPair pair)
			{
				return pair.ToArray();
			}
			return null;
		}
	}
}
