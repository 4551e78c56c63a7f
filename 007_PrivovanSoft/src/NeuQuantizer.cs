/*
 * Reduces 3-byte pixels to a 256-color table by training a 256-neuron network. ProcessPixels fixes
 * the call order: Learn pulls neurons toward sampled pixels in values scaled by 16, and Unbiasnet
 * scales them back to 0..255 and records each neuron's palette index. BuildIndex then sorts
 * neurons by channel 1 and fills netIndex, and GetColorTable writes colors in palette-index order.
 * FindNearest searches the sorted network through netIndex, so it needs BuildIndex to have run.
 * network, freq, bias and radPower are shared state that every training step changes.
 */
using System;

internal sealed class NeuQuantizer
{
  protected int adaptationRate;
  protected byte[] pixels;
  protected int pixelLength;
  protected int samplingFactor;
  /// <summary>
  /// Each neuron has four ints: channels 0..2 and, once Unbiasnet runs, its palette index in slot
  /// 3.
  /// </summary>
  protected int[][] network;
  /// <summary>
  /// Maps a channel-1 value 0..255 to the neuron position where FindNearest starts searching;
  /// BuildIndex fills it.
  /// </summary>
  protected int[] netIndex = new int[256];
  /// <summary>
  /// Per-neuron bias and win frequency used by Contest, in fixed point where IntOne (65536) is 1.
  /// </summary>
  protected int[] bias = new int[NetSize];
  protected int[] freq = new int[NetSize];
  /// <summary>
  /// Neighbour learning rate for each distance below CellCount (32); it is rebuilt whenever alpha
  /// or the radius decays.
  /// </summary>
  protected int[] radPower = new int[CellCount];
  protected static readonly int NetSize = 256;
  /// <summary>
  /// Learn's stride is 3 times the first of these primes that does not divide pixelLength.
  /// </summary>
  protected static readonly int PrimeStepA = 499;
  protected static readonly int PrimeStepB = 491;
  protected static readonly int PrimeStepC = 487;
  protected static readonly int PrimeStepD = 503;
  /// <summary>
  /// PrimeStepThreshold = 1509 bytes; below that, Learn visits pixels in order with samplingFactor
  /// forced to 1.
  /// </summary>
  protected static readonly int PrimeStepThreshold = 3 * PrimeStepD;
  protected static readonly int NetMax = NetSize - 1;
  /// <summary>
  /// During training, channels are kept shifted left by 4 (times 16), so 255 is held as 4080.
  /// </summary>
  protected static readonly int NetChannelShift = 4;
  protected static readonly int StepDivisor = 100;
  protected static readonly int IntBits = 16;
  protected static readonly int IntOne = 1 << IntBits;
  protected static readonly int AlphaBits = 10;
  protected static readonly int AlphaOne = 1 << AlphaBits;
  protected static readonly int BetaShift = 10;
  protected static readonly int BetaValue = IntOne >> BetaShift;
  /// <summary>
  /// Shift binds looser than subtraction, so this is IntOne &lt;&lt; 0 = 65536, while BetaValue is
  /// 65536 &gt;&gt; 10 = 64.
  /// </summary>
  protected static readonly int GammaValue = IntOne << AlphaBits - BetaShift;
  protected static readonly int CellCount = NetSize >> 3;
  protected static readonly int RadiusBits = 6;
  protected static readonly int RadiusBias = 1 << RadiusBits;
  /// <summary>
  /// Starting radius 32 * 64 = 2048 in 1/64 units, which is 32 neurons.
  /// </summary>
  protected static readonly int RadiusMax = CellCount * RadiusBias;
  protected static readonly int RadiusDecayRate = 30;
  protected static readonly int RadBiasBits = 10;
  protected static readonly int RadBias = 1 << RadBiasBits;
  protected static readonly int RadBiasShiftBits = 8;
  protected static readonly int RadiusAlphaOne = 1 << RadBiasShiftBits;
  protected static readonly int RadBiasTotalBits = RadBiasBits + RadBiasShiftBits;
  /// <summary>
  /// 1 &lt;&lt; 18 = 262144, the divisor for neighbour moves whose rate is alpha (up to 1024) times
  /// a falloff of up to 256.
  /// </summary>
  protected static readonly int RadBiasTotal = 1 << RadBiasTotalBits;

