using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// An online recipient offered in account pickers (delegation, mail flow, signature groups); Id is its
/// primary e-mail address when it comes from a mailbox list.
/// </summary>
public class ExchangeOnlineAccountUi
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public int AccountId { get; set; }
    public ExchangeOnlineRecipientTypeUi Type { get; set; }
    public ExchangeOnlineAccountSelectorGroupTypeUi SelectorGroupType { get; set; }
    public PublicFolderPermissionType? PublicFolderPermission { get; set; }
    public bool SelectedByDefault { get; set; }
    public string PermissionItems { get; set; }
    public string UserPrincipalName { get; set; }
    public string Identity { get; set; }
}
