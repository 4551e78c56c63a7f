/// <summary>
/// Reduces an image's colours to a 256-entry palette with a self-organizing network of 256 neurons,
/// each holding blue, green and red scaled by 16 and, after normalizing, a palette index. Quantize
/// runs the stages in their required order: Learn trains neurons on sampled pixels,
/// NormalizeNetwork returns channels to 0–255 and numbers the neurons, BuildColorIndex sorts them
/// by green and fills SegmentStart, and BuildPalette writes colours by number. FindNearest depends
/// on that sorted state. Pixels is read as consecutive blue, green, red bytes, and PixelCount is
/// the byte count.
/// </summary>
internal sealed class ColorQuantizer
{
	protected int AdaptRate;

	protected byte[] Pixels;

	protected int PixelCount;

	protected int SampleFactor;

	protected int[][] Network;

	/// <summary>
	/// For each green value 0–255, the network position where FindNearest starts searching; filled
	/// by BuildColorIndex.
	/// </summary>
	protected int[] SegmentStart = new int[256];

	/// <summary>
	/// FindWinner moves each neuron's decayed frequency into its bias and penalizes the closest
	/// neuron by GammaValue, so often-winning neurons lose ground in the biased choice.
	/// </summary>
	protected int[] Bias = new int[NetSize];

	protected int[] Frequency = new int[NetSize];

	/// <summary>
	/// RadiusPower[j] is the update weight for a neighbour j positions from the winner; its 32
	/// slots cover the largest radius, 32.
	/// </summary>
	protected int[] RadiusPower = new int[RadiusSize];

	protected static readonly int NetSize = 256;

	protected static readonly int PrimeStepA = 499;

	protected static readonly int PrimeStepB = 491;

	protected static readonly int PrimeStepC = 487;

	protected static readonly int PrimeStepD = 503;

	/// <summary>
	/// 1509 bytes; smaller inputs are sampled at every pixel.
	/// </summary>
	protected static readonly int PrimeStepLimit = 3 * PrimeStepD;

	protected static readonly int MaxIndex = NetSize - 1;

	protected static readonly int NetbiasShift = 4;

	protected static readonly int RefreshDivisor = 100;

	protected static readonly int BiasShift = 16;

	protected static readonly int BiasOne = 1 << BiasShift;

	protected static readonly int FreqBits = 10;

	protected static readonly int FreqOne = 1 << FreqBits;

	protected static readonly int BetaShift = 10;

	protected static readonly int BetaValue = BiasOne >> BetaShift;

	/// <summary>
	/// BetaValue is 65536 &gt;&gt; 10 = 64; since - binds tighter than &lt;&lt;, GammaValue shifts
	/// by 10 - 10 = 0 and equals 65536.
	/// </summary>
	protected static readonly int GammaValue = BiasOne << FreqBits - BetaShift;

	protected static readonly int RadiusSize = NetSize >> 3;

	protected static readonly int RadiusBits = 6;

	protected static readonly int RadiusOne = 1 << RadiusBits;

	/// <summary>
	/// 32 × 64 = 2048, giving a starting neighbourhood of 2048 &gt;&gt; 6 = 32 neurons.
	/// </summary>
	protected static readonly int InitialRadius = RadiusSize * RadiusOne;

	protected static readonly int RadiusDecayRate = 30;

	protected static readonly int RadBiasBits = 10;

	protected static readonly int RadBiasUnit = 1 << RadBiasBits;

	protected static readonly int AlphaBits = 8;

	protected static readonly int AlphaOne = 1 << AlphaBits;

	protected static readonly int RadAlphaBits = RadBiasBits + AlphaBits;

	/// <summary>
	/// 2^18 = 262144; at alpha 1024 and distance 0, RadiusPower equals it exactly, so a neighbour
	/// moves fully onto the sample.
	/// </summary>
	protected static readonly int RadAlphaUnit = 1 << RadAlphaBits;

	public ColorQuantizer(byte[] pixels, int pixelCount, int sampleFactor)
	{
		this.Pixels = pixels;
		this.PixelCount = pixelCount;
		this.SampleFactor = sampleFactor;
		this.Network = new int[NetSize][];
		for (int i = 0; i < NetSize; i++)
		{
			this.Network[i] = new int[4];
			int[] neuron = this.Network[i];
			// Starts as a grey ramp: neuron i gets i × 16 in each channel, e.g. neuron 10 gets
			// 160.
			neuron[0] = (neuron[1] = (neuron[2] = (i << 12) / NetSize));
			this.Frequency[i] = BiasOne / NetSize;
			this.Bias[i] = 0;
		}
	}

