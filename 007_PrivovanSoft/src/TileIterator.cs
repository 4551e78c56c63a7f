/*
 * Walks a decoder through its input steps, choosing for each scan which components take part and
 * how their blocks are laid out, and moving among three phases. Callers pair Advance, which
 * prepares the current step and sets IsLast and IsPending, with Step, which closes the step and
 * moves on the phase, step index and scan index. Every preparing path calls SelectComponents
 * before ComputeBlockLayout, because the layout reads the component choice left on the decoder.
 */
using System;

internal sealed class TileIterator
{
    private enum PhaseKind
    {
        Initial,
        Interlaced,
        Sequential
    }

    private ImageHeader4 decoder;

    private bool pending;

    private bool last;

    private TileIterator.PhaseKind phase;

    private int stepIndex;

    private int stepCount;

    private int scanIndex;

    public TileIterator(ImageHeader4 decoder, bool continued)
    {
        this.decoder = decoder;
        // A continued iterator skips the initial phase; it starts in Interlaced when decoder.h is
        // set and in Sequential otherwise.
        if (continued)
        {
            if (decoder.h)
            {
                this.phase = TileIterator.PhaseKind.Interlaced;
            }
            else
            {
                this.phase = TileIterator.PhaseKind.Sequential;
            }
        }
        else
        {
            this.phase = TileIterator.PhaseKind.Initial;
        }
        // With decoder.h set, each scan takes two steps, so g = 3 gives six steps.
        if (decoder.h)
        {
            this.stepCount = decoder.g * 2;
            return;
        }
        this.stepCount = decoder.g;
    }

    public void Advance()
    {
        switch (this.phase)
        {
            case TileIterator.PhaseKind.Initial:
                this.StartFirstPass();
                break;
            case TileIterator.PhaseKind.Interlaced:
                // StartNextPass runs only when the second field can start; otherwise the phase
                // stays Interlaced.
                if (this.TryStartSecondField())
                {
                    this.StartNextPass();
                }
                break;
            case TileIterator.PhaseKind.Sequential:
                this.StartNextPass();
                break;
            default:
                this.decoder.Send((ErrorCode)41);
                break;
        }
        // Computed after the branch, so the extra increment in TryStartSecondField counts. With
        // six steps, the flag is set on step index 5.
        this.last = (this.stepIndex == this.stepCount - 1);
        if (this.decoder.OutputValue != null)
        {
            this.decoder.OutputValue.C(this.stepIndex);
            this.decoder.OutputValue.y(this.stepCount);
        }
    }

    public void Reset()
    {
        this.decoder.EA.hqa = false;
        this.decoder.qA.u();
        this.decoder.qA.C();
    }

    public void Step()
    {
        this.decoder.PA.fjo();
        // Initial and Interlaced lead to Sequential, and Sequential returns to Interlaced only
        // when decoder.h is set. The scan index moves on when leaving Sequential, and also when
        // leaving Initial without decoder.h.
        switch (this.phase)
        {
            case TileIterator.PhaseKind.Initial:
                this.phase = TileIterator.PhaseKind.Sequential;
                if (!this.decoder.h)
                {
                    this.scanIndex++;
                }
                break;
            case TileIterator.PhaseKind.Interlaced:
                this.phase = TileIterator.PhaseKind.Sequential;
                break;
            case TileIterator.PhaseKind.Sequential:
                if (this.decoder.h)
                {
                    this.phase = TileIterator.PhaseKind.Interlaced;
                }
                this.scanIndex++;
                break;
        }
        this.stepIndex++;
    }

    public bool IsLast()
    {
        return this.last;
    }

    public bool IsPending()
    {
        return this.pending;
    }

    private void StartFirstPass()
    {
        this.SelectComponents();
        this.ComputeBlockLayout();
        if (!this.decoder.Q)
        {
            this.decoder.cA.Z();
            this.decoder.NA.Z((ResetReason)0);
        }
        this.decoder.XA.vmFgZ();
        this.decoder.PA.ZmFgZ(this.decoder.h);
        // Passes 3 when more than one step is planned and 0 for a single step.
        this.decoder.HA.DmFgZ((ResetReason)((this.stepCount > 1) ? 3 : 0));
        this.decoder.vA.Z((ResetReason)0);
        if (this.decoder.h)
        {
            this.pending = false;
            return;
        }
        this.pending = true;
    }

    private bool TryStartSecondField()
    {
        this.SelectComponents();
        this.ComputeBlockLayout();
        // Without a scan table, or without decoder.l, SelectComponents sets both mA and pA to 0,
        // so this branch is taken and the phase stays as it was.
        if (this.decoder.mA != 0 || this.decoder.pA == 0)
        {
            this.decoder.PA.ZmFgZ(true);
            this.decoder.HA.DmFgZ((ResetReason)2);
            this.pending = false;
            return false;
        }
        this.phase = TileIterator.PhaseKind.Sequential;
        this.stepIndex++;
        return true;
    }

