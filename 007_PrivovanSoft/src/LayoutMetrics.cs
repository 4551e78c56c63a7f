internal sealed class LayoutMetrics
{
    private double _ascent;
    private double _descent;
    internal LayoutMetrics() {
        // Defaults are an ascent of 35.4, held in a double from a float literal, and a descent of
        // zero.
        this.Ascent(35.400001525878906);
        this.Descent(0.0);
    }
    public double Ascent() {
        return this._ascent;
    }
    public void Ascent(double value) {
        this._ascent = value;
    }
    public double Descent() {
        return this._descent;
    }
    public void Descent(double value) {
        this._descent = value;
    }
}
