namespace TalleRex.Core.WebDavPortal.Dto.Account
{
    /// <summary>
    /// Credential issuing states; NoCredentialData is the default value 0.
    /// </summary>
    public enum VerifiedIdCredentialStatusUi
    {
        NoCredentialData,
        ScanRequired,
        Loading,
        Expired,
        Confirmed
    }
}
