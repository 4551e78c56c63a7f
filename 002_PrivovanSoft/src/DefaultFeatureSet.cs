internal sealed partial class DefaultFeatureSet : FeatureSetBase<FeatureHost> {
	/// <summary>
	/// With no features passed, the base receives the default list; a null array throws when its
	/// Length is read.
	/// </summary>
	internal DefaultFeatureSet(FeatureContext context, params Feature[] features) : base(context, features.Length == 0 ? defaultFeatures : features) { }

	static DefaultFeatureSet() {
		// Runs once before the first instance, so the default list is ready for the constructor.
		defaultFeatures = new Feature[]
		{
			(Feature)12, (Feature)8, (Feature)9, (Feature)10, (Feature)11, (Feature)14, (Feature)15,
			(Feature)16, (Feature)13, (Feature)18, (Feature)20, (Feature)22, (Feature)23, (Feature)17
		};
	}
}
