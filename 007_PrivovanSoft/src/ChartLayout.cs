internal partial class ChartLayout : StyledObject2
{
    /// <summary>
    /// Enumerates the tables found in the owner's rendered content and yields one PathCollection
    /// per table, whose rows hold one SourceEntry per cell. The state values are: 0 ready to start,
    /// -1 running or finished, -3 holding the shader cache, -4 also holding the table enumerator, 1
    /// suspended after a yield, and -2 idle before GetEnumerator hands the object out or after
    /// Dispose. Resources are created on the first MoveNext and released on exhaustion, on failure
    /// or by Dispose.
    /// </summary>
    private sealed class RowEnumerator : System.Collections.Generic.IEnumerable<PathCollection>, System.IDisposable, System.Collections.Generic.IEnumerator<PathCollection>, System.Collections.IEnumerable, System.Collections.IEnumerator
    {
        private int state;

        private PathCollection current;

        /// <summary>
        /// Recorded so that GetEnumerator reuses this instance only on the thread that created it.
        /// </summary>
        private int initialThreadId;

        public ChartLayout owner;

        private SharedSettings settings;

        /// <summary>
        /// The value the caller supplies. GetEnumerator copies it into settings on whichever
        /// instance it returns, so a freshly created enumerator sees the same argument.
        /// </summary>
        public SharedSettings settingsArgument;

        private GlyphWidthCache glyphWidths;

        private ShaderCache shaderCache;

        /// <summary>
        /// Bound to glyphWidths.GetWidth, so FindTables and every TextRun3.Create call share one
        /// width dictionary for the whole enumeration.
        /// </summary>
        private System.Func<FontReader, double> widthOf;

        private System.Collections.Generic.List<Grid2>.Enumerator tables;

        [System.Diagnostics.DebuggerHidden]
        public RowEnumerator(int state)
        {
            this.state = state;
            initialThreadId = System.Environment.CurrentManagedThreadId;
        }

        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose()
        {
            // Releases in reverse order of acquisition. States -4 and 1 still hold the table
            // enumerator, and the finally block releases the shader cache even if disposing the
            // tables throws. State -3 holds only the cache, and other states own nothing. The
            // fields are then cleared and the state returns to -2.
            int previous = state;
            if (previous == -4 || previous == -3 || previous == 1)
            {
                try
                {
                    if (previous == -4 || previous == 1)
                    {
                        ReleaseTables();
                    }
                }
                finally
                {
                    ReleaseShaderCache();
                }
            }
            glyphWidths = null;
            shaderCache = null;
            widthOf = null;
            tables = default(System.Collections.Generic.List<Grid2>.Enumerator);
            state = -2;
        }

        bool System.Collections.IEnumerator.MoveNext()
        {
            // Any exception is caught below, whatever the current state owns is released through
            // Dispose, and the exception is rethrown unchanged.
            try
            {
                switch (state)
                {
                case 0:
                {
                    // Set to -1 before anything is acquired, so a failure in this block leaves
                    // Dispose nothing to release.
                    state = -1;
                    glyphWidths = new GlyphWidthCache();
                    glyphWidths.source = settings;
                    if (glyphWidths.source == null)
                    {
                        // The settings must have come through GetEnumerator, because the
                        // renderer's mode and the caption width are both read from them.
                        throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351748868));
                    }
                    Matrix2D matrix;
                    // When the owner is a Document3 whose Key() is a RotatedElement, the renderer
                    // gets the owner's format multiplied by that element's transform matrix.
                    // Otherwise it gets the owner's format alone.
                    if (!(owner is Document3 document) || !(document.Key() is RotatedElement rotated))
                    {
                        matrix = owner.GetFormat();
                    }
                    else
                    {
                        matrix = Matrix2D.Multiply(owner.GetFormat(), rotated.GetTransformMatrix());
                    }
                    shaderCache = new ShaderCache();
                    // From this point the cache is owned, so if renderer creation or table search
                    // throws, the catch block disposes it.
                    state = -3;
                    SkiaRenderer renderer = SkiaRenderer.Create(owner, glyphWidths.source.GetMode(), matrix, true, false, true, true, shaderCache, null);
                    // Both preparation passes run on the renderer before FindTables receives it.
                    PageLayout.CarveOverlappingRegions(renderer);
                    PageLayout.AssignCaptions(renderer, false, glyphWidths.source.MeasureWidth());
                    glyphWidths.widthCache = new System.Collections.Generic.Dictionary<FontReader, double>();
                    widthOf = glyphWidths.GetWidth;
                    tables = PageLayout.FindTables(renderer, new LayoutNode5(), widthOf).GetEnumerator();
                    state = -4;
                    break;
                }
                // Resumes after a yielded table. The table enumerator is still live, so the state
                // goes back to -4 before it is advanced.
                case 1:
                    state = -4;
                    break;
                // Any other state (finished, disposed or re-entered) reports no more items.
                default:
                    return false;
                }
                if (tables.MoveNext())
                {
                    Grid2 table = tables.Current;
                    System.Collections.Generic.List<ReadOnlyItems> rows = new System.Collections.Generic.List<ReadOnlyItems>();
                    // Each row becomes a ReadOnlyItems of its cells in GetItems order, and all the
                    // rows of one table form the yielded PathCollection.
                    foreach (SlotGroup row in table.GetLeft())
                    {
                        System.Collections.Generic.List<SourceEntry> cells = new System.Collections.Generic.List<SourceEntry>();
                        foreach (ObjectPlacement cell in row.GetItems())
                        {
                            // An attached cell gets a text run built from its transform's segment
                            // chain with the shared width function. A detached cell keeps its
                            // bounds but gets an empty run, with 1 and 1 in place of jxp() and
                            // jxq().
                            if (cell.IsAttached())
                            {
                                SegmentChain[] chains = new SegmentChain[1] { cell.GetTransform().jxl() };
                                cells.Add(new SourceEntry(TextRun3.Create(owner, glyphWidths.source, null, widthOf, chains), cell.GetTransform().GetBounds(), cell.GetTransform().jxp(), cell.GetTransform().jxq()));
                            }
                            else
                            {
                                cells.Add(new SourceEntry(TextRun3.Empty(), cell.GetTransform().GetBounds(), 1, 1));
                            }
                        }
                        rows.Add(new ReadOnlyItems(cells));
                    }
                    current = new PathCollection(rows);
                    // State 1 marks a pause between tables, so the next MoveNext continues at case
                    // 1.
                    state = 1;
                    return true;
                }
                // Once the tables are exhausted, both resources are released in reverse order and
                // the state is left at -1, so further MoveNext calls return false.
                ReleaseTables();
                tables = default(System.Collections.Generic.List<Grid2>.Enumerator);
                ReleaseShaderCache();
                return false;
            }
            catch
            {
                ((System.IDisposable)this).Dispose();
                throw;
            }
        }

        /// <summary>
        /// Sets the state to -1 before disposing, so a later Dispose finds nothing left to release.
        /// </summary>
        private void ReleaseShaderCache()
        {
            state = -1;
            if (shaderCache != null)
            {
                ((System.IDisposable)shaderCache).Dispose();
            }
        }

        /// <summary>
        /// Drops to -3 rather than -1 because the shader cache is still held and must be released
        /// afterwards.
        /// </summary>
        private void ReleaseTables()
        {
            state = -3;
            tables.Dispose();
        }

        PathCollection System.Collections.Generic.IEnumerator<PathCollection>.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                // Null until the first successful MoveNext. After that it is the last yielded
                // table, even after enumeration ends or Dispose runs.
                return current;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset()
        {
            // Restarting is not supported; a new pass needs a new GetEnumerator call.
            throw new System.NotSupportedException();
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return current;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<PathCollection> System.Collections.Generic.IEnumerable<PathCollection>.GetEnumerator()
        {
            RowEnumerator enumerator;
            // Reuses this object only when it is in state -2 on the creating thread. Otherwise it
            // builds a new instance at state 0 with the same owner.
            if (state == -2 && initialThreadId == System.Environment.CurrentManagedThreadId)
            {
                state = 0;
                enumerator = this;
            }
            else
            {
                enumerator = new RowEnumerator(0);
                enumerator.owner = owner;
            }
            enumerator.settings = settingsArgument;
            return enumerator;
        }

        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<PathCollection>)this).GetEnumerator();
        }
    }
}
