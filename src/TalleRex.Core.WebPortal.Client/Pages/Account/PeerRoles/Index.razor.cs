/*
 * Code-behind for a page that lists the peer roles of the user named by the userId query
 * parameter. On start it loads that user's role. The role decides whether the inheritance column
 * and button appear, and whether roles owned by others get a checkbox. Checkbox toggles are
 * collected in a pending map and sent together by the set-inheritance action, which then reloads
 * the table. Copy actions track in-progress and just-copied roles per id so a row's icon and class
 * can switch briefly after a copy.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles;

public partial class Index
{
    /// <summary>
    /// Pending inheritance edits keyed by role id, holding only changes not yet sent.
    /// </summary>
    private readonly Dictionary<int, bool> _inheritableChanging = new();
    /// <summary>
    /// Roles with a copy request running, used to ignore repeated clicks on the same row.
    /// </summary>
    private readonly HashSet<int> _copyingRoleIds = new();
    /// <summary>
    /// Roles whose row should show the copied icon and class for now.
    /// </summary>
    private readonly HashSet<int> _copiedRoleIds = new();

    [Inject]
    private IUsersController UsersController { get; set; } = default!;

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = default!;

    [Inject]
    private IPeerRolesController PeerRolesController { get; set; } = default!;

    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    private UserRoleUi? _selectedUserRole;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    private ISimpleTable _table = null!;

    private bool IsInheritanceBtnAndColumnVisible { get; set; }

    private string BuildViewUrl(int id)
    {
        var queryParams = new QueryParams
        {
            { QueryParam.PeerRoles_PeerRoleId, id.ToString() }
        };

        return UrlInfo.BuildUrl(Control.PeerRoles_Edit, userId: UserId, queryParams: queryParams);
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        var userDetails = await UsersController.GetUserInfo(UserId);

        _selectedUserRole = userDetails.Role;

        IsInheritanceBtnAndColumnVisible =
            userDetails.Role is UserRoleUi.Administrator or UserRoleUi.Reseller;
    }

    private async Task OnCopyClick(int peerRoleId)
    {
        // Add returns false when a copy of this role is already running, so a second click does
        // nothing.
        if (!_copyingRoleIds.Add(peerRoleId))
        {
            return;
        }

        try
        {
            await PeerRolesController.Copy(peerRoleId, UserId);
            await _table.Reload(true);

            _copyingRoleIds.Remove(peerRoleId);
            _copiedRoleIds.Add(peerRoleId);
            await InvokeAsync(StateHasChanged);

            await JsHelper.ToastSuccess(Js, Loc["PeerRoleCopiedSuccessfully"]);
            // Keeps the check icon showing for two seconds before the finally block clears it.
            await Task.Delay(TimeSpan.FromSeconds(2));
        }
        finally
        {
            // Also runs when Copy or Reload throws, so a failed copy never leaves the role stuck
            // as copying.
            _copyingRoleIds.Remove(peerRoleId);
            _copiedRoleIds.Remove(peerRoleId);
        }
    }

    private bool IsRoleCopied(int peerRoleId)
    {
        return _copiedRoleIds.Contains(peerRoleId);
    }

    private string GetCopyActionIcon(int peerRoleId)
    {
        return IsRoleCopied(peerRoleId) ? "brilalin-check" : "brilalin-copy";
    }

    private string GetCopyActionClass(int peerRoleId)
    {
        return IsRoleCopied(peerRoleId)
            ? "peer-role-row-action peer-role-row-action--copied"
            : "peer-role-row-action";
    }

    private async Task OnSetInheritanceClick()
    {
        if (_inheritableChanging.Count == 0)
        {
            return;
        }

        // If this call throws, the staged edits are kept and can be sent again.
        await PeerRolesController.SetInheritance(UserId, _inheritableChanging);

        _inheritableChanging.Clear();
        await _table.Reload(true);
    }

    private void OnInheritanceChanged(PeerRoleRow row, bool value)
    {
        // A second toggle of the same row returns it to its loaded value, so its entry is dropped.
        // For example, unchecked then checked stages true, and unchecking again removes the entry.
        if (!_inheritableChanging.Remove(row.Id))
        {
            _inheritableChanging[row.Id] = value;
        }

        // Writes to the same field that GetEffectiveChecked reads for this row.
        if (row.OwnerUserId == UserId)
        {
            row.Inheritable = value;
        }
        else
        {
            row.IsResharedByMe = value;
        }
    }

    private async Task<PeerRoleRow[]> LoadData()
    {
        return await PeerRolesController.GetPeerRoles(UserId);
    }

    private bool IsCheckboxVisibleForRow(PeerRoleRow row)
    {
        if (row.IsSystem)
        {
            return false;
        }

        if (row.OwnerUserId == UserId)
        {
            return true;
        }

        // Roles owned by someone else get a checkbox only when the viewed user is a reseller and
        // the owner made the role inheritable.
        return _selectedUserRole == UserRoleUi.Reseller && row.Inheritable;
    }

    private bool GetEffectiveChecked(PeerRoleRow row)
    {
        return row.OwnerUserId == UserId ? row.Inheritable : row.IsResharedByMe;
    }

    private bool IsCheckboxDisabledForRow(PeerRoleRow row)
    {
        if (row.OwnerUserId == UserId)
        {
            // An inheritable owned role cannot be switched off while direct customers or
            // descendant resellers use it. A non-inheritable one can always be switched on.
            return row.Inheritable
                && (row.IsUsedByOwnerDirectCustomers || row.IsResharedByDescendantResellers);
        }

        // A reshared role cannot be withdrawn while customers it was reshared to still use it.
        return row.IsResharedByMe && row.IsUsedByMyResharedCustomers;
    }
}