	public byte[] BuildPalette()
	{
		int offset = 0;
		byte[] palette = new byte[768];
		int[] order = new int[NetSize];
		int i;
		for (i = 0; i < NetSize; i++)
		{
			// Element 3 holds each neuron's number from NormalizeNetwork, so order[k] becomes the
			// sorted position of neuron k.
			order[this.Network[i][3]] = i;
		}
		int index = 0;
		// Entry k is written from neuron k in channel order blue, green, red, matching the index
		// FindNearest returns.
		while (index < NetSize)
		{
			int neuron = order[index];
			palette[offset++] = (byte)this.Network[neuron][0];
			palette[offset++] = (byte)this.Network[neuron][1];
			palette[offset++] = (byte)this.Network[neuron][2];
			index++;
		}
		return palette;
	}

	public void BuildColorIndex()
	{
		int previousColor = 0;
		int startPosition = 0;
		int position;
		int index;
		// Selection sort on green, swapping all four values so each neuron keeps its palette
		// number.
		for (index = 0; index < NetSize; index++)
		{
			int[] neuron = this.Network[index];
			int smallestPosition = index;
			int smallestValue = neuron[1];
			position = index + 1;
			while (position < NetSize)
			{
				int[] candidate = this.Network[position];
				if (candidate[1] < smallestValue)
				{
					smallestPosition = position;
					smallestValue = candidate[1];
				}
				position++;
			}
			int[] smallest = this.Network[smallestPosition];
			if (index != smallestPosition)
			{
				position = smallest[0];
				smallest[0] = neuron[0];
				neuron[0] = position;
				position = smallest[1];
				smallest[1] = neuron[1];
				neuron[1] = position;
				position = smallest[2];
				smallest[2] = neuron[2];
				neuron[2] = position;
				position = smallest[3];
				smallest[3] = neuron[3];
				neuron[3] = position;
			}
			// When green changes, the previous value starts midway through its run ((start +
			// index) >> 1) and skipped green values point at the current position; e.g. green 5 at
			// positions 4–7 then green 9 at 8 gives SegmentStart[5] = 6 and SegmentStart[6..8] =
			// 8.
			if (smallestValue != previousColor)
			{
				this.SegmentStart[previousColor] = startPosition + index >> 1;
				position = previousColor + 1;
				while (position < smallestValue)
				{
					this.SegmentStart[position] = index;
					position++;
				}
				previousColor = smallestValue;
				startPosition = index;
			}
		}
		// Closes the last run against MaxIndex and points every higher green value at position
		// 255.
		this.SegmentStart[previousColor] = startPosition + MaxIndex >> 1;
		position = previousColor + 1;
		while (position < 256)
		{
			this.SegmentStart[position] = MaxIndex;
			position++;
		}
	}

