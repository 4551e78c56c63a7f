/*
 * Builds a quad tree of nodes and, once the base constructor has run, gives every leaf a float
 * threshold. For each leaf in turn, ComputeThreshold convolves two coefficient arrays through the
 * low and high bases of every ancestor on the leaf's path. It then takes the product of the two
 * arrays' Euclidean norms and stores that product in the leaf. GatherCoefficients and
 * StoreThreshold reach the same unfinished leaf because both test children in the same north-west,
 * north-east, south-west, south-east order. A threshold below zero marks a node as still
 * unfinished.
 */
using System;
using System.Text;

internal sealed class CellValue : QuadTreeNode2
{
	public CellValue parent;
	public CellValue northWest;
	public CellValue northEast;
	public CellValue southWest;
	public CellValue southEast;
	public ConvolutionBase lowBasis;
	public ConvolutionBase highBasis;
	public float scale;
	/// <summary>
	/// Starts at -1 so the node counts as unfinished. Internal nodes get 0 once their south-east
	/// child is done, and leaves get the computed norm.
	/// </summary>
	public float threshold = -1f;

	public CellValue()
	{
	}

	public CellValue(int width, int height, int originX, int originY, int levels, IDimensions[] lowFilters, IDimensions[] highFilters) : base(width, height, originX, originY, levels, lowFilters, highFilters)
	{
		ComputeThreshold();
	}

	public override QuadTreeNode2 GetParent()
	{
		return parent;
	}

	public override QuadTreeNode2 GetNorthWestChild()
	{
		return northWest;
	}

	public override QuadTreeNode2 GetFirstChild()
	{
		return northEast;
	}

	public override QuadTreeNode2 GetSecondChild()
	{
		return southWest;
	}

	public override QuadTreeNode2 GetThirdChild()
	{
		return southEast;
	}

	public override IDimensions GetLowBasis()
	{
		return lowBasis;
	}

	public override IDimensions GetBasis()
	{
		return highBasis;
	}

	/// <summary>
	/// A node can be subdivided only once, and a second call throws. The new children start with
	/// threshold -1 so ComputeThreshold visits them, and the north-west child is returned.
	/// </summary>
	protected internal override QuadTreeNode2 CreateChild(IDimensions low, IDimensions high)
	{
		if (base.HasChildren)
		{
			throw new ArgumentException();
		}

		base.HasChildren = true;

		lowBasis = (ConvolutionBase)low;
		highBasis = (ConvolutionBase)high;

		northWest = new CellValue();
		southWest = new CellValue();
		northEast = new CellValue();
		southEast = new CellValue();

		northWest.parent = this;
		northEast.parent = this;
		southWest.parent = this;
		southEast.parent = this;

		Subdivide();

		return northWest;
	}

	/// <summary>
	/// Recurses to the first unfinished leaf, which seeds both arrays with [1]. On the way back
	/// each ancestor convolves them with its own bases, using the alternate form for the low array
	/// under east children and for the high array under south children.
	/// </summary>
	private void GatherCoefficients(float[][] coefficients)
	{
		if (threshold < 0f)
		{
			if (base.HasChildren)
			{
				if (northWest.threshold < 0f)
				{
					northWest.GatherCoefficients(coefficients);
					coefficients[0] = lowBasis.ConvolveCoefficients(coefficients[0], null);
					coefficients[1] = highBasis.ConvolveCoefficients(coefficients[1], null);
				}
				else if (northEast.threshold < 0f)
				{
					northEast.GatherCoefficients(coefficients);
					coefficients[0] = lowBasis.ConvolveWithAlternate(coefficients[0], null);
					coefficients[1] = highBasis.ConvolveCoefficients(coefficients[1], null);
				}
				else if (southWest.threshold < 0f)
				{
					southWest.GatherCoefficients(coefficients);
					coefficients[0] = lowBasis.ConvolveCoefficients(coefficients[0], null);
					coefficients[1] = highBasis.ConvolveWithAlternate(coefficients[1], null);
				}
				else if (southEast.threshold < 0f)
				{
					southEast.GatherCoefficients(coefficients);
					coefficients[0] = lowBasis.ConvolveWithAlternate(coefficients[0], null);
					coefficients[1] = highBasis.ConvolveWithAlternate(coefficients[1], null);
				}
				else
				{
					// All four children are finished while this node is still below zero, which
					// StoreThreshold normally prevents by setting 0 after the south-east child.
					throw new Exception(EmbeddedStrings.GetString(-1351904369));
				}

				return;
			}

			coefficients[0] = new float[1];
			coefficients[0][0] = 1f;
			coefficients[1] = new float[1];
			coefficients[1][0] = 1f;

			return;
		}

		throw new Exception(EmbeddedStrings.GetString(-1351904369));
	}

	private void StoreThreshold(float value)
	{
		if (threshold < 0f)
		{
			if (base.HasChildren)
			{
				if (northWest.threshold < 0f)
				{
					northWest.StoreThreshold(value);
				}
				else if (northEast.threshold < 0f)
				{
					northEast.StoreThreshold(value);
				}
				else if (southWest.threshold < 0f)
				{
					southWest.StoreThreshold(value);
				}
				else if (southEast.threshold < 0f)
				{
					southEast.StoreThreshold(value);

					// The south-east child is filled last, so once it is finished the whole
					// subtree is marked done with 0, and the parent moves on to its next child.
					if (southEast.threshold >= 0f)
					{
						threshold = 0f;
					}
				}
				else
				{
					throw new Exception(EmbeddedStrings.GetString(-1351904369));
				}

				return;
			}

			threshold = value;

			return;
		}

		throw new Exception(EmbeddedStrings.GetString(-1351904369));
	}

	private void ComputeThreshold()
	{
		int index;
		float[][] coefficients = new float[2][];
		// Each pass finishes exactly one leaf, and the loop ends when the root is finished. A
		// childless root ends after one pass with threshold 1, since both arrays are [1] and 1 × 1
		// = 1.
		while (threshold < 0f)
		{
			GatherCoefficients(coefficients);

			double sum = 0.0;
			index = coefficients[0].Length - 1;
			for (; index >= 0; index--)
			{
				sum += (coefficients[0][index] * coefficients[0][index]);
			}
			float norm = (float)Math.Sqrt(sum);

			sum = 0.0;
			index = coefficients[1].Length - 1;
			for (; index >= 0; index--)
			{
				sum += (coefficients[1][index] * coefficients[1][index]);
			}
			norm *= (float)Math.Sqrt(sum);

			coefficients[0] = null;
			coefficients[1] = null;

			StoreThreshold(norm);
		}
	}
}
