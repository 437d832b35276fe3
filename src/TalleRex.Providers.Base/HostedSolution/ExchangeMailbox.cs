using TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeMailbox
{
    public ExchangeAccount[] AcceptAccounts { get; set; }
    public string AccountName { get; set; }
    public ExchangeAccountType AccountType { get; set; }
    public string Address { get; set; }
    public int ArchiveSizeMB { get; set; }
    public int? ArchivingMailboxPlanId { get; set; }
    public string BusinessPhone { get; set; }
    public ExchangeAccount[] CalendarAccounts { get; set; }
    public string City { get; set; }
    public string Company { get; set; }
    public ExchangeAccount[] ContactAccounts { get; set; }
    public string Country { get; set; }
    public string Department { get; set; }
    public bool Disabled { get; set; }
    public int? DisclaimerId { get; set; }
    public string DisplayName { get; set; }
    public bool DoNotDeleteOnForward { get; set; }
    public string Domain { get; set; }
    public bool EmailSecurityEnabled { get; set; }
    public bool EnableActiveSync { get; set; }
    public bool EnableArchiving { get; set; }
    public bool EnableForwarding { get; set; }
    public bool EnableIMAP { get; set; }
    public bool EnableLitigationHold { get; set; }
    public bool EnableMAPI { get; set; }
    public bool EnableOWA { get; set; }
    public bool EnablePOP { get; set; }
    public string ExchangeGuid { get; set; }
    public string Fax { get; set; }
    public string FirstName { get; set; }
    public ExchangeAccount ForwardingAccount { get; set; }
    public ExchangeAccount[] FullAccessAccounts { get; set; }
    public bool HideFromAddressBook { get; set; }
    public string HomePhone { get; set; }
    public string Initials { get; set; }
    public long IssueWarningKB { get; set; }
    public string JobTitle { get; set; }
    public int JournalingRuleId { get; set; }
    public JournalingRuleScope JournalingRuleScope { get; set; }
    public int KeepDeletedItemsDays { get; set; }
    public DateTime LastLogoff { get; set; }
    public DateTime LastLogon { get; set; }
    public string LastName { get; set; }
    public bool MailboxPlanArchivingEnabled { get; set; }
    public int MailboxPlanId { get; set; }
    public ExchangeAccount ManagerAccount { get; set; }
    public int MaxReceiveMessageSizeKB { get; set; }
    public int MaxRecipients { get; set; }
    public int MaxSendMessageSizeKB { get; set; }
    public string MobilePhone { get; set; }
    public string Notes { get; set; }
    public string Office { get; set; }
    public ExchangeAccount[] OnBehalfOfAccounts { get; set; }
    public string Pager { get; set; }
    public long ProhibitSendKB { get; set; }
    public long ProhibitSendReceiveKB { get; set; }
    public long RecoverabelItemsSpace { get; set; }
    public long RecoverabelItemsWarning { get; set; }
    public ExchangeAccount[] RejectAccounts { get; set; }
    public int? ReplySignatureId { get; set; }
    public bool RequireSenderAuthentication { get; set; }
    public ExchangeAccount[] SendAsAccounts { get; set; }
    public ExchangeAccount[] SendOnBehalfAccounts { get; set; }
    public int? SignatureId { get; set; }
    public string State { get; set; }
    public int TotalItems { get; set; }
    public int TotalSizeMB { get; set; }
    public string WebPage { get; set; }
    public string Zip { get; set; }
}