	public void Learn()
	{
		if (this.PixelCount < PrimeStepLimit)
		{
			this.SampleFactor = 1;
		}
		// Larger sampling factors decay alpha more slowly; factor 10 gives 30 + 3 = 33.
		this.AdaptRate = 30 + (this.SampleFactor - 1) / 3;
		int pixelIndex = 0;
		int limit = this.PixelCount;
		int samplePixels = this.PixelCount / (3 * this.SampleFactor);
		// Alpha and radius shrink every delta samples, about 100 times per run; a delta of 0 is
		// raised to 1 in the loop.
		int delta = samplePixels / RefreshDivisor;
		int alpha = RadBiasUnit;
		int radius = InitialRadius;
		// A radius of 1 or less switches neighbour updates off.
		int rad = radius >> RadiusBits;
		if (rad <= 1)
		{
			rad = 0;
		}
		int i;
		for (i = 0; i < rad; i++)
		{
			// Weight falls quadratically with distance; at alpha 1024 and rad 32, i = 16 gives
			// 1024 × (768 × 256 / 1024) = 196608.
			this.RadiusPower[i] = alpha * ((rad * rad - i * i) * AlphaOne / (rad * rad));
		}
		int step;
		// The stride is three times the first of 499, 491 and 487 that does not divide the byte
		// count, or 503, so samples spread over the image; the factor 3 keeps reads on pixel
		// starts when the count is a multiple of 3.
		if (this.PixelCount < PrimeStepLimit)
		{
			step = 3;
		}
		else if (this.PixelCount % PrimeStepA != 0)
		{
			step = 3 * PrimeStepA;
		}
		else if (this.PixelCount % PrimeStepB != 0)
		{
			step = 3 * PrimeStepB;
		}
		else if (this.PixelCount % PrimeStepC != 0)
		{
			step = 3 * PrimeStepC;
		}
		else
		{
			step = 3 * PrimeStepD;
		}
		byte[] pixels = this.Pixels;
		i = 0;
		while (i < samplePixels)
		{
			// Scaling by 16 matches the network's fixed-point range.
			int blue = (int)(pixels[pixelIndex] & 0xFFu) << NetbiasShift;
			int green = (int)(pixels[pixelIndex + 1] & 0xFFu) << NetbiasShift;
			int red = (int)(pixels[pixelIndex + 2] & 0xFFu) << NetbiasShift;
			int winner = this.FindWinner(blue, green, red);
			this.AdjustWinner(alpha, winner, blue, green, red);
			if (rad != 0)
			{
				this.AdjustNeighbors(rad, winner, blue, green, red);
			}
			// Subtracting the byte count wraps the walk back into the buffer.
			pixelIndex += step;
			if (pixelIndex >= limit)
			{
				pixelIndex -= this.PixelCount;
			}
			i++;
			if (delta == 0)
			{
				delta = 1;
			}
			if (i % delta == 0)
			{
				// With AdaptRate 30, alpha 1024 becomes 990 and radius 2048 becomes 1980, so rad
				// drops to 30.
				alpha -= alpha / this.AdaptRate;
				radius -= radius / RadiusDecayRate;
				rad = radius >> RadiusBits;
				if (rad <= 1)
				{
					rad = 0;
				}
				for (int j = 0; j < rad; j++)
				{
					this.RadiusPower[j] = alpha * ((rad * rad - j * j) * AlphaOne / (rad * rad));
				}
			}
		}
	}

	/// <summary>
	/// Walks outward from SegmentStart[green] over the green-sorted network using summed absolute
	/// channel differences; a direction stops once its green difference alone reaches the best
	/// total, since further neurons differ more in green. The starting 1000 exceeds 3 × 255, so for
	/// 0–255 inputs the first neuron examined always sets a result; the value returned is the
	/// palette number, not the position.
	/// </summary>
	public int FindNearest(int blue, int green, int red)
	{
		int bestDistance = 1000;
		int best = -1;
		int up = this.SegmentStart[green];
		int down = up - 1;
		while (up < NetSize || down >= 0)
		{
			if (up < NetSize)
			{
				int[] neuron = this.Network[up];
				int distance = neuron[1] - green;
				if (distance >= bestDistance)
				{
					up = NetSize;
				}
				else
				{
					up++;
					if (distance < 0)
					{
						distance = -distance;
					}
					int part = neuron[0] - blue;
					if (part < 0)
					{
						part = -part;
					}
					distance += part;
					if (distance < bestDistance)
					{
						part = neuron[2] - red;
						if (part < 0)
						{
							part = -part;
						}
						distance += part;
						if (distance < bestDistance)
						{
							bestDistance = distance;
							best = neuron[3];
						}
					}
				}
			}
			if (down >= 0)
			{
				int[] neuron = this.Network[down];
				int distance = green - neuron[1];
				if (distance >= bestDistance)
				{
					down = -1;
				}
				else
				{
					down--;
					if (distance < 0)
					{
						distance = -distance;
					}
					int part = neuron[0] - blue;
					if (part < 0)
					{
						part = -part;
					}
					distance += part;
					if (distance < bestDistance)
					{
						part = neuron[2] - red;
						if (part < 0)
						{
							part = -part;
						}
						distance += part;
						if (distance < bestDistance)
						{
							bestDistance = distance;
							best = neuron[3];
						}
					}
				}
			}
		}
		return best;
	}

