namespace TalleRex.Core.WebDavPortal.Dto.Account
{
    /// <summary>
    /// Credential issuing states; NotIssued is the default value 0.
    /// </summary>
    public enum VerifiedIdCredentialStatusUi
    {
        NotIssued,
        Pending,
        Retrieved,
        Issued,
        Error
    }
}
