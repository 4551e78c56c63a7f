/*
 * Quadtree node that splits once into four child quadrants, each linked back to this node as
 * parent, and records the two regions given at the split. Children start empty through the
 * parameterless constructor, and the five-argument-plus-regions constructor passes bounds, depth
 * and region arrays to the base. GetFirst and GetRegion both return the first region.
 */
using System;

internal sealed class QuadNode : LayerParams
{
    public QuadNode()
    {
    }

    public QuadNode(int x, int y, int width, int height, int depth, IRegion[] firstRegions, IRegion[] secondRegions) : base(x, y, width, height, depth, firstRegions, secondRegions)
    {
    }

    public override LayerParams GetParent()
    {
        return this.parent;
    }

    public override LayerParams GetNorthWest()
    {
        return this.northWest;
    }

    public override LayerParams GetNorthEast()
    {
        return this.northEast;
    }

    public override LayerParams GetSouthWest()
    {
        return this.southWest;
    }

    public override LayerParams GetSouthEast()
    {
        return this.southEast;
    }

    public override IRegion GetFirst()
    {
        return this.first;
    }

    public override IRegion GetRegion()
    {
        return this.first;
    }

    protected internal override LayerParams CreateChildren(IRegion firstRegion, IRegion secondRegion)
    {
        // A node can be divided only once; a second call throws ArgumentException before any field
        // changes.
        if (base.IsDivided)
        {
            throw new ArgumentException();
        }

        base.IsDivided = true;
        // The casts require the arguments to be Region instances.
        this.first = (Region)firstRegion;
        this.second = (Region)secondRegion;
        // The four children are created empty and get only their parent link here, so each must be
        // divided by its own call. The north-west child is returned to the caller.
        this.northWest = new QuadNode();
        this.southWest = new QuadNode();
        this.northEast = new QuadNode();
        this.southEast = new QuadNode();
        this.northWest.parent = this;
        this.northEast.parent = this;
        this.southWest.parent = this;
        this.southEast.parent = this;
        this.GetFirst();
        return this.northWest;
    }

    private QuadNode parent;

    private QuadNode northWest;

    private QuadNode northEast;

    private QuadNode southWest;

    private QuadNode southEast;

    public Region first;

    public Region second;

    public int level;
}
