namespace PrivovanSoft.Document
{
    /// <summary>
    /// Data of a text form field: its kind, default text, length limit and format.
    /// </summary>
    internal sealed class FormTextData : FormFieldData
    {
        public FormTextData(Field field) : base(field)
        {
            this.MaximumLength = int.MaxValue;
            this.TextType = FormTextType.Regular;
        }

        public FormTextType TextType { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>
        /// Largest number of characters; int.MaxValue means no limit.
        /// </summary>
        public int MaximumLength { get; set; }

        public string ValueFormat { get; set; }

        /// <summary>
        /// Number of lines of the default text (at least 1).
        /// </summary>
        public int NumberOfLines
        {
            get { return string.IsNullOrEmpty(this.DefaultValue) ? 1 : this.DefaultValue.Split('\n').Length; }
        }

        internal override void CopyFrom(FormFieldData source)
        {
            base.CopyFrom(source);
            FormTextData other = source as FormTextData;
            if (other == null) return;
            this.TextType = other.TextType;
            this.DefaultValue = other.DefaultValue;
            this.MaximumLength = other.MaximumLength;
            this.ValueFormat = other.ValueFormat;
        }
    }
}
