/// <summary>
/// Sets up and sequences the stages of an image decoder's output passes, all held on a shared
/// DeviceContext. The constructor checks the input, builds a sample clamp table and picks the
/// quantizer, upsampler, post, coefficient, main and entropy stages by writing them into the
/// context. Advance must be called before each output pass and IncrementPass after it. With
/// two-pass colour quantization, the first Advance runs a pass that feeds the buffered quantizer
/// and the next runs the final pass. Both methods update the progress counters when OutputValue is
/// set.
/// </summary>
internal sealed class TransferController
{
    private DeviceContext context;

    /// <summary>
    /// Count of finished passes, used as the completed value for progress reporting.
    /// </summary>
    private int passNumber;

    /// <summary>
    /// True while two-pass quantization has started and its final pass is still to run.
    /// </summary>
    private bool isSecondPass;

    private bool useMergedUpsample;

    /// <summary>
    /// Kept so that Advance can switch between quantizers when both were created.
    /// </summary>
    private StepBase onePassQuantizer;

    private StepBase twoPassQuantizer;

    public TransferController(DeviceContext context)
    {
        this.context = context;
        Initialize();
    }

    public void Advance()
    {
        if (isSecondPass)
        {
            // Final pass of two-pass quantization: the quantizer starts with false, and both
            // controllers run in CrankDest mode.
            isSecondPass = false;
            context.Quantizer.StartPass(false);
            context.PostController.SetPhase(ResetReason.CrankDest);
            context.MainController.SetState(ResetReason.CrankDest);
        }
        else
        {
            // Without a colormap the quantizer is chosen per pass; with one, the quantizer set in
            // Initialize stays current.
            if (context.QuantizeColors && (context.Colormap == null))
            {
                if (context.TwoPassQuantize && context.EnableTwoPassQuant)
                {
                    context.Quantizer = twoPassQuantizer;
                    isSecondPass = true;
                }
                else if (context.EnableOnePassQuant)
                {
                    context.Quantizer = onePassQuantizer;
                }
                else
                {
                    ((ProcessorBase2)context).Send(ErrorCode.ModeChange);
                }
            }

            context.InverseDct.StartPass();
            context.CoefController.UpdateMode();
            if (!context.RawDataOut)
            {
                context.Upsampler.Process();
                if (context.QuantizeColors)
                {
                    context.Quantizer.StartPass(isSecondPass);
                }

                // The first of two passes puts the post controller in SaveAndPass mode; a single
                // pass uses PassThrough.
                context.PostController.SetPhase(isSecondPass ? ResetReason.SaveAndPass : ResetReason.PassThrough);
                context.MainController.SetState(ResetReason.PassThrough);
            }
        }

        if (context.OutputValue != null)
        {
            context.OutputValue.SetRight(passNumber);
            // The expected total is one more than the finished passes, or two more when a final
            // quantization pass follows; for example, passNumber 1 with a pending pass gives 3.
            context.OutputValue.SetBottom(passNumber + (isSecondPass ? 2 : 1));
            // In buffered-image mode with input not yet at its end, one or two more passes are
            // added to the estimate.
            if (context.BufferedImage && !context.InputController.IsEoiReached())
            {
                ChangeTracker2 progress = context.OutputValue;
                progress.SetBottom(progress.GetBottom() + (context.EnableTwoPassQuant ? 2 : 1));
            }
        }
    }

    public void IncrementPass()
    {
        // The quantizer's pass is closed before the counter moves on.
        if (context.QuantizeColors)
        {
            context.Quantizer.FinishPass();
        }

        passNumber++;
    }

    public bool IsSecondPass()
    {
        return isSecondPass;
    }

