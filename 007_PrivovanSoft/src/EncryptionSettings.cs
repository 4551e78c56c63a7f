/// <summary>
/// Holds an encryption level, owner and user passwords, and permission flags, each behind a getter
/// and a same-named setter with no checks. A new instance starts at RC4_40, with both passwords
/// null and DisallowAll permissions, and any value not set later keeps that default.
/// </summary>
internal sealed class EncryptionSettings
{
    private EncryptionLevelKind encryptionLevel;
    private string ownerPassword;
    private string userPassword;
    private DocumentPermissions permissions;

    internal EncryptionSettings()
    {
        this.EncryptionLevel(EncryptionLevelKind.RC4_40);
        this.OwnerPassword(null);
        this.UserPassword(null);
        this.Permissions(DocumentPermissions.DisallowAll);
    }

    public EncryptionLevelKind EncryptionLevel()
    {
        return encryptionLevel;
    }

    public void EncryptionLevel(EncryptionLevelKind value)
    {
        encryptionLevel = value;
    }

    public string OwnerPassword()
    {
        return ownerPassword;
    }

    public void OwnerPassword(string value)
    {
        ownerPassword = value;
    }

    public string UserPassword()
    {
        return this.userPassword;
    }

    public void UserPassword(string value)
    {
        this.userPassword = value;
    }

    public DocumentPermissions Permissions()
    {
        return this.permissions;
    }

    public void Permissions(DocumentPermissions value)
    {
        this.permissions = value;
    }
}