  public NeuQuantizer(byte[] pixels, int pixelLength, int samplingFactor)
  {
    this.pixels = pixels;
    this.pixelLength = pixelLength;
    this.samplingFactor = samplingFactor;
    this.network = new int[NetSize][];
    for (int index = 0; index < NetSize; ++index)
    {
      this.network[index] = new int[4];
      int[] neuron = this.network[index];
      // (index << 12) / 256 = index * 16, so neurons start as an even grey ramp with neuron 255 at
      // 4080.
      int grey = (index << NetChannelShift + 8) / NetSize;
      neuron[0] = neuron[1] = neuron[2] = grey;
      // Every neuron starts with frequency 65536 / 256 = 256.
      this.freq[index] = IntOne / NetSize;
      this.bias[index] = 0;
    }
  }

  public byte[] GetColorTable()
  {
    byte[] colorTable = new byte[3 * NetSize];
    int[] order = new int[NetSize];
    // Slot 3 holds each neuron's palette index, so order inverts BuildIndex's reordering; table
    // entry i is the neuron whose palette index is i, which is the value FindNearest returns.
    for (int position = 0; position < NetSize; ++position)
      order[this.network[position][3]] = position;
    int offset = 0;
    for (int position = 0; position < NetSize; ++position)
    {
      int neuron = order[position];
      // Three bytes per entry in slot order 0, 1, 2, for 768 bytes in all.
      colorTable[offset++] = (byte) this.network[neuron][0];
      colorTable[offset++] = (byte) this.network[neuron][1];
      colorTable[offset++] = (byte) this.network[neuron][2];
    }
    return colorTable;
  }

  public void BuildIndex()
  {
    int previousGreen = 0;
    int startPosition = 0;
    // Selection sort on channel 1 that also builds netIndex in the same pass.
    for (int position = 0; position < NetSize; ++position)
    {
      int[] neuron = this.network[position];
      int smallestPosition = position;
      int smallestGreen = neuron[1];
      for (int candidatePosition = position + 1; candidatePosition < NetSize; ++candidatePosition)
      {
        int[] candidate = this.network[candidatePosition];
        if (candidate[1] < smallestGreen)
        {
          smallestPosition = candidatePosition;
          smallestGreen = candidate[1];
        }
      }
      int[] smallest = this.network[smallestPosition];
      // All four slots are swapped, so each palette index moves with its color.
      if (position != smallestPosition)
      {
        int blue = smallest[0];
        smallest[0] = neuron[0];
        neuron[0] = blue;
        int green = smallest[1];
        smallest[1] = neuron[1];
        neuron[1] = green;
        int red = smallest[2];
        smallest[2] = neuron[2];
        neuron[2] = red;
        int paletteIndex = smallest[3];
        smallest[3] = neuron[3];
        neuron[3] = paletteIndex;
      }
      // When channel 1 changes, the previous value's entry gets the midpoint of its run and
      // skipped values point at the current position. For example, if positions 0 and 1 have value
      // 3 and position 2 has 7, then netIndex[3] = (0+2)>>1 = 1 and netIndex[4..6] = 2. Channel
      // values must lie in 0..255 to index netIndex.
      if (smallestGreen != previousGreen)
      {
        this.netIndex[previousGreen] = startPosition + position >> 1;
        for (int skippedGreen = previousGreen + 1; skippedGreen < smallestGreen; ++skippedGreen)
          this.netIndex[skippedGreen] = position;
        previousGreen = smallestGreen;
        startPosition = position;
      }
    }
    // The last run gets its midpoint with NetMax (255), and every higher value maps to 255.
    this.netIndex[previousGreen] = startPosition + NetMax >> 1;
    for (int higherGreen = previousGreen + 1; higherGreen < 256; ++higherGreen)
      this.netIndex[higherGreen] = NetMax;
  }

