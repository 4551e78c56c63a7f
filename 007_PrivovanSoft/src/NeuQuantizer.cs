using System;

/// <summary>
/// Self-organizing map of 256 neurons; each holds three channels scaled by 16 (NetChannelShift)
/// plus slot 3, which later holds the neuron's palette index.
/// </summary>
internal sealed class NeuQuantizer
{
  protected int adaptationRate;
  protected byte[] pixels;
  protected int pixelLength;
  protected int samplingFactor;
  protected int[][] network;
  protected int[] netIndex = new int[256];
  protected int[] bias = new int[NetSize];
  protected int[] freq = new int[NetSize];
  protected int[] radPower = new int[CellCount];
  protected static readonly int NetSize = 256;
  protected static readonly int PrimeStepA = 499;
  protected static readonly int PrimeStepB = 491;
  protected static readonly int PrimeStepC = 487;
  protected static readonly int PrimeStepD = 503;
  /// <summary>
  /// 3 × 503 = 1509 bytes; below this, every pixel is sampled in order with a step of 3.
  /// </summary>
  protected static readonly int PrimeStepThreshold = 3 * PrimeStepD;
  protected static readonly int NetMax = NetSize - 1;
  protected static readonly int NetChannelShift = 4;
  protected static readonly int StepDivisor = 100;
  protected static readonly int IntBits = 16;
  protected static readonly int IntOne = 1 << IntBits;
  protected static readonly int AlphaBits = 10;
  protected static readonly int AlphaOne = 1 << AlphaBits;
  protected static readonly int BetaShift = 10;
  protected static readonly int BetaValue = IntOne >> BetaShift;
  /// <summary>
  /// By operator precedence this is IntOne &lt;&lt; (AlphaBits - BetaShift), i.e. 65536 &lt;&lt; 0
  /// = 65536.
  /// </summary>
  protected static readonly int GammaValue = IntOne << AlphaBits - BetaShift;
  protected static readonly int CellCount = NetSize >> 3;
  protected static readonly int RadiusBits = 6;
  protected static readonly int RadiusBias = 1 << RadiusBits;
  /// <summary>
  /// 32 cells × 64 = 2048, so the starting neighbourhood radius is 2048 &gt;&gt; 6 = 32 neurons.
  /// </summary>
  protected static readonly int RadiusMax = CellCount * RadiusBias;
  protected static readonly int AlphaDecayRate = 30;
  protected static readonly int RadBiasBits = 10;
  protected static readonly int RadBias = 1 << RadBiasBits;
  protected static readonly int RadBiasShiftBits = 8;
  protected static readonly int RadiusAlphaOne = 1 << RadBiasShiftBits;
  protected static readonly int RadBiasTotalBits = RadBiasBits + RadBiasShiftBits;
  /// <summary>
  /// 1 &lt;&lt; 18 = 262144, the divisor for neighbour updates whose power already folds in alpha
  /// (up to 1024 × 256).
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
      int[] numArray = this.network[index];
      // Starts as a grey ramp: neuron i gets (i << 12) / 256 = 16i, so neuron 10 starts at 160 in
      // every channel.
      int num = (index << NetChannelShift + 8) / NetSize;
      numArray[0] = numArray[1] = numArray[2] = num;
      // Every neuron starts with the same frequency, 65536 / 256 = 256, and no bias.
      this.freq[index] = IntOne / NetSize;
      this.bias[index] = 0;
    }
  }

  public byte[] GetColorTable()
  {
    // Three bytes per entry in channel order 0, 1, 2, which Learn fills from the blue, green and
    // red input bytes.
    byte[] numArray = new byte[3 * NetSize];
    int[] numArray1 = new int[NetSize];
    // Slot 3 maps each sorted position back to the neuron's original index, so this needs
    // Unbiasnet to have made slot 3 a full permutation.
    for (int index2 = 0; index2 < NetSize; ++index2)
      numArray1[this.network[index2][3]] = index2;
    int index3 = 0;
    for (int index2 = 0; index2 < NetSize; ++index2)
    {
      int index4 = numArray1[index2];
      numArray[index3++] = (byte) this.network[index4][0];
      numArray[index3++] = (byte) this.network[index4][1];
      numArray[index3++] = (byte) this.network[index4][2];
    }
    return numArray;
  }

  /// <summary>
  /// Selection-sorts neurons by green (slot 1) and fills netIndex with a start position per green
  /// value for FindNearest; green must already be 0–255.
  /// </summary>
  public void BuildIndex()
  {
    int num1 = 0;
    int num2 = 0;
    for (int index3 = 0; index3 < NetSize; ++index3)
    {
      int[] numArray = this.network[index3];
      int index4 = index3;
      int num3 = numArray[1];
      for (int index5 = index3 + 1; index5 < NetSize; ++index5)
      {
        int[] candidate = this.network[index5];
        if (candidate[1] < num3)
        {
          index4 = index5;
          num3 = candidate[1];
        }
      }
      int[] smallest = this.network[index4];
      if (index3 != index4)
      {
        int num4 = smallest[0];
        smallest[0] = numArray[0];
        numArray[0] = num4;
        int num5 = smallest[1];
        smallest[1] = numArray[1];
        numArray[1] = num5;
        int num6 = smallest[2];
        smallest[2] = numArray[2];
        numArray[2] = num6;
        int num7 = smallest[3];
        smallest[3] = numArray[3];
        numArray[3] = num7;
      }
      if (num3 != num1)
      {
        // The previous green value points midway through its run, and skipped green values point
        // to the start of the new run.
        this.netIndex[num1] = num2 + index3 >> 1;
        for (int index5 = num1 + 1; index5 < num3; ++index5)
          this.netIndex[index5] = index3;
        num1 = num3;
        num2 = index3;
      }
    }
    // The last green value seen points midway to the end, and every higher value points to the
    // last neuron.
    this.netIndex[num1] = num2 + NetMax >> 1;
    for (int index3 = num1 + 1; index3 < 256; ++index3)
      this.netIndex[index3] = NetMax;
  }

  public void Learn()
  {
    // Input is read as consecutive blue, green, red byte triples; pixelLength must not exceed
    // pixels.Length.
    if (this.pixelLength < PrimeStepThreshold)
      this.samplingFactor = 1;
    // For example, a samplingFactor of 10 gives a rate of 33, so alpha shrinks by 1/33 at each
    // interval.
    this.adaptationRate = 30 + (this.samplingFactor - 1) / 3;
    byte[] pixels = this.pixels;
    int index1 = 0;
    int num1 = this.pixelLength;
    // Number of samples; num3 splits them into 100 intervals, after each of which alpha and the
    // radius decay.
    int num2 = this.pixelLength / (3 * this.samplingFactor);
    int num3 = num2 / StepDivisor;
    int num4 = RadBias;
    int n = RadiusMax;
    int num5 = n >> RadiusBits;
    if (num5 <= 1)
      num5 = 0;
    for (int index2 = 0; index2 < num5; ++index2)
      this.radPower[index2] = num4 * ((num5 * num5 - index2 * index2) * RadiusAlphaOne / (num5 * num5));
    int index3;
    // A prime step that does not divide pixelLength spreads the samples across the whole image;
    // multiplying by 3 keeps whole pixels.
    if (this.pixelLength < PrimeStepThreshold)
      index3 = 3;
    else if (this.pixelLength % PrimeStepA != 0)
      index3 = 3 * PrimeStepA;
    else if (this.pixelLength % PrimeStepB != 0)
      index3 = 3 * PrimeStepB;
    else if (this.pixelLength % PrimeStepC != 0)
      index3 = 3 * PrimeStepC;
    else
      index3 = 3 * PrimeStepD;
    for (int index2 = 0; index2 < num2; ++index2)
    {
      int blue = (pixels[index1] & byte.MaxValue) << NetChannelShift;
      int green = (pixels[index1 + 1] & byte.MaxValue) << NetChannelShift;
      int red = (pixels[index1 + 2] & byte.MaxValue) << NetChannelShift;
      int winner = this.Contest(blue, green, red);
      this.AlterSingle(num4, winner, blue, green, red);
      if (num5 != 0)
        this.AlterNeighbours(num5, winner, blue, green, red);
      index1 += index3;
      // Wraps around by subtracting the length, so the index stays inside the sampled bytes.
      if (index1 >= num1)
        index1 -= this.pixelLength;
      // Guards the modulo below when there are fewer than 100 samples.
      if (num3 == 0)
        num3 = 1;
      if ((index2 + 1) % num3 == 0)
      {
        num4 -= num4 / this.adaptationRate;
        n -= n / AlphaDecayRate;
        num5 = n >> RadiusBits;
        // A radius of 1 or less turns off neighbour updates.
        if (num5 <= 1)
          num5 = 0;
        int index4 = 0;
        for (; index4 < num5; ++index4)
          this.radPower[index4] = num4 * ((num5 * num5 - index4 * index4) * RadiusAlphaOne / (num5 * num5));
      }
    }
  }

  /// <summary>
  /// Expects unscaled 0–255 channels and must run after ProcessPixels; returns the slot 3 palette
  /// index, or -1 if no neuron lies within distance 999.
  /// </summary>
  public int FindNearest(int blue, int green, int red)
  {
    int num1 = 1000;
    int num2 = -1;
    int index1 = this.netIndex[green];
    int index2 = index1 - 1;
    // Neurons are sorted by green, so each direction stops once the green gap alone reaches the
    // best distance found.
    while (index1 < 256 || index2 >= 0)
    {
      if (index1 < 256)
      {
        int[] numArray2 = this.network[index1];
        int num3 = numArray2[1] - green;
        if (num3 >= num1)
        {
          index1 = 256;
        }
        else
        {
          ++index1;
          if (num3 < 0)
            num3 = -num3;
          int num4 = numArray2[0] - blue;
          if (num4 < 0)
            num4 = -num4;
          int num5 = num3 + num4;
          if (num5 < num1)
          {
            int num6 = numArray2[2] - red;
            if (num6 < 0)
              num6 = -num6;
            int num7 = num5 + num6;
            if (num7 < num1)
            {
              num1 = num7;
              num2 = numArray2[3];
            }
          }
        }
      }
      if (index2 >= 0)
      {
        int[] numArray2 = this.network[index2];
        int num3 = green - numArray2[1];
        if (num3 >= num1)
        {
          index2 = -1;
        }
        else
        {
          --index2;
          if (num3 < 0)
            num3 = -num3;
          int num4 = numArray2[0] - blue;
          if (num4 < 0)
            num4 = -num4;
          int num5 = num3 + num4;
          if (num5 < num1)
          {
            int num6 = numArray2[2] - red;
            if (num6 < 0)
              num6 = -num6;
            int num7 = num5 + num6;
            if (num7 < num1)
            {
              num1 = num7;
              num2 = numArray2[3];
            }
          }
        }
      }
    }
    return num2;
  }

  /// <summary>
  /// Order matters: Unbiasnet rescales and numbers the neurons before BuildIndex sorts them, and
  /// GetColorTable reads those numbers.
  /// </summary>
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
      this.network[index][0] >>= NetChannelShift;
      this.network[index][1] >>= NetChannelShift;
      this.network[index][2] >>= NetChannelShift;
      this.network[index][3] = index;
    }
  }

  /// <summary>
  /// Updates neurons strictly inside (index − radius, index + radius), clamped to the network;
  /// radPower is indexed by distance, so radius must not exceed 32.
  /// </summary>
  protected void AlterNeighbours(int radius, int index, int blue, int green, int red)
  {
    int num1 = index - radius;
    if (num1 < -1)
      num1 = -1;
    int num2 = index + radius;
    if (num2 > NetSize)
      num2 = NetSize;
    int index1 = index + 1;
    int index2 = index - 1;
    int index3 = 1;
    while (index1 < num2 || index2 > num1)
    {
      int num3 = this.radPower[index3++];
      if (index1 < num2)
      {
        int[] numArray = this.network[index1++];
        try
        {
          numArray[0] -= num3 * (numArray[0] - blue) / RadBiasTotal;
          numArray[1] -= num3 * (numArray[1] - green) / RadBiasTotal;
          numArray[2] -= num3 * (numArray[2] - red) / RadBiasTotal;
        }
        catch (Exception ex)
        {
        }
      }
      if (index2 > num1)
      {
        int[] numArray = this.network[index2--];
        try
        {
          numArray[0] -= num3 * (numArray[0] - blue) / RadBiasTotal;
          numArray[1] -= num3 * (numArray[1] - green) / RadBiasTotal;
          numArray[2] -= num3 * (numArray[2] - red) / RadBiasTotal;
        }
        catch (Exception ex)
        {
        }
      }
    }
  }

  protected void AlterSingle(int alpha, int index, int blue, int green, int red)
  {
    int[] numArray = this.network[index];
    // Moves the winner toward the sample by alpha / 1024; an alpha of 1024 would copy the sample
    // exactly.
    numArray[0] -= alpha * (numArray[0] - blue) / RadBias;
    numArray[1] -= alpha * (numArray[1] - green) / RadBias;
    numArray[2] -= alpha * (numArray[2] - red) / RadBias;
  }

  /// <summary>
  /// Returns the bias-adjusted winner, while the plain closest neuron gains frequency and loses
  /// bias, so often-chosen neurons are handicapped later.
  /// </summary>
  protected int Contest(int blue, int green, int red)
  {
    int num1 = int.MaxValue;
    int num2 = -1;
    int num3 = -1;
    int num4 = num1;
    for (int index = 0; index < NetSize; ++index)
    {
      int[] numArray = this.network[index];
      int num5 = numArray[0] - blue;
      if (num5 < 0)
        num5 = -num5;
      int num6 = numArray[1] - green;
      if (num6 < 0)
        num6 = -num6;
      int num7 = num5 + num6;
      int num8 = numArray[2] - red;
      if (num8 < 0)
        num8 = -num8;
      int num9 = num7 + num8;
      if (num9 < num1)
      {
        num1 = num9;
        num2 = index;
      }
      // bias >> 12 brings the bias back to the scale of the ×16 channel distances.
      int num10 = num9 - (this.bias[index] >> IntBits - NetChannelShift);
      if (num10 < num4)
      {
        num4 = num10;
        num3 = index;
      }
      int num11 = this.freq[index] >> BetaShift;
      this.freq[index] -= num11;
      // Each neuron's frequency decays by 1/1024, and the decayed amount is added to its bias.
      this.bias[index] += num11 << AlphaBits;
    }
    this.freq[num2] += BetaValue;
    this.bias[num2] -= GammaValue;
    return num3;
  }
}
