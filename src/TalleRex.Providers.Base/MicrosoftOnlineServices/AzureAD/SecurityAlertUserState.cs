namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A user account a security alert involves, with the logon it saw; values keep Graph's text.
/// </summary>
public class SecurityAlertUserState
{
    public string AadUserId { get; set; }
    public string AccountName { get; set; }
    public string DomainName { get; set; }
    public string LogonDateTime { get; set; }
    public string LogonId { get; set; }
    public string LogonIp { get; set; }
    public string LogonLocation { get; set; }
    public string LogonType { get; set; }
    public string OnPremisesSecurityIdentifier { get; set; }
    public string RiskScore { get; set; }
    public string UserAccountType { get; set; }
    public string UserPrincipalName { get; set; }
}
