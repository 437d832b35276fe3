using TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDistributionList
{
    public ExchangeAccount[] AcceptAccounts { get; set; }
    public string AccountName { get; set; }
    public string DisplayName { get; set; }
    public bool EnableJournaling { get; set; }
    public bool HideFromAddressBook { get; set; }
    public int JournalingRuleId { get; set; }
    public JournalingRuleScope JournalingRuleScope { get; set; }
    public bool JournalingVisible { get; set; }
    public ExchangeAccount[] ManagerAccount { get; set; }
    public ExchangeAccount[] MembersAccounts { get; set; }
    public string Notes { get; set; }
    public int OrganizationLocationId { get; set; }
    public ExchangeAccount[] RejectAccounts { get; set; }
    public bool RequireAuthenticated { get; set; }
    public bool RequireSenderAuthentication { get; set; }
    public string SAMAccountName { get; set; }
    public ExchangeAccount[] SendAsAccounts { get; set; }
    public ExchangeAccount[] SendOnBehalfAccounts { get; set; }
    public int EmailPolicyId { get; set; }
    public int ExchangeAccountId { get; set; }
    public string ManagedBy { get; set; }
    public string MemberOf { get; set; }
    public string PublicFolderAvailability { get; set; }
    public bool ReportToManagerEnabled { get; set; }
    public bool ReportToOriginatorEnabled { get; set; }
    public string RolesId { get; set; }
}
