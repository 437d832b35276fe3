namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// Database names of the hosting plan quotas (the QuotaName column). The portal's QuotaNameMap pairs each
/// constant with the QuotaUi member of the same name (underscores and case ignored).
/// </summary>
public static class Quotas
{
    public const string FTP_ACCOUNTS = "FTP.Accounts";
    public const string MAIL_ACCOUNTS = "Mail.Accounts";
    public const string MAIL_FORWARDINGS = "Mail.Forwardings";
    public const string MAIL_GROUPS = "Mail.Groups";
    public const string MAIL_LISTS = "Mail.Lists";
    public const string WEB_SITES = "Web.Sites";
    public const string OS_DISKSPACE = "OS.Diskspace";
    public const string WEB_IP_ADDRESSES = "Web.IPAddresses";
    public const string ORG_HOSTED_ORGANIZATIONS = "HostedSolution.Organizations";
}
