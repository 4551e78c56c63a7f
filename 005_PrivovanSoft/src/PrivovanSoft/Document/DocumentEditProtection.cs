namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents document edit protection.
    /// </summary>
    internal sealed class DocumentEditProtection 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentEditProtection"/> class.
        /// </summary>
        internal DocumentEditProtection()
        {
            // A new protection starts with no restriction, no password and no enforcement.
            this.EditingRestriction = EditingRestrictionType.None;
            this.Protection = new DocumentProtection();
        }

        /// <summary>
        /// Sets a password enabling or disabling formatting or fillindg-in restrictions.
        /// </summary>
        /// <param name="password">Specifies the password for formatting or fillindg-in restrictions.</param>
        public void SetPassword(string password)
        {
            // The password is handed to the underlying protection object. This method does not
            // change whether enforcement is on.
            this.Protection.SetPassword(password);
        }

        /// <summary>
        /// Gets or sets the restricted editing mode.
        /// </summary> 
        public EditingRestrictionType EditingRestriction { get; set; }

        /// <summary>
        /// Gets is there a protection password.
        /// </summary>
        public bool HasPassword
        {
            get { return this.Protection.HasPassword; }
        }

        /// <summary>
        /// Gets or sets the form field formatting restriction.
        /// </summary> 
        public bool LimitFormatting { get; set; }

        /// <summary>
        /// Gets or sets the editing restrictions.
        /// </summary> 
        public bool EnforceEditingRestriction { get; set; }

        /// <summary>
        /// Starts enforcing protection with the specified parameters.
        /// </summary>
        /// <param name="editingRestrictionType">Specifies document edit protection type.</param>
        /// <param name="password">Specifies the password for enabling or disabling form field protection.</param>
        public void StartEnforcingProtection(EditingRestrictionType editingRestrictionType, string password)
        {
            this.EditingRestriction = editingRestrictionType;
            this.EnforceEditingRestriction = true;
            // The restriction type and enforcement are set first, then the password, so all three
            // take effect in a single call.
            this.SetPassword(password);
        }

        /// <summary>
        /// Disables document edit protection.
        /// </summary>
        public void StopProtection()
        {
            this.EnforceEditingRestriction = false;
            // Turning enforcement off resets the password data, but the restriction type is kept.
            this.Protection.Reset();
        }

        internal DocumentEditProtection Clone()
        {
            // The protection data is copied through its own Clone, so changing the copy's password
            // does not affect the source.
            return new DocumentEditProtection()
            {
                EditingRestriction = this.EditingRestriction,
                LimitFormatting = this.LimitFormatting,
                EnforceEditingRestriction = this.EnforceEditingRestriction,
                Protection = this.Protection.Clone(),
            };
        }

        /// <summary>
        /// This field is shared with Clone and the property initialisers, so it must never be left
        /// null.
        /// </summary>
        internal DocumentProtection Protection;
    }
}
