using System;

/**
* Class to generate numbers .NET like algorithm.
* This algorithm is found in Knuth's sub-trative random number generator algorithm.
*/
internal sealed class SubtractiveRandom
{
  private int firstIndex;

  private int secondIndex;

  /// <summary>
  /// Initializes a new instance of the <see cref="SubtractiveRandom"/> class, using
  /// a time-dependent default seed value.
  /// </summary>
  public SubtractiveRandom() : this(Environment.TickCount)
  {
  }

  /// <summary>
  /// Slots 1 to 55 hold the generator state. Slot 0 is never read or written.
  /// </summary>
  private readonly int[] seedArray = new int[56];

  /// <summary>
  /// Initializes a new instance of the <see cref="SubtractiveRandom"/> class, using the
  /// specified seed value.
  /// </summary>
	/// <param name="seed">
  /// A number used to calculate a starting value for the pseudo-random number sequence.
  /// If a negative number is specified, the absolute value of the number is used.
  /// </param>
  public SubtractiveRandom(int seed)
  {
    int i, value, step;
    // Every later value is derived from this difference, so one seed always reproduces one
    // sequence.
    var current = 161803398 - Math.Abs(seed);

    this.seedArray[55] = current;

    value = 1;
    for (step = 1; step < 55; step++) {
      // 21 and 55 share no factor, so steps 1 to 54 hit every slot from 1 to 54 exactly once (21,
      // 42, 8, 29, ...). Slot 55 was filled just above.
      var index = (21 * step) % 55;

      this.seedArray[index] = value;
      // Each slot gets the difference of the two values before it. A negative result is lifted by
      // int.MaxValue.
      value = current - value;

      if (value < 0)
      {
        value += int.MaxValue;
      }

      current = this.seedArray[index];
    }

		int pass;
		// Four mixing passes spread the seed over all slots. Slot i subtracts slot 1 + ((i + 30) %
		// 55), so i = 1 uses 32 and i = 25 uses 1.
		for (pass = 1; pass < 5; pass++)
    {
      for (i = 1; i < 56; i++)
      {
        this.seedArray[i] -= this.seedArray[1 + ((i + 30) % 55)];
        if (this.seedArray[i] < 0)
        {
          this.seedArray[i] += int.MaxValue;
        }
      }
    }

    // Both indices move forward together and wrap from 56 back to 1, so they always stay 21 slots
    // apart.
    this.firstIndex = 0;
    this.secondIndex = 21;
  }

  /// <summary>
  /// Returns a new random number.
  /// </summary>
  /// <returns>
  /// A double-precision floating point number greater than or equal to 0.0 and less than 1.0.
  /// </returns>
  /// <remarks>
  /// <para>
  /// If you create multiple instances of the <see cref="SubtractiveRandom"/> class, you might generate
  /// the same sequences of pseudo-random numbers. You can alter the probability of this occurring
  /// by modifying the seed value of the pseudo-random number generator. By default, this seed value
  /// is based on the system clock.
  /// </para>
  /// </remarks>
  private double Sample()
  {
    this.firstIndex = this.firstIndex + 1;
    if (this.firstIndex >= 56)
    {
      this.firstIndex = 1;
    }

    this.secondIndex = this.secondIndex + 1;
    if (this.secondIndex >= 56)
    {
      this.secondIndex = 1;
    }

    // This is the subtractive step. A negative difference is wrapped by adding int.MaxValue.
    var result = this.seedArray[this.firstIndex] - this.seedArray[this.secondIndex];
    if (result < 0)
    {
      result += int.MaxValue;
    }

    // The result is written back so the next call starts from new state.
    this.seedArray[this.firstIndex] = result;
    // The factor equals 1 / 2147483647. The largest result, 2147483646, gives about 0.9999999995,
    // so the value stays below 1.0.
    return result * 4.656612875245797E-10;
  }

  /// <summary>
  /// Returns a new random number.
  /// </summary>
  /// <returns>
  /// A 32-bit signed integer greater than or equal to zero and less than <see cref="int.MaxValue"/>.
  /// </returns>
  /// <remarks>
  /// <para>
  /// The results of calls to this method are not cryptographically secure.
  /// </para>
  /// <para>
  /// If you create multiple instances of the <see cref="SubtractiveRandom"/> class, you might generate
  /// the same sequences of pseudo-random numbers. You can alter the probability of this occurring
  /// by modifying the seed value of the pseudo-random number generator. By default, this seed value
  /// is based on the system clock.
  /// </para>
  /// </remarks>
  public int Next()
  {
    // The sample is below 1.0, so the truncated product is below int.MaxValue.
    return (int)(this.Sample() * 2147483647);
  }

