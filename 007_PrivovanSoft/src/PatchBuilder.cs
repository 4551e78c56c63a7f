internal sealed class PatchBuilder : BaseSolver
{
    protected DocumentModel context;

    protected PageSetup2 cellSource;

    internal PatchBuilder(DocumentModel context, PageSetup2 cellSource)
    {
        this.context = context;
        this.cellSource = cellSource;
    }

    /// <summary>
    /// Builds a table for the specified coordinates and adds it to the tree.
    /// </summary>
    /// <param name="htmlTagConfiguration">source worksheet</param>
    /// <param name="fATree">tree to add the table in</param>
    /// <param name="coordinates">coordinates of the region</param>
    /// <param name="greds">Heights and widths of cells</param>
    public void BuildDiff(Worksheet htmlTagConfiguration, RootGroup fATree, Span2 coordinates, System.Tuple<System.Collections.Generic.Dictionary<int, double>, System.Collections.Generic.Dictionary<int, double>> greds)
    {
        SequenceNode table = new SequenceNode(context, coordinates.GetEnd().u() - coordinates.GetStart().u() + 1, coordinates.GetEnd().Z() - coordinates.GetStart().Z() + 1);
        table.Binding().Z(false);
        int i;
        // Counts the cells already removed from each row by earlier merges. Later column indexes
        // subtract it, because RemoveAt shifts the cells that follow.
        int[] removedCells = new int[coordinates.GetEnd().u() - coordinates.GetStart().u() + 1];    //Removed cells of each row. For correct merging a cells.

        //Set height and width of each row and each col.
        FillWeights(table, coordinates, greds);

        foreach (CellRange range in htmlTagConfiguration.GetNamedStyles().Z())
        {
            Span2 rCoordinates;    //merged cells coordinates of child element.
            int columnSpan;
            int rowSpan;

            // Clips the merged range to this region so spans never reach past the table.
            rCoordinates = RegionCalculator.ClipRegion(coordinates, range);
            // Spans are end minus start, so zero means the range covers a single column or row.
            columnSpan = rCoordinates.GetEnd().Z() - rCoordinates.GetStart().Z();
            rowSpan = rCoordinates.GetEnd().u() - rCoordinates.GetStart().u();

            if (columnSpan != 0 || rowSpan != 0)
            {
                if (columnSpan != 0)
                {
                    // Sets the column span of the first cell to the count of covered columns. For
                    // example, columns 2 to 4 give span 3.
                    table.Items()[rCoordinates.GetStart().u() - coordinates.GetStart().u()].Z()[rCoordinates.GetStart().Z() - coordinates.GetStart().Z() - removedCells[rCoordinates.GetStart().u() - coordinates.GetStart().u()]].Z(rCoordinates.GetEnd().Z() - rCoordinates.GetStart().Z() + 1);
                    for (i = 0; i <= rCoordinates.GetEnd().u() - rCoordinates.GetStart().u(); i++)
                    {
                        // Removes the covered cells after the first one in every covered row. In
                        // the example, two removals per row, each counted in removedCells.
                        for (int y = 0; y < rCoordinates.GetEnd().Z() - rCoordinates.GetStart().Z(); y++)
                        {
                            // The removal index stays fixed because each RemoveAt shifts the next
                            // covered cell into the same place.
                            table.Items()[rCoordinates.GetStart().u() - coordinates.GetStart().u() + i].Z().RemoveAt(rCoordinates.GetStart().Z() - coordinates.GetStart().Z() + 1 - removedCells[rCoordinates.GetStart().u() - coordinates.GetStart().u() + i] + y);
                            removedCells[rCoordinates.GetStart().u() - coordinates.GetStart().u() + i]++;
                        }
                    }
                }


                if (rowSpan != 0)
                {
                    // Row span is set on the first cell only. The cells below it at the start
                    // column are removed here.
                    table.Items()[rCoordinates.GetStart().u() - coordinates.GetStart().u()].Z()[rCoordinates.GetStart().Z() - coordinates.GetStart().Z() - removedCells[rCoordinates.GetStart().u() - coordinates.GetStart().u()] + columnSpan].u(rCoordinates.GetEnd().u() - rCoordinates.GetStart().u() + 1);
                    for (i = 1; i <= rowSpan; i++)
                    {
                        table.Items()[rCoordinates.GetStart().u() - coordinates.GetStart().u() + i].Z().RemoveAt(rCoordinates.GetStart().Z() - coordinates.GetStart().Z() - removedCells[rCoordinates.GetStart().u() - coordinates.GetStart().u() + i] + columnSpan);
                        removedCells[rCoordinates.GetStart().u() - coordinates.GetStart().u() + i]++;
                    }
                }
            }
        }
        fATree.Items().Add(table);
    }

    /// <summary>
    /// Sets heights and widths to tables.
    /// </summary>
    /// <param name="sTable">Table.</param>
    /// <param name="coordinates">Coordinates of current table.</param>
    /// <param name="greds">Heights and widths of cells.</param>
    protected void FillWeights(SequenceNode sTable, Span2 coordinates, System.Tuple<System.Collections.Generic.Dictionary<int, double>, System.Collections.Generic.Dictionary<int, double>> greds)
    {
        //Set height and width for each row and column.
        for (int i = 0; i < sTable.Items().Count; i++)
        {
            // Dictionary keys are the sheet coordinate minus one. For example, with a start row of
            // 3, table row 0 reads key 2. A missing key throws KeyNotFoundException.
            sTable.Items()[i].kcz().Z(new MeasureValue(greds.Item2[i + coordinates.GetStart().u() - 1], CellKind.Exact));
            for (int j = 0; j < sTable.Items()[i].Z().Count; j++)
            {
                // Widths are read per cell from Item1 and given in points. Heights come from Item2
                // as exact values.
                sTable.Items()[i].Z()[j].mdw().Z(new Alignment(greds.Item1[j + coordinates.GetStart().Z() - 1], LengthUnit.Point));
            }
        }
    }
}
