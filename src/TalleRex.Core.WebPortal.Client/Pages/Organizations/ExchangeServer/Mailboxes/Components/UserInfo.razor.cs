/*
 * Loads the display name and service level of one account when the component initializes. If
 * AccountId is null, no call is made and _userInfo stays null.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class UserInfo
{
    [Parameter, EditorRequired]
    public int PackageId { get; set; }
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }
    [Parameter, EditorRequired]
    public int? AccountId { get; set; }
    [Parameter]
    public bool ShowVip { get; set; }
    [Inject]
    private IUserTabsController TabsController { get; set; } = default!;
    private UserDisplayNameServiceLevel? _userInfo;

    /// <summary>
    /// This runs only once, so a later change to AccountId does not reload the data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (AccountId != null)
        {
            // The cast is valid because of the null check above.
            _userInfo = await TabsController.GetUserDisplayNameServiceLevel(OrgItemId, (int)AccountId, PackageId);
        }

        await base.OnInitializedAsync();
    }
}
