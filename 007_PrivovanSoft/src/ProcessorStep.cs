/*
 * Lays out and renders the selected worksheets, one pass per sheet. An empty selection is first
 * filled with every worksheet index. For each sheet it registers a fresh Options under the sheet
 * name, fills its map and track sizes, and applies the layout. It then runs the solver and fitter
 * over each track range and renders with the data source's scale.
 */
using System.Linq;

internal sealed class ProcessorStep : ContextualBase
{
    private ProcessingState state;

    internal ProcessorStep()
    {
        state = new ProcessingState();
    }

    public override bool CanAccess(Workbook workbook, DocumentModel document, PageSetup2 setup)
    {
        base.CanAccess(workbook, document, setup);
        RenderHelper helper = new RenderHelper(target, context, source);
        // Filling the list changes source itself, so later calls see the full selection.
        if (source.GetColumns().Count == 0)
        {
            source.GetColumns().AddRange(Enumerable.Range(0, target.GetWorksheets().Count));
        }
        foreach (int sheetIndex in source.GetColumns())
        {
            Worksheet sheet = target.GetWorksheets()[sheetIndex];
            Options options = new Options();
            state.Sheets().Add(sheet.GetName(), options);
            DataSourceBase dataSource = helper.CreateDataSource();
            options.SetMap(dataSource.BuildMap(sheet));
            double scale = dataSource.GetScale();
            LayoutBuilder builder = helper.CreateLayoutBuilder();
            options.SetTrackSizes(SheetLayout.ComputeTrackSizes(sheet, source.GetLimit(), scale));
            builder.Apply(options);
            BaseSolver solver = helper.CreateSolver();
            FitterBase fitter = helper.CreateFitter();
            for (int i = 0; i < options.GetSizes().Count; i++)
            {
                solver.Solve(sheet, options.GetStarts()[i], options.GetSizes()[i], options.GetTotal());
                fitter.Fit(sheet, options.GetStarts()[i], options.GetSizes()[i], scale);
            }
            helper.CreateRenderer().Render(sheet, options, scale, setup);
        }
        return true;
    }
}
