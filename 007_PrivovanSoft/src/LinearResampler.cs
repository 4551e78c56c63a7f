/*
 * Resamples a numeric array to count values by linear interpolation between neighbouring items,
 * storing them as floats in the base's samples.
 */
using System;
using System.Linq;
using System.Text;

internal sealed class LinearResampler : ResampledBase
{
	public LinearResampler(ArrayShape source, int count) : base(source, count)
	{
		// Even spacing maps output 0 to item 0 and the last output to item Length - 1; 3 items to
		// 5 outputs gives step 0.5, and position 1.5 between items 10 and 20 yields 15.
		double step = (double)(source.Length - 1) / (double)(count - 1);
		for (int i = 0; i < count; i++)
		{
			double position = (double)i * step;
			double lower = Math.Floor(position);
			int lowerIndex = (int)lower;
			int upperIndex = (int)Math.Ceiling(position);
			if (lowerIndex == upperIndex)
			{
				this.samples[i] = (float)ArrayShape.ToNumber(source.GetItem(lowerIndex));
			}
			else
			{
				double lowerValue = ArrayShape.ToNumber(source.GetItem(lowerIndex));
				double upperValue = ArrayShape.ToNumber(source.GetItem(upperIndex));
				this.samples[i] = (float)(lowerValue + (upperValue - lowerValue) * (position - lower));
			}
		}
	}

	public override string ToString()
	{
		return new StringBuilder(EmbeddedStrings.GetString(-1352119327)).Append(EmbeddedStrings.GetString(-1352119643) + this.samples.Length.ToString()).Append(']').ToString();
	}
}
