/// <summary>
/// A CellGrid that reports having data when its tag is non-zero or when any row entry is neither
/// null nor zero. Rows are checked from the last one back, returning at the first hit.
/// </summary>
internal class SignificantTable : CellGrid
{
    #region Constructors

    public SignificantTable(int columnCount, int rowCount, byte tag) : base(columnCount, rowCount, tag)
    {
    }

    #endregion Constructors

    #region Public Methods

    public virtual bool HasData()
    {
        if ((int)this.tag != 0)
        {
            return true;
        }
        if (this.rowData != null)
        {
            for (int i = this.rows - 1; i >= 0; i--)
            {
                if ((this.rowData[i] != null) && (this.rowData[i] != 0))
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion Public Methods
}
