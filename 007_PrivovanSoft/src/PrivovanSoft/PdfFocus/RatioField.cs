using System;

    /// <summary>
    /// Slider-like field stored under the Squiggly subtype. The value and maximum are kept as
    /// invariant-culture strings in the property store.
    /// </summary>
    internal sealed class RatioField :
        NodeBase3,
        Zt,
        StyledNode,
        IMeasurable,
        CompletionOption,
        EventTarget,
        ITextSerializer,
        IParentNode,
        IVersioned,
        IAnchor,
        IDescribed,
        bU
    {
        private readonly NodeList4 _measExt = new NodeList4();

        public RatioField(
            DocumentContext p,
            string name = null
        ) : base(
            p,
            KeyNames.SquigglySubtype,
            name,
            0
        )
        {

        }

        public Group GetMetadata()
        {
            return _measExt;
        }

        /// <summary>
        /// This function checks if a value is set for this slider control.
        /// </summary>
        /// <returns>If this slider control has a value, true is returned, otherwise false is returned.</returns>
        public bool GetStyleSheet()
        {
            // An empty string counts as no value, the same as an absent one.
            return !String.IsNullOrEmpty(PropertyStore.Z(this, PropertyKeys.I));
        }

        /// <summary>
        /// This function returns the value of this slider control, or 0 when none is set.
        /// </summary>
        /// <returns>Value of this slider control.</returns>
        public double GetValue()
        {
            return StringUtil.Z(PropertyStore.Z(this, PropertyKeys.I), 0.0);
        }

        /// <summary>
        /// This function sets the value of this slider control to the given value.
        /// </summary>
        public void SetValue(double value)
        {
            // The invariant culture keeps the decimal point as '.', whatever the current locale
            // is.
            PropertyStore.Z(this, PropertyKeys.I, value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo), false);
        }

        /// <summary>
        /// This function returns the maximum of this slider control, or 1 when none is set.
        /// </summary>
        /// <returns>Maximum of this slider control.</returns>
        public double GetMaximum()
        {
            return StringUtil.Z(PropertyStore.Z(this, PropertyKeys.Zh), 1.0);
        }

        /// <summary>
        /// This function sets the maximum of this slider control to the given value.
        /// </summary>
        public void SetMaximum(double value)
        {
            PropertyStore.Z(this, PropertyKeys.Zh, value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo), false);
        }

        /// <summary>
        /// This function returns the value divided by the maximum, clamped to the range 0 to 1.
        /// </summary>
        /// <returns>Ratio of this slider control, or -1 when no value is set.</returns>
        public double GetRatio()
        {
            // -1 marks "no value" and cannot be confused with a real ratio, which stays within 0
            // to 1.
            if (!this.GetStyleSheet())
                return -1;
            else
                return Math.Max(Math.Min(this.GetValue() / this.GetMaximum(), 1), 0);
        }
    }