    private void Initialize()
    {
        // Only 8-bit samples are accepted, which matches the 0..255 clamp table.
        if (context.DataPrecision != 8)
        {
            context.Send(ErrorCode.BadPrecision, new object[] { context.DataPrecision });
        }

        context.CalculateOutputDimensions();
        PrepareRangeLimitTable();
        if (context.OutputHeight <= 0 || context.OutputWidth <= 0 || context.OutputComponents <= 0)
        {
            ((ProcessorBase2)context).Send(ErrorCode.EmptyImage);
        }

        long num = context.OutputWidth * context.OutputComponents;
        if ((int)num != num)
        {
            ((ProcessorBase2)context).Send(ErrorCode.WidthOverflow);
        }

        passNumber = 0;
        useMergedUpsample = context.UseMergedUpsample();
        onePassQuantizer = null;
        twoPassQuantizer = null;
        // When not quantizing, or outside buffered-image mode, the enable flags are cleared so
        // that only the choice below sets one.
        if (!context.QuantizeColors || !context.BufferedImage)
        {
            context.EnableOnePassQuant = false;
            context.EnableExternalQuant = false;
            context.EnableTwoPassQuant = false;
        }

        if (context.QuantizeColors)
        {
            if (context.RawDataOut)
            {
                ((ProcessorBase2)context).Send(ErrorCode.NotImplemented);
            }

            // Output with other than three components can only use one-pass quantization and drops
            // any supplied colormap.
            if (context.OutputComponents != 3)
            {
                context.EnableOnePassQuant = true;
                context.EnableExternalQuant = false;
                context.EnableTwoPassQuant = false;
                context.Colormap = null;
            }
            else if (context.Colormap != null)
            {
                context.EnableExternalQuant = true;
            }
            else if (context.TwoPassQuantize)
            {
                context.EnableTwoPassQuant = true;
            }
            else
            {
                context.EnableOnePassQuant = true;
            }

            // In buffered-image mode the caller's flags are not cleared, so both quantizers can be
            // built; the buffered one is then left as the current quantizer.
            if (context.EnableOnePassQuant)
            {
                context.Quantizer = new NormalStep(context);
                onePassQuantizer = context.Quantizer;
            }

            if (context.EnableTwoPassQuant || context.EnableExternalQuant)
            {
                context.Quantizer = new BufferedStep(context);
                twoPassQuantizer = context.Quantizer;
            }
        }

        if (!context.RawDataOut)
        {
            // Merged upsampling uses a single stage; otherwise a colour deconverter and a separate
            // upsampler are both created.
            if (useMergedUpsample)
            {
                context.Upsampler = new YCbCrToRgbConverter(context);
            }
            else
            {
                context.ColorDeconverter = new PrimaryReader(context);
                context.Upsampler = new ImageScaler(context);
            }

            context.PostController = new StreamBuffer(context, context.EnableTwoPassQuant);
        }

        context.InverseDct = new ScanTimer(context);
        if (context.ArithmeticCoding)
        {
            context.EntropyDecoder = new UnsupportedOperation(context);
        }
        else
        {
            context.EntropyDecoder = new BasicScanner(context);
        }

        // The FrameDecoder flag is set when the input has several scans or buffered-image mode is
        // on.
        bool flag = context.InputController.HasMultipleScans() || context.BufferedImage;
        context.CoefController = new FrameDecoder(context, flag);
        if (!context.RawDataOut)
        {
            context.MainController = new PlaneDecoder(context);
        }

        context.InputController.StartInputPass();
        // For multi-scan input outside buffered-image mode, the total is TotalIMcuRows times i.
        // Here i is 2 plus 3 per component when progressive, and the component count otherwise;
        // for example, 100 rows with 3 progressive components give 1100.
        if (((context.OutputValue != null) && !context.BufferedImage) && context.InputController.HasMultipleScans())
        {
            int i;
            if (context.ProgressiveMode)
            {
                i = 2 + (3 * context.ComponentCount);
            }
            else
            {
                i = context.ComponentCount;
            }

            context.OutputValue.SetLeft(0);
            context.OutputValue.SetTop(context.TotalIMcuRows * i);
            context.OutputValue.SetRight(0);
            // The bottom value counts the input pass plus one or two output passes, and passNumber
            // is advanced past the input pass.
            context.OutputValue.SetBottom(context.EnableTwoPassQuant ? 3 : 2);
            passNumber++;
        }
    }

    private void PrepareRangeLimitTable()
    {
        // Clamp table read relative to SampleRangeLimitOffset 512. Offsets below zero keep the
        // array's zero fill, 0..255 map to themselves and 256..767 map to 255; for example, -5
        // gives 0, 100 gives 100 and 300 gives 255.
        byte[] array = new byte[1280];
        int num = 512;
        context.SampleRangeLimit = array;
        context.SampleRangeLimitOffset = num;
        for (int i = 0; i <= 255; i++)
        {
            array[num + i] = (byte)i;
        }

        for (int j = 256; j < 768; j++)
        {
            array[num + j] = 255;
        }
    }
}
