/*
 * Holds image export options and supplies, through GetWriteAction, a delegate that passes a
 * document, a stream and these settings to ImageExporter.Save. The constructor sets the defaults:
 * scale 1, format Png, delay 33, quality 90, and NaN for the four double options. Padding and
 * Scale clamp their input and clear Levels. The other numeric setters throw through
 * ExceptionFactory when a value is out of range.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class ExportSettings : WriterBase
{
    private cH format;

    private int padding;

    private bool transparent;

    private bool suppressed;

    private int scale;

    private int[] levels;

    private double resolution;

    private double tolerance;

    private Wr kernel;

    private int quality;

    private ep filter;

    private int delay;

    private double threshold;

    private double ceiling;

    public ExportSettings()
    {
        // Calling Scale here also clears levels, so any Levels value has to be set after the
        // constructor runs.
        Scale(1);
        Kernel(default(Wr));
        Format(cH.Png);
        // NaN passes the <= 0.0 check because every comparison with NaN is false, so NaN can serve
        // as the unset default.
        Tolerance(double.NaN);
        Resolution(double.NaN);
        Ceiling(double.NaN);
        Threshold(double.NaN);
        Filter(default(ep));
        Delay(33);
        Quality(90);
        suppressed = false;
    }

    public ExportSettings(cH format)
        : this()
    {
        Format(format);
    }

    /// <summary>
    /// Despite the name, this only returns the stored format.
    /// </summary>
    public cH CreateInstance()
    {
        return format;
    }

    public void Format(cH value)
    {
        format = value;
    }

    public bool Transparent()
    {
        return transparent;
    }

    public void Transparent(bool value)
    {
        transparent = value;
    }

    public int Padding()
    {
        return padding;
    }

    public void Padding(int value)
    {
        // Negative values become 0; for example, -5 is stored as 0.
        padding = ((value >= 0) ? value : 0);
        // Changing the padding discards any levels set earlier, so set Levels after Padding and
        // Scale.
        Levels((int[])null);
    }

    public int Scale()
    {
        return scale;
    }

    public void Scale(int value)
    {
        // Values below 1 become 1; for example, 0 is stored as 1.
        scale = ((value >= 1) ? value : 1);
        Levels((int[])null);
    }

    public int[] Levels()
    {
        return levels;
    }

    public void Levels(int[] value)
    {
        if (value != null)
        {
            // Null is accepted. Any negative entry throws, and the first negative entry is the
            // value reported in the exception.
            foreach (int item in value)
            {
                if (item < 0)
                {
                    throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1351751714), value.FirstOrDefault(v => v < 0), 0 });
                }
            }
        }

        levels = value;
    }

    public double Resolution()
    {
        return resolution;
    }

    public void Resolution(double value)
    {
        // Zero and negative values throw, but NaN is accepted, as the constructor relies on.
        if (value <= 0.0)
        {
            throw ExceptionFactory.OutOfRangeOffset(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
        }

        resolution = value;
    }

    public double Tolerance()
    {
        return tolerance;
    }

    public void Tolerance(double value)
    {
        if (value <= 0.0)
        {
            throw ExceptionFactory.OutOfRangeOffset(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
        }

        tolerance = value;
    }

    public Wr Kernel()
    {
        return kernel;
    }

    public void Kernel(Wr value)
    {
        kernel = value;
    }

    public int Quality()
    {
        return quality;
    }

    public void Quality(int value)
    {
        // The range is 1 to 100 inclusive; 0 and 101 both throw.
        if (value < 1 || value > 100)
        {
            throw ExceptionFactory.OutOfRangeIndexed(new object[] { EmbeddedStrings.GetString(-1352025634), value, 1, 100 });
        }

        quality = value;
    }

    public ep Filter()
    {
        return filter;
    }

    public void Filter(ep value)
    {
        filter = value;
    }

    public int Delay()
    {
        return delay;
    }

    public void Delay(int value)
    {
        // 0 is allowed, so only negative delays are rejected.
        if (value < 0)
        {
            throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
        }

        delay = value;
    }

    public double Threshold()
    {
        return threshold;
    }

    public void Threshold(double value)
    {
        if (value <= 0.0)
        {
            throw ExceptionFactory.OutOfRangeOffset(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
        }

        threshold = value;
    }

    public double Ceiling()
    {
        return ceiling;
    }

    public void Ceiling(double value)
    {
        if (value <= 0.0)
        {
            throw ExceptionFactory.OutOfRangeOffset(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });
        }

        ceiling = value;
    }

    internal override Action<Document4, Stream, WriterBase> GetWriteAction()
    {
        // The delegate uses the settings argument, not this instance, and the cast throws
        // InvalidCastException if a different WriterBase is passed.
        return delegate(Document4 document, Stream stream, WriterBase settings)
        {
            ImageExporter.Save(document, stream, (ExportSettings)settings);
        };
    }
}
