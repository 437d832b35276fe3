/*
 * Plain data holder for one mailbox: account id, display name and user principal name.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;

public class DisclaimerMailboxUi
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
}
