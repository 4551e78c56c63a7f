internal abstract partial class BitReader2
{
    /// <summary>
    /// Bytes being read. SetBuffer replaces the array, and nmFgZ is called whenever the unread
    /// count runs out.
    /// </summary>
    private byte[] buffer;
    /// <summary>
    /// Count of unread bytes left in buffer after position. Every read checks it against zero
    /// before touching the array.
    /// </summary>
    private int remaining;
    private int position;

    protected BitReader2() { }

    /// <summary>
    /// Position restarts at 0, and only the first len bytes count as readable, even if data is
    /// longer.
    /// </summary>
    protected void SetBuffer(byte[] data, int len)
    {
        remaining = len;
        buffer = data;
        position = 0;
    }

    /// <summary>
    /// A num of zero or less does nothing.
    /// </summary>
    public virtual void Skip(int num)
    {
        if (num > 0)
        {
            // Whole buffers are used up and refilled until the rest fits. For example, with
            // remaining 3 and num 10, num becomes 7, nmFgZ runs, and then 7 bytes are skipped in
            // the new buffer.
            while (num > remaining)
            {
                num -= remaining;
                nmFgZ();
            }
            position += num;
            remaining -= num;
        }
    }

    /// <summary>
    /// The parameter position shadows the field. The marker code in context.XA is compared against
    /// 208 + ((position ± 1 or ± 2) &amp; 7). With position 5: XA 214 gives action 3, XA 212 gives
    /// action 2, and XA 213 gives action 1, which clears XA. Action 2 calls context.gA.u(); the
    /// method returns false if that fails, otherwise it checks XA again.
    /// </summary>
    public virtual bool ProcessEscape(DeviceContext context, int position)
    {
        context.u(ErrorCode.JWRN_MUST_RESYNC, new object[] { context.XA, position });
        while (true)
        {
            int code;
            if (context.XA < 192)
                code = 2;
            else if (context.XA < 208 || context.XA > 215)
                code = 3;
            else
            {
                if (context.XA == 208 + ((position + 1) & 7) || context.XA == 208 + ((position + 2) & 7))
                    code = 3;
                else if (context.XA == 208 + ((position - 1) & 7) || context.XA == 208 + ((position - 2) & 7))
                    code = 2;
                else
                    code = 1;
            }
            // Traces the chosen action at level 4 before acting on it.
            context.Z(4, ErrorCode.JTRC_RECOVERY_ACTION, new object[] { context.XA, code });
            switch (code)
            {
                case 3:
                    return true;
                case 1:
                    context.XA = 0;
                    return true;
                case 2:
                    if (!context.gA.u())
                        return false;
                    break;
            }
        }
    }

    public virtual void Terminate()
    {
    }

    /// <summary>
    /// Reads big-endian, high byte first. For example, the bytes 0x12 and 0x34 give 0x1234 (4660).
    /// </summary>
    public virtual bool TryReadWord(out int value)
    {
        if (!EnsureAvailable())
        {
            value = 0;
            return false;
        }

        remaining--;
        value = buffer[position++] << 8;
        if (!EnsureAvailable())
        {
            return false;
        }

        remaining--;
        value += buffer[position++];
        return true;
    }

    public virtual bool TryReadByte(out int value)
    {
        if (remaining == 0 && !nmFgZ())
        {
            value = 0;
            return false;
        }

        remaining--;
        value = buffer[position++];
        return true;
    }

    /// <summary>
    /// Copies only from the current buffer and never refills it. It returns min(count, remaining),
    /// which is 0 when the buffer is empty, and fills target from index 0.
    /// </summary>
    public virtual int ReadBytes(byte[] target, int count)
    {
        int available = count;
        if (available > remaining) available = remaining;

        for (int n = 0; n < available; n++)
        {
            target[n] = buffer[position];
            position++;
            remaining--;
        }
        return available;
    }

    /// <summary>
    /// nmFgZ is called only when no bytes remain, so a partly read buffer is never replaced.
    /// </summary>
    public virtual bool EnsureAvailable()
    {
        if (remaining == 0 && !nmFgZ())
        {
            return false;
        }
        return true;
    }
}
