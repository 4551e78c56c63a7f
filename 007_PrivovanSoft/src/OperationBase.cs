/// <summary>
/// Base for operations that hold a writer and a workbook and implement Execute.
/// </summary>
abstract class OperationBase
{
	protected ArchiveWriter Context;
	protected Workbook Options;

	public abstract void Execute();

	public OperationBase(ArchiveWriter context, Workbook options)
	{
		this.Context = context;
		this.Options = options;
	}
}