  /// <summary>
  /// Returns a new random number less than the specified maximum.
  /// </summary>
  /// <returns>
  /// A 32-bit signed integer greater than or equal to zero and less than <paramref name="maxValue"/>.
  /// </returns>
  /// <param name="maxValue">
  /// The exclusive upper bound of the random number to be generated. The <paramref name="maxValue"/> value must be greater than or equal to zero.
  /// </param>
  /// <exception cref="ArgumentOutOfRangeException">
  /// <paramref name="maxValue"/> is less than zero.
  /// </exception>
  /// <remarks>
  /// <para>
  /// The results of calls to this method are not cryptographically secure.
  /// </para>
  /// <para>
  /// If you create multiple instances of the <see cref="SubtractiveRandom"/> class, you might generate
  /// the same sequences of pseudo-random numbers. You can alter the probability of this occurring
  /// by modifying the seed value of the pseudo-random number generator. By default, this seed value
  /// is based on the system clock.
  /// </para>
  /// </remarks>
  public int Next(int maxValue)
  {
    if (maxValue < 0)
    {
      throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1352005970));
    }

    // This returns before Sample, so the sequence does not advance.
    if (maxValue == 0)
    {
      return 0;
    }

    return (int)(this.Sample() * maxValue);
  }

  /// <summary>
  /// Returns a new random number within the specified range.
  /// </summary>
  /// <returns>
  /// A 32-bit signed integer greater than or equal to <paramref name="minValue"/> and less than <paramref name="maxValue"/>;
  /// If <paramref name="minValue"/> equals <paramref name="maxValue"/>, <paramref name="minValue"/> is returned.
  /// </returns>
  /// <param name="minValue">
  /// The inclusive lower bound of the random number returned.
  /// </param>
  /// <param name="maxValue">
  /// The exclusive upper bound of the random number returned.
  /// <paramref name="maxValue"/> must be greater than or equal to <paramref name="minValue"/>.
  /// </param>
  /// <exception cref="ArgumentOutOfRangeException">
  /// <paramref name="maxValue"/> is less than <paramref name="minValue"/>.
  /// </exception>
  /// <remarks>
  /// <para>
  /// The results of calls to this method are not cryptographically secure.
  /// </para>
  /// <para>
  /// If you create multiple instances of the <see cref="SubtractiveRandom"/> class, you might generate
  /// the same sequences of pseudo-random numbers. You can alter the probability of this occurring
  /// by modifying the seed value of the pseudo-random number generator. By default, this seed value
  /// is based on the system clock.
  /// </para>
  /// </remarks>
  public int Next(int minValue, int maxValue)
  {
    if (minValue > maxValue)
    {
      throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1352005946));
    }

    // Equal bounds also return without drawing a sample.
    if (minValue == maxValue)
    {
      return minValue;
    }

    // With min 10, max 20 and a sample of 0.37, the result is (int)3.7 + 10 = 13.
    return (int)(this.Sample() * (maxValue - minValue)) + minValue;
  }

  /// <summary>
  /// Populates the elements of the specified array of bytes with random numbers.
  /// </summary>
  /// <param name="buffer">
  /// The array to be filled with random numbers.
  /// </param>
  /// <exception cref="ArgumentNullException">
  /// <paramref name="buffer"/> is <see langword="null"/>.
  /// </exception>
  /// <remarks>
  /// <para>
  /// The results of calls to this method are not cryptographically secure.
  /// </para>
  /// <para>
  /// If you create multiple instances of the <see cref="SubtractiveRandom"/> class, you might generate
  /// the same sequences of pseudo-random numbers. You can alter the probability of this occurring
  /// by modifying the seed value of the pseudo-random number generator. By default, this seed value
  /// is based on the system clock.
  /// </para>
  /// </remarks>
  public void NextBytes(byte[] buffer)
  {
    if (buffer == null)
    {
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1352007395));
    }

		int index;
		for (index = 0; index < buffer.Length; index++)
    {
      // The sample is below 1.0, so the product is below 256 and fits a byte.
      buffer[index] = (byte)(this.Sample() * 256.0);
    }
  }

  public double NextDouble()
  {
    return this.Sample();
  }
}