	public byte[] Quantize()
	{
		// NormalizeNetwork must number neurons before BuildColorIndex moves them, and BuildPalette
		// uses those numbers to undo the sort.
		this.Learn();
		this.NormalizeNetwork();
		this.BuildColorIndex();
		return this.BuildPalette();
	}

	public void NormalizeNetwork()
	{
		for (int i = 0; i < NetSize; i++)
		{
			// Returns trained values to 0–255, e.g. 2000 >> 4 = 125.
			this.Network[i][0] >>= NetbiasShift;
			this.Network[i][1] >>= NetbiasShift;
			this.Network[i][2] >>= NetbiasShift;
			this.Network[i][3] = i;
		}
	}

	protected void AdjustNeighbors(int radius, int index, int blue, int green, int red)
	{
		// Clamping low to -1 and high to NetSize lets the exclusive tests below still reach
		// positions 0 and 255.
		int low = index - radius;
		if (low < -1)
		{
			low = -1;
		}
		int high = index + radius;
		if (high > NetSize)
		{
			high = NetSize;
		}
		int up = index + 1;
		int down = index - 1;
		int step = 1;
		while (up < high || down > low)
		{
			// step is the distance from the winner, so the neighbours on both sides at equal
			// distance get the same weight.
			int power = this.RadiusPower[step++];
			if (up < high)
			{
				int[] neuron = this.Network[up++];
				try
				{
					neuron[0] -= power * (neuron[0] - blue) / RadAlphaUnit;
					neuron[1] -= power * (neuron[1] - green) / RadAlphaUnit;
					neuron[2] -= power * (neuron[2] - red) / RadAlphaUnit;
				}
				catch (System.Exception)
				{
				}
			}
			if (down > low)
			{
				int[] neuron = this.Network[down--];
				try
				{
					neuron[0] -= power * (neuron[0] - blue) / RadAlphaUnit;
					neuron[1] -= power * (neuron[1] - green) / RadAlphaUnit;
					neuron[2] -= power * (neuron[2] - red) / RadAlphaUnit;
				}
				catch (System.Exception)
				{
				}
			}
		}
	}

	protected void AdjustWinner(int alpha, int index, int blue, int green, int red)
	{
		int[] neuron = this.Network[index];
		// Moves a channel alpha/1024 of the way to the sample; at alpha 1024, 160 against 320
		// becomes 160 - (1024 × -160) / 1024 = 320.
		neuron[0] -= alpha * (neuron[0] - blue) / RadBiasUnit;
		neuron[1] -= alpha * (neuron[1] - green) / RadBiasUnit;
		neuron[2] -= alpha * (neuron[2] - red) / RadBiasUnit;
	}

	/// <summary>
	/// Returns the neuron with the lowest biased distance, while the frequency reward and bias
	/// penalty go to the unbiased closest neuron; every neuron's frequency decays by 1/1024 and
	/// that amount, shifted left by 10, is added to its bias.
	/// </summary>
	protected int FindWinner(int blue, int green, int red)
	{
		int bestDistance = int.MaxValue;
		int bestBiasDistance = bestDistance;
		int bestPosition = -1;
		int bestBiasPosition = bestPosition;
		for (int i = 0; i < NetSize; i++)
		{
			int[] neuron = this.Network[i];
			int distance = neuron[0] - blue;
			if (distance < 0)
			{
				distance = -distance;
			}
			int part = neuron[1] - green;
			if (part < 0)
			{
				part = -part;
			}
			distance += part;
			part = neuron[2] - red;
			if (part < 0)
			{
				part = -part;
			}
			distance += part;
			if (distance < bestDistance)
			{
				bestDistance = distance;
				bestPosition = i;
			}
			// - binds before >>, so the shift is 12; a bias of 65536 lowers the distance by 16.
			int biasDistance = distance - (this.Bias[i] >> BiasShift - NetbiasShift);
			if (biasDistance < bestBiasDistance)
			{
				bestBiasDistance = biasDistance;
				bestBiasPosition = i;
			}
			int betaFrequency = this.Frequency[i] >> BetaShift;
			this.Frequency[i] -= betaFrequency;
			this.Bias[i] += betaFrequency << FreqBits;
		}
		this.Frequency[bestPosition] += BetaValue;
		this.Bias[bestPosition] -= GammaValue;
		return bestBiasPosition;
	}
}
