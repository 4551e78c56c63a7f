/// <summary>
/// Static defaults for a secondary entry: a title, one label, the scale rule resolver, a selector
/// and display mode 12.
/// </summary>
static class SecondaryDefaults9
    {
        public static string SecondaryTitle = StringTable.T9;

        public static string[] SecondaryLabels = new string[]
    {
            StringTable.n9
    };

        public static IResolver SecondaryCategory = RuleSets.ScaleRule;

        public static INode SecondarySelector = PropertyDefaults.PropertyDefault092;

        public static DisplayMode2 SecondaryKind = (DisplayMode2)12;
    }
