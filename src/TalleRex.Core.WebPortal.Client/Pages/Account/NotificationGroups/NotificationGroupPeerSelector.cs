/*
 * Select box listing the user's peers grouped by role. On initialization it sets the placeholder
 * and fetches all peers for UserId, optionally including the global admin. It then turns them into
 * groups whose items are labelled with full name and email and carry the user id as text.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups;

public class NotificationGroupPeerSelector : Select2Base<Select2Group, int>
{
    [Inject]
    private IPeersController PeersController { get; set; }

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public bool AddGlobalAdmin { get; set; } = false;

    [Parameter]
    public string SelectorPlaceholder { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // An explicit SelectorPlaceholder takes priority. Otherwise the localized text depends on
        // whether multiple selection is on.
        InnerPlaceHolder =
            SelectorPlaceholder ??
            this.Localize(Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One", null);

        var dtoChilds = await PeersController.GetPeersAll(UserId, AddGlobalAdmin);
        var allPeers = dtoChilds.GroupBy(peer => GetGroupName(peer));

        InnerItems = allPeers.Select(group => new Select2Group()
        {
            Text = group.Key,
            Items = group.Select(item => new Select2Item()
            {
                Text = $"{item.FullName} ({item.Email})",
                Value = item.UserId.ToString()
            }).ToArray()
        }).ToArray();
    }

    /// <summary>
    /// A non-empty peer role name is used as it is. Otherwise the role id picks the label: a peer
    /// with no role name and RoleId Customer goes into the CustomerAdmin group, and any role not
    /// listed uses its own localized text.
    /// </summary>
    private string GetGroupName(Dto.Users.PeerRow peer) =>
        !string.IsNullOrEmpty(peer.PeerRoleName)
            ? peer.PeerRoleName
            : peer.RoleId switch
            {
                Dto.Users.UserRoleUi.Administrator => Dto.Users.UserPeerRoleUi.Administrator.Localize(),
                Dto.Users.UserRoleUi.Reseller => Dto.Users.UserPeerRoleUi.Reseller.Localize(),
                Dto.Users.UserRoleUi.Customer => Dto.Users.UserPeerRoleUi.CustomerAdmin.Localize(),
                _ => peer.RoleId.Localize()
            };
}
