using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

/// <summary>
/// Page base for editing a peer's general settings (the Edit and EditAdmin pages supply the
/// navigation controls, as the create, list and locations pages' bases take theirs): the peer's
/// names, e-mails, role and sign-in status, saved through EditPeer, with the password reset link,
/// the peer's tabs and its deletion.
/// </summary>
public abstract partial class EditBase : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IPeersController PeersController { get; set; } = null!;
    [Inject] private IPeerRolesController PeerRolesController { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery(Name = "peerId")]
    public int PeerId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    protected abstract Control UserPeersResetPasswordControl { get; }

    protected abstract Control UserPeersIndexControl { get; }

    protected abstract Control UserPeersEditControl { get; }

    private UserPeerEditModel? Model { get; set; }
    private DropdownSelectorItem<int>[] _roleList = [];
    private readonly DropdownSelectorItem<UserLoginStatusUi>[] _statusList = Enum.GetValues<UserLoginStatusUi>()
        .Select(status => new DropdownSelectorItem<UserLoginStatusUi>(status, status.Localize()))
        .ToArray();
    private bool _isSubmitting;
    private bool _isDeleting;
    private ConfirmPeerAccountDeletionModalDialog? _confirmDeleteModal;

    private string ResetPasswordUrl => UrlInfo.BuildUrl(UserPeersResetPasswordControl, UserId,
        queryParams: new QueryParams { [QueryParam.PeerId] = PeerId.ToString() });

    private string PeerDisplayName
    {
        get
        {
            var displayName = string.Join(" ", new[] { Model?.FirstName, Model?.LastName }
                .Where(value => !string.IsNullOrWhiteSpace(value)));
            return !string.IsNullOrWhiteSpace(displayName) ? displayName : Model?.Username ?? string.Empty;
        }
    }

    private string PeerInitials => string.Concat(PeerDisplayName
        .Split(' ', StringSplitOptions.RemoveEmptyEntries)
        .Select(part => char.ToUpperInvariant(part[0]))
        .Take(2));

    protected override async Task OnInitializedAsync()
    {
        var peer = await PeersController.GetPeerById(PeerId);
        var roles = await PeerRolesController.GetPeerRolesForPeerForm(UserId);
        var nameNotFound = LocalizationHelper.Localize(this, "NameNotFound");
        var systemMarker = LocalizationHelper.Localize(this, "SystemRole");

        // The role list is the create page's, with the peer's current role kept even when the
        // list would hide it; a peer without a role of its own gets its account role's system role.
        var roleList = PeerRoleDropdownItems.Build(roles, nameNotFound, false, systemMarker);
        if (peer.PeerRole <= 0)
            peer.PeerRole = PeerRoleDropdownItems.SystemRoleIdOf(roles, peer.RoleId);
        PeerRoleDropdownItems.KeepCurrentRole(roleList, roles, peer.PeerRole, nameNotFound, systemMarker);
        _roleList = roleList.ToArray();

        Model = peer;
    }

    private async Task HandleSubmit()
    {
        if (Model == null)
            return;

        try
        {
            _isSubmitting = true;
            await PeersController.EditPeer(PeerId, Model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "RequestCompletedSuccessfully"));
            GoToIndex();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSubmitting = false;
        }
    }

    private Task OpenDeleteDialog() => _confirmDeleteModal?.OpenDialog() ?? Task.CompletedTask;

    private void GoToIndex() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(UserPeersIndexControl, UserId));
}
