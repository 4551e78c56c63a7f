/*
 * Groups a fixed number of placements under a parent grid. The placements are created once in the
 * constructor with this group as their owner. The group also carries a scale that stays 0 until
 * SetScale runs.
 */
using System.Collections.Generic;

internal sealed class SlotGroup
{
    private readonly Grid2 _parent;
    private readonly IList<ObjectPlacement> _columns;

    private double _scale;

    public SlotGroup(Grid2 parent, int nColumns)
    {
        this._parent = parent;
        this._columns = new List<ObjectPlacement>();

        for (var col = 0; col < nColumns; col++)
            _columns.Add(new ObjectPlacement(this));
    }

    public Grid2 GetOwner()
    {
        return _parent;
    }

    public IList<ObjectPlacement> GetItems()
    {
        // Returns the live list, so callers can add or remove placements.
        return _columns;
    }

    public double GetScale()
    {
        return _scale;
    }

    public void SetScale(double value)
    {
        _scale = value;
    }
}
