namespace PrivovanSoft.Document
{
    /// <summary>
    /// Data of a check box form field.
    /// </summary>
    internal sealed class FormCheckBoxData : FormFieldData
    {
        public FormCheckBoxData(Field field) : base(field)
        {
        }

        /// <summary>
        /// Size of the box in points; null sizes it to the text.
        /// </summary>
        public double? Size { get; set; }

        public bool DefaultValue { get; set; }

        /// <summary>
        /// Whether the box is checked; null means the default value.
        /// </summary>
        public bool? Value { get; set; }

        /// <summary>
        /// 1 when the box shows checked (its value, else its default), 0 otherwise.
        /// </summary>
        public int ValueOrDefault
        {
            get { return this.Value.GetValueOrDefault(this.DefaultValue) ? 1 : 0; }
        }

        internal override void CopyFrom(FormFieldData source)
        {
            base.CopyFrom(source);
            FormCheckBoxData other = source as FormCheckBoxData;
            if (other == null) return;
            this.Size = other.Size;
            this.DefaultValue = other.DefaultValue;
            this.Value = other.Value;
        }
    }
}
