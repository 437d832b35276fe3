namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangePublicFolder
{
    public ExchangeAccount[] AcceptAccounts { get; set; }
    public ExchangeAccount[] Accounts { get; set; }
    public string DisplayName { get; set; }
    public bool HideFromAddressBook { get; set; }
    public bool MailEnabled { get; set; }
    public string NETBIOS { get; set; }
    public string Name { get; set; }
    public string NetBios { get; set; }
    public ExchangeAccount[] RejectAccounts { get; set; }
    public bool RequireSenderAuthentication { get; set; }
    public string SAMAccountName { get; set; }
    public string SamAccountName { get; set; }
}
