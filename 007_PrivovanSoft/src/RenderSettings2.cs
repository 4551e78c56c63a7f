/*
 * Mutable render settings. Spacing, flow and wrap are kept as nullables, so HasOverrides can tell
 * whether any of them was set, and their getters return the default value while unset.
 * ResetDefaults restores every field, and Clone copies all of them.
 */
using System;

internal sealed class RenderSettings2
{
    private SizeD origin;
    private CellKind mode;
    private Margins alignment;
    private Matrix? spacing;
    private AxisSpec? flow;
    private OwKind? wrap;
    private int depth;

    internal RenderSettings2()
    {
        ResetDefaults();
    }

    public SizeD GetOrigin() => origin;
    public void SetOrigin(SizeD value) => origin = value;

    public CellKind GetMode() => mode;
    public void SetMode(CellKind value) => mode = value;

    public Margins GetAlignment() => alignment;
    public void SetAlignment(Margins value) => alignment = value;

    /// <summary>
    /// An unset spacing returns default(Matrix).
    /// </summary>
    public Matrix GetSpacing() => spacing.GetValueOrDefault();
    public void SetSpacing(Matrix value) => spacing = new Matrix?(value);

    public AxisSpec GetFlow() => flow.GetValueOrDefault();
    public void SetFlow(AxisSpec value) => flow = new AxisSpec?(value);

    public OwKind GetWrap() => wrap.GetValueOrDefault();
    public void SetWrap(OwKind value) => wrap = new OwKind?(value);

    public int GetDepth() => depth;
    public void SetDepth(int value)
    {
        // Clamped to the range 1 to 10, so 0 becomes 1 and 25 becomes 10.
        depth = Math.Max(1, Math.Min(10, value));
    }

    /// <summary>
    /// Only the three nullable fields count as overrides.
    /// </summary>
    public bool HasOverrides() => spacing.HasValue || flow.HasValue || wrap.HasValue;

    public void ResetDefaults()
    {
        origin = new SizeD(0d, 0d);
        mode = default(CellKind);
        alignment = Margins.b;
        spacing = null;
        flow = null;
        wrap = null;
        depth = 1;
    }

    internal RenderSettings2 Clone()
    {
        // MemberwiseClone gives a shallow field-by-field copy.
        return (RenderSettings2)MemberwiseClone();
    }
}
