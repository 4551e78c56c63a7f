/// <summary>
/// A Bounds2 rectangle extended with column and row counts. The parameterless constructor leaves
/// every value at its default.
/// </summary>
internal sealed class PaddedRect : Bounds2
{
    #region Fields

    public int Columns;

    public int Rows;
    #endregion Fields

    #region Constructors

    public PaddedRect(int left, int top, int right, int bottom, int columns, int rows) : base(left, top, right, bottom)
    {
        this.Columns = columns;
        this.Rows = rows;
    }

    public PaddedRect()
    {
    }

    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Appends the column count and then the row count to the base text, each preceded by an
    /// EmbeddedStrings separator.
    /// </summary>
    public override string ToString() => base.ToString() + EmbeddedStrings.GetString(-1352137523) + this.Columns.ToString() + EmbeddedStrings.GetString(-1352137473) + this.Rows.ToString();

    #endregion Public Methods
}
