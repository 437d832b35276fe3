namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeContact
{
    public int Id { get; set; }
    public string Owner { get; set; }
    public string OrganizationId { get; set; }
    public string AlertFilter { get; set; }
    public ExchangeAccount ExchangeItem { get; set; }
    public string MailboxModeTexts { get; set; }
    public string BlackBerryUserTexts { get; set; }
    public bool BypassListDelivery { get; set; }
    public string[] EmailAddresses { get; set; }
    public bool IsUcsEnabled { get; set; }
    public ExchangeAccount[] AcceptAccounts { get; set; }
    public string AccountName { get; set; }
    public string Address { get; set; }
    public string BusinessPhone { get; set; }
    public string City { get; set; }
    public string Company { get; set; }
    public string Country { get; set; }
    public string Department { get; set; }
    public string DisplayName { get; set; }
    public string EmailAddress { get; set; }
    public string Fax { get; set; }
    public string FirstName { get; set; }
    public bool HideFromAddressBook { get; set; }
    public string HomePhone { get; set; }
    public string Initials { get; set; }
    public string JobTitle { get; set; }
    public string LastName { get; set; }
    public ExchangeAccount ManagerAccount { get; set; }
    public string MobilePhone { get; set; }
    public string Notes { get; set; }
    public string Office { get; set; }
    public string Pager { get; set; }
    public ExchangeAccount[] RejectAccounts { get; set; }
    public bool RequireSenderAuthentication { get; set; }
    public string SAMAccountName { get; set; }
    public string State { get; set; }
    public int UseMapiRichTextFormat { get; set; }
    public string WebPage { get; set; }
    public string Zip { get; set; }
}
