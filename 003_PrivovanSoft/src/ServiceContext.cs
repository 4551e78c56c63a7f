/// <summary>
/// A service-kind context built over a curve context, with one provider owned by it. Instances come
/// through NodeResolver with a factory, and CreateDefault starts from an empty context whose mode
/// is set to standard.
/// </summary>
internal sealed class ServiceContext : ContextBase {
	private readonly ContextProvider provider;

	private ServiceContext(CurveContext context) : base(context) => this.provider = new ContextProvider(this);

	public override ContextKind Kind => ContextKind.Service;

	public ContextProvider GetProvider() => this.provider;

	internal static ServiceContext Create(CurveContext context) => NodeResolver.Resolve<ServiceContext>(context, () => new ServiceContext(context));
	internal static ServiceContext CreateDefault() {
		CurveContext context = CurveContext.CreateEmpty();
		context[CurveProperties.Mode] = CurveProperties.Standard;
		return ServiceContext.Create(context);
	}
}
