namespace PrivovanSoft.Document
{
    internal sealed class DocumentWriteProtection
    {
        internal DocumentProtection Protection;
        bool readOnlyRecommended;

        internal DocumentWriteProtection()
        {
            // Goes through the property, which only stores the value.
            this.ReadOnlyRecommended = false;
            this.Protection = new DocumentProtection();
        }
        /// <summary>
        /// Sets the password to protect the document.
        /// </summary>
        public void SetPassword(string password)
        {
            this.Protection.SetPassword(password);
        }
        /// <summary>
        /// Gets if the document is protected with a password.
        /// </summary>
        public bool HasPassword 
        {
            get
            {
                return this.Protection.HasPassword;
            }
        }
        /// <summary>
        /// Gets or sets whether document is marked as write protected recommended.
        /// </summary>
        public bool ReadOnlyRecommended 
        { 
            get
            {
                return this.readOnlyRecommended;
            }
            set
            {
                this.readOnlyRecommended = value;
            }
        }

        internal DocumentWriteProtection Clone()
        {
            DocumentWriteProtection copy = new DocumentWriteProtection();
            copy.ReadOnlyRecommended = this.ReadOnlyRecommended;
            // Deep copy of the protection, so setting a password on the copy leaves the source
            // unchanged.
            copy.Protection = this.Protection.Clone();
            return copy;
        }
    }
}
