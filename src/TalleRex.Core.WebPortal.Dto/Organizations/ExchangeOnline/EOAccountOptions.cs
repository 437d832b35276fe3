/*
 * Holds independent boolean switches, one per recipient category, each false until set; nothing in
 * the class ties them together, so any combination, including all false or both Mailboxes and
 * MailboxesOnly, can be represented.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

public class EOAccountOptions
{
    public bool Mailboxes { get; set; }
    public bool Contacts { get; set; }
    public bool DistributionLists { get; set; }
    public bool SecurityGroups { get; set; }
    public bool MailEnabledSecurityGroups { get; set; }
    public bool DefaultSecurityGroups { get; set; }
    public bool PublicFolders { get; set; }
    public bool GuestUsers { get; set; }
    public bool DynamicDistributionLists { get; set; }
    public bool MailboxesOnly { get; set; }
}