  public void Learn()
  {
    if (this.pixelLength < PrimeStepThreshold)
      this.samplingFactor = 1;
    // For samplingFactor 10 this is 30 + 3 = 33; a larger value makes alpha decay more slowly.
    this.adaptationRate = 30 + (this.samplingFactor - 1) / 3;
    byte[] pixels = this.pixels;
    int pixelIndex = 0;
    int limit = this.pixelLength;
    // Number of samples; delta splits them into 100 intervals, after each of which alpha and the
    // radius decay.
    int samplePixels = this.pixelLength / (3 * this.samplingFactor);
    int delta = samplePixels / StepDivisor;
    int alpha = RadBias;
    int radius = RadiusMax;
    // 2048 >> 6 gives an initial neighbour radius of 32; a radius of 1 or less turns neighbour
    // updates off.
    int rad = radius >> RadiusBits;
    if (rad <= 1)
      rad = 0;
    for (int distance = 0; distance < rad; ++distance)
      this.radPower[distance] = alpha * ((rad * rad - distance * distance) * RadiusAlphaOne / (rad * rad));
    int step;
    // For 30000 bytes, 30000 % 499 = 60, so the step is 1497. Any step is a multiple of 3, so it
    // stays on pixel boundaries when pixelLength is too.
    if (this.pixelLength < PrimeStepThreshold)
      step = 3;
    else if (this.pixelLength % PrimeStepA != 0)
      step = 3 * PrimeStepA;
    else if (this.pixelLength % PrimeStepB != 0)
      step = 3 * PrimeStepB;
    else if (this.pixelLength % PrimeStepC != 0)
      step = 3 * PrimeStepC;
    else
      step = 3 * PrimeStepD;
    for (int sample = 0; sample < samplePixels; ++sample)
    {
      // Reads bytes pixelIndex to pixelIndex+2 as channels 0..2 and scales them by 16 to the
      // network's range.
      int blue = (pixels[pixelIndex] & byte.MaxValue) << NetChannelShift;
      int green = (pixels[pixelIndex + 1] & byte.MaxValue) << NetChannelShift;
      int red = (pixels[pixelIndex + 2] & byte.MaxValue) << NetChannelShift;
      // Only the biased winner from Contest and, while rad is nonzero, its neighbours are moved
      // toward the sample.
      int winner = this.Contest(blue, green, red);
      this.AlterSingle(alpha, winner, blue, green, red);
      if (rad != 0)
        this.AlterNeighbours(rad, winner, blue, green, red);
      pixelIndex += step;
      // Wrapping by pixelLength keeps pixelIndex inside the buffer.
      if (pixelIndex >= limit)
        pixelIndex -= this.pixelLength;
      // delta is 0 when there are fewer than 100 samples; forcing it to 1 avoids a modulo by zero
      // and decays after every sample.
      if (delta == 0)
        delta = 1;
      if ((sample + 1) % delta == 0)
      {
        // With rate 33, alpha 1024 drops to 993. Radius 2048 drops by 68 to 1980, so rad becomes
        // 30.
        alpha -= alpha / this.adaptationRate;
        radius -= radius / RadiusDecayRate;
        rad = radius >> RadiusBits;
        if (rad <= 1)
          rad = 0;
        int distance = 0;
        for (; distance < rad; ++distance)
          this.radPower[distance] = alpha * ((rad * rad - distance * distance) * RadiusAlphaOne / (rad * rad));
      }
    }
  }

