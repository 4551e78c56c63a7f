/*
 * Turns a worksheet's cells into scene nodes grouped by the layer id each converter reports.
 * ComputeLayout walks the worksheet's cells. Any ChildNode is handed to Collect, which repeats the
 * same walk over its Root collection and recurses into deeper ChildNodes. Every other item goes to
 * NodeFactory.Create, and the converter's b4FgZ builds the shape. Both methods add to one shared
 * dictionary. An InvalidCastException raised during the walk ends it quietly, and whatever was
 * grouped so far is returned.
 */
using System;
using System.Collections.Generic;

internal sealed class BlockGrouper : ILayoutProvider
{
    protected DocumentModel scanContext;
	protected PageSetup2 options;

	internal BlockGrouper(DocumentModel scanContext, PageSetup2 options)
	{
		this.scanContext = scanContext;
		this.options = options;
	}

	public Dictionary<int, List<SceneNode2>> ComputeLayout(Worksheet worksheet, Options layoutOptions, double scale = 1, PageSetup2 pageSetup = null)
	{
		var result = new Dictionary<int, List<SceneNode2>>();

		try
		{
			foreach (SegmentLayout o in worksheet.GetCells())
			{
				if ((o as ChildNode) != null)
				{
					Collect(result, (o as ChildNode).Root, layoutOptions, scale, pageSetup);
				}
				else
				{
					ConverterBase processor = NodeFactory.Create(o);
					// Items for which the factory returns no converter add nothing to the result.
					if (processor != null)
					{
						SceneNode2 shape = processor.b4FgZ(o, scanContext, layoutOptions, scale, pageSetup, out var layerId, out var _);
						// The first shape for a layer creates that layer's list, and later shapes
						// are appended in visiting order. For example, shapes a, b, c reporting
						// layers 2, 0, 2 give {2: [a, c], 0: [b]}.
						if (result.TryGetValue(layerId, out List<SceneNode2> shapes))
						{
							shapes.Add(shape);
						}
						else
						{
							List<SceneNode2> newShapes = new List<SceneNode2>();
							newShapes.Add(shape);
							result.Add(layerId, newShapes);
						}
					}
				}
			}
		}
		catch (InvalidCastException)
		{

		}

		return result;
	}


	private void Collect(Dictionary<int, List<SceneNode2>> result, ImageCollection items, Options layoutOptions, double scale, PageSetup2 pageSetup)
	{
        try
		{
			foreach (SegmentLayout o in items)
			{
				if ((o as ChildNode) != null)
				{
					// Nested shapes go into the same dictionary, so they merge with top-level
					// shapes that share their layer id.
					Collect(result, (o as ChildNode).Root, layoutOptions, scale, pageSetup);
				}
				else
				{
					ConverterBase processor = NodeFactory.Create(o);
					if (processor != null)
					{
						SceneNode2 shape = processor.b4FgZ(o, scanContext, layoutOptions, scale, pageSetup, out var layerId, out var _);
						if (result.TryGetValue(layerId, out List<SceneNode2> shapes))
						{
							shapes.Add(shape);
						}
						else
						{
							List<SceneNode2> newShapes = new List<SceneNode2>();
							newShapes.Add(shape);
							result.Add(layerId, newShapes);
						}
					}
				}
			}
		}
		catch (InvalidCastException)
		{

		}
	}
}