    private void StartNextPass()
    {
        if (!this.decoder.h)
        {
            this.SelectComponents();
            this.ComputeBlockLayout();
        }
        this.decoder.PA.ZmFgZ(false);
        this.decoder.HA.DmFgZ((ResetReason)2);
        // qA.u runs only on the first scan; qA.C runs on every pass.
        if (this.scanIndex == 0)
        {
            this.decoder.qA.u();
        }
        this.decoder.qA.C();
        this.pending = false;
    }

    private void SelectComponents()
    {
        // With a scan table, the entry at scanIndex picks the components, so scanIndex must stay
        // within the table.
        if (this.decoder.n != null)
        {
            ImageHeader header = this.decoder.n[this.scanIndex];
            this.decoder.UA = header.Left;
            for (int i = 0; i < header.Left; i++)
            {
                this.decoder.bA[i] = header.Coefficients[i];
            }
            if (this.decoder.l)
            {
                this.decoder.mA = header.Top;
                this.decoder.kA = header.Right;
                this.decoder.pA = header.Bottom;
                this.decoder.OA = header.Flags;
                return;
            }
        }
        else
        {
            // More than four components is reported as ErrorCode 22, with the count and the limit.
            if (this.decoder.H > 4)
            {
                this.decoder.Send((ErrorCode)22, new object[]
				{
					this.decoder.H,
					4
				});
            }
            this.decoder.UA = this.decoder.H;
            for (int j = 0; j < this.decoder.H; j++)
            {
                this.decoder.bA[j] = j;
            }
        }
        this.decoder.mA = 0;
        // For IA = 8 this gives 63.
        this.decoder.kA = this.decoder.IA * this.decoder.IA - 1;
        this.decoder.pA = 0;
        this.decoder.OA = 0;
    }

    private void ComputeBlockLayout()
    {
        if (this.decoder.UA == 1)
        {
            int index = this.decoder.bA[0];
            RegionCell cell = this.decoder.oqw()[index];
            this.decoder.DA = cell.DestLeft();
            this.decoder.tA = cell.marker;
            cell.gap = 1;
            cell.scale = 1;
            cell.offset = 1;
            cell.extent = cell.columns;
            cell.stride = 1;
            // A remainder of 0 becomes the full size, keeping count between 1 and SourceLeft():
            // marker 10 with size 4 gives 2, and marker 8 gives 4.
            int remainder = cell.marker % cell.SourceLeft();
            if (remainder == 0)
            {
                remainder = cell.SourceLeft();
            }
            cell.count = remainder;
            this.decoder.MA = 1;
            this.decoder.eA[0] = 0;
        }
        else
        {
            if (this.decoder.UA <= 0 || this.decoder.UA > 4)
            {
                this.decoder.Send((ErrorCode)22, new object[]
				{
					this.decoder.UA,
					4
				});
            }
            this.decoder.DA = (int)BitmapOps.Z((long)this.decoder.E, (long)(this.decoder.o * this.decoder.IA));
            this.decoder.tA = (int)BitmapOps.Z((long)this.decoder.v, (long)(this.decoder.ZA * this.decoder.IA));
            this.decoder.MA = 0;
            for (int i = 0; i < this.decoder.UA; i++)
            {
                int index = this.decoder.bA[i];
                RegionCell cell = this.decoder.oqw()[index];
                cell.gap = cell.SourceTop();
                cell.scale = cell.SourceLeft();
                cell.offset = cell.gap * cell.scale;
                cell.extent = cell.gap * cell.columns;
                int remainder = cell.DestLeft() % cell.gap;
                if (remainder == 0)
                {
                    remainder = cell.gap;
                }
                cell.stride = remainder;
                remainder = cell.marker % cell.scale;
                if (remainder == 0)
                {
                    remainder = cell.scale;
                }
                cell.count = remainder;
                // Each component claims offset entries in eA, all holding its position i.
                // Components of 2 by 2 and 1 by 1 give eA = 0,0,0,0,1 and MA = 5. More than ten
                // entries in total is reported as ErrorCode 11.
                int j = cell.offset;
                if (this.decoder.MA + j > 10)
                {
                    this.decoder.Send((ErrorCode)11);
                }
                while (j-- > 0)
                {
                    this.decoder.eA[this.decoder.MA++] = i;
                }
            }
        }
        if (this.decoder.w > 0)
        {
            int limit = this.decoder.w * this.decoder.DA;
            // Capped at 65535: w = 2 with DA = 40000 gives 80000, stored as 65535.
            this.decoder.s = Math.Min(limit, 65535);
        }
    }
}