  /// <summary>
  /// Takes unscaled 0..255 channels and returns the palette index from slot 3, which indexes
  /// GetColorTable's output.
  /// </summary>
  public int FindNearest(int blue, int green, int red)
  {
    // 1000 is larger than the biggest sum of three 0..255 gaps (765).
    int bestDistance = 1000;
    int best = -1;
    // The search starts at netIndex[green] and moves up and down in turns.
    int above = this.netIndex[green];
    int below = above - 1;
    while (above < NetSize || below >= 0)
    {
      if (above < NetSize)
      {
        int[] neuron = this.network[above];
        int greenGap = neuron[1] - green;
        // Neurons are sorted by channel 1, so once this gap reaches the best distance, neurons
        // farther up cannot be closer and that direction stops.
        if (greenGap >= bestDistance)
        {
          above = NetSize;
        }
        else
        {
          ++above;
          if (greenGap < 0)
            greenGap = -greenGap;
          int blueGap = neuron[0] - blue;
          if (blueGap < 0)
            blueGap = -blueGap;
          // If two channels already reach the best distance, the third is not checked.
          int partialDistance = greenGap + blueGap;
          if (partialDistance < bestDistance)
          {
            int redGap = neuron[2] - red;
            if (redGap < 0)
              redGap = -redGap;
            int distance = partialDistance + redGap;
            if (distance < bestDistance)
            {
              bestDistance = distance;
              best = neuron[3];
            }
          }
        }
      }
      if (below >= 0)
      {
        int[] neuron = this.network[below];
        int greenGap = green - neuron[1];
        // Mirror of the upward check, with the gap measured the other way.
        if (greenGap >= bestDistance)
        {
          below = -1;
        }
        else
        {
          --below;
          if (greenGap < 0)
            greenGap = -greenGap;
          int blueGap = neuron[0] - blue;
          if (blueGap < 0)
            blueGap = -blueGap;
          int partialDistance = greenGap + blueGap;
          if (partialDistance < bestDistance)
          {
            int redGap = neuron[2] - red;
            if (redGap < 0)
              redGap = -redGap;
            int distance = partialDistance + redGap;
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

  public byte[] ProcessPixels()
  {
    this.Learn();
    this.Unbiasnet();
    this.BuildIndex();
    return this.GetColorTable();
  }

  public void Unbiasnet()
  {
    for (int index = 0; index < NetSize; ++index)
    {
      // Shifting right by 4 undoes the training scale, so 4080 becomes 255.
      this.network[index][0] >>= NetChannelShift;
      this.network[index][1] >>= NetChannelShift;
      this.network[index][2] >>= NetChannelShift;
      // Records the current position as the palette index before BuildIndex reorders neurons.
      this.network[index][3] = index;
    }
  }

  protected void AlterNeighbours(int radius, int index, int blue, int green, int red)
  {
    // Bounds are exclusive and clamped to -1 and NetSize, so only positions index±1 to
    // index±(radius-1) inside 0..255 are visited.
    int low = index - radius;
    if (low < -1)
      low = -1;
    int high = index + radius;
    if (high > NetSize)
      high = NetSize;
    int above = index + 1;
    int below = index - 1;
    int distance = 1;
    while (above < high || below > low)
    {
      // The rate falls with distance: at alpha 1024 and rad 32, distance 16 gives 196608, which
      // moves a neuron 3/4 of its gap.
      int power = this.radPower[distance++];
      if (above < high)
      {
        int[] neuron = this.network[above++];
        try
        {
          neuron[0] -= power * (neuron[0] - blue) / RadBiasTotal;
          neuron[1] -= power * (neuron[1] - green) / RadBiasTotal;
          neuron[2] -= power * (neuron[2] - red) / RadBiasTotal;
        }
        catch (Exception ex)
        {
        }
      }
      if (below > low)
      {
        int[] neuron = this.network[below--];
        try
        {
          neuron[0] -= power * (neuron[0] - blue) / RadBiasTotal;
          neuron[1] -= power * (neuron[1] - green) / RadBiasTotal;
          neuron[2] -= power * (neuron[2] - red) / RadBiasTotal;
        }
        catch (Exception ex)
        {
        }
      }
    }
  }

  protected void AlterSingle(int alpha, int index, int blue, int green, int red)
  {
    int[] neuron = this.network[index];
    // Moves the neuron by alpha/1024 of its gap; with alpha 512, 160 moves toward 320 and becomes
    // 240.
    neuron[0] -= alpha * (neuron[0] - blue) / RadBias;
    neuron[1] -= alpha * (neuron[1] - green) / RadBias;
    neuron[2] -= alpha * (neuron[2] - red) / RadBias;
  }

  protected int Contest(int blue, int green, int red)
  {
    // best is the plainly nearest neuron by summed channel gaps, while bestBiased is nearest after
    // subtracting each neuron's bias.
    int bestDistance = int.MaxValue;
    int best = -1;
    int bestBiased = -1;
    int bestBiasedDistance = bestDistance;
    for (int index = 0; index < NetSize; ++index)
    {
      int[] neuron = this.network[index];
      int blueGap = neuron[0] - blue;
      if (blueGap < 0)
        blueGap = -blueGap;
      int greenGap = neuron[1] - green;
      if (greenGap < 0)
        greenGap = -greenGap;
      int partialDistance = blueGap + greenGap;
      int redGap = neuron[2] - red;
      if (redGap < 0)
        redGap = -redGap;
      int distance = partialDistance + redGap;
      if (distance < bestDistance)
      {
        bestDistance = distance;
        best = index;
      }
      // IntBits - NetChannelShift is evaluated first, so bias is shifted right by 12.
      int biasedDistance = distance - (this.bias[index] >> IntBits - NetChannelShift);
      if (biasedDistance < bestBiasedDistance)
      {
        bestBiasedDistance = biasedDistance;
        bestBiased = index;
      }
      // Each neuron's frequency loses 1/1024 of itself, and its bias gains that amount times 1024.
      int betaFrequency = this.freq[index] >> BetaShift;
      this.freq[index] -= betaFrequency;
      this.bias[index] += betaFrequency << AlphaBits;
    }
    // The plain nearest neuron gains frequency 64 and loses bias 65536, which lowers its chance of
    // winning later biased contests.
    this.freq[best] += BetaValue;
    this.bias[best] -= GammaValue;
    return bestBiased;
  }
}
