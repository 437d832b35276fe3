namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// The members that the WebDAV portal calls (in process) for remote desktop feed sign-in: it makes a one-time token,
/// stores only its SHA-1 Base64 hash on the user's Exchange account (ExchangeAccounts.RdsToken) and presents the plain
/// token to the feed's sign-in page, which checks it against that hash.
/// </summary>
public partial interface IOrganizationController
{
    void SetExchangeAccountsRdsToken(int accountId, string tokenHash);

    /// <summary>Whether the hash matches the one stored on the login's Exchange account in that organization.</summary>
    TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps.ValidateRdsTokenResult ValidateRdsToken(string login, string tokenHash, int orgItemId);
}
