/*
 * Maps input components to a Color in two steps: an InputNormalizer built from config entry 3
 * transforms them, then a ColorSpace built from entry 2 converts the result.
 */
using System.Drawing;

internal class ColorRemap : ColorSpaces.ColorSpace
{
	private ColorSpaces.ColorSpace alternate;
	private InputNormalizer transform;

	public ColorRemap(ConfigReader csa)
	{
		ConfigReader names = csa.GetArray(1);
		if (names != null)
		{
			this.ComponentCount = names.Count();
		}
		else
		{
			this.ComponentCount = 1;
		}
		// Each component gets the range 0 to 1; with no entry 1 there is exactly one component.
		this.Matrix = new float[this.ComponentCount, 2];
		for (int i = 0; i < this.ComponentCount; i++)
		{
			this.Matrix[i, 0] = 0f;
			this.Matrix[i, 1] = 1f;
		}
		this.alternate = ColorSpaces.ColorSpace.Create(csa.GetItem(2));
		this.transform = InputNormalizer.Create(csa.GetItem(3));
	}

	public override Color ToColor(float[] components)
	{
		float[] values = this.transform.Evaluate(components);
		return this.alternate.ToColor(values);
	}
}
