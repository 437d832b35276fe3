/*
 * Independent bool switches, one per account category, plus O365AccountsOnly and GuestUsers. Every
 * switch defaults to false, and the class checks no combination of them.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class ExchangeAccountOptions
{
    public bool Mailboxes { get; set; }
    public bool Users { get; set; }
    public bool Contacts { get; set; }
    public bool DistributionLists { get; set; }
    public bool Rooms { get; set; }
    public bool Equipments { get; set; }
    public bool OnlineDistributionLists { get; set; }
    public bool SecurityGroups { get; set; }
    /// <summary>
    /// The property is spelled SharedMailboxs as written. Renaming it changes the name that
    /// name-based binding or serialization matches.
    /// </summary>
    public bool SharedMailboxs { get; set; }
    public bool DefaultSecurityGroups { get; set; }
    public bool PublicFolders { get; set; }
    public bool O365AccountsOnly { get; set; }
    public bool GuestUsers { get; set; }
    public bool Microsoft365Groups { get; set; }
    public bool MailEnabledSecurityGroups { get; set; }
}
