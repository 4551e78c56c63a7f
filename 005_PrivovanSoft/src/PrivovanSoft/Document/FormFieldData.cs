namespace PrivovanSoft.Document
{
    /// <summary>
    /// Data of a form field (a Field of type FormCheckBox, FormDropDown or FormText): its name,
    /// whether it can be filled in, the macros run on entry and exit, and its help texts.
    /// </summary>
    internal abstract class FormFieldData
    {
        protected FormFieldData(Field field)
        {
            this.Field = field;
            this.Enabled = true;
            this.IsHelpTextAutoEntry = true;
            this.IsStatusTextAutoEntry = true;
        }

        /// <summary>
        /// The field this data belongs to; null while a reader builds the data.
        /// </summary>
        public Field Field { get; internal set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public bool CalculateOnExit { get; set; }

        public string EntryMacro { get; set; }

        public string ExitMacro { get; set; }

        public string HelpText { get; set; }

        public bool IsHelpTextAutoEntry { get; set; }

        public string StatusText { get; set; }

        public bool IsStatusTextAutoEntry { get; set; }

        /// <summary>
        /// Copies the settings of another form field data of the same kind.
        /// </summary>
        internal virtual void CopyFrom(FormFieldData source)
        {
            this.Name = source.Name;
            this.Enabled = source.Enabled;
            this.CalculateOnExit = source.CalculateOnExit;
            this.EntryMacro = source.EntryMacro;
            this.ExitMacro = source.ExitMacro;
            this.HelpText = source.HelpText;
            this.IsHelpTextAutoEntry = source.IsHelpTextAutoEntry;
            this.StatusText = source.StatusText;
            this.IsStatusTextAutoEntry = source.IsStatusTextAutoEntry;
        }
    }
}
