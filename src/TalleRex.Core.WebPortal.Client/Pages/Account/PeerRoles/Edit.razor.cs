/*
 * Code-behind for a Blazor page that edits one peer role belonging to the user named by the userId
 * query value. On initialization it loads that user's role, the peer role, the module groups and
 * the role's stored module access, then turns each stored access level into per-module view, edit,
 * create and delete flags. Saving flattens every group's modules into one update request,
 * refreshes the menu and returns to the role list. Reshare toggles the role's inheritance and
 * reloads it, and delete removes the role and returns to the list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles;

[Authorize]
[Authorize(Policy = "AccessToPeerRoles")]
[Layout(typeof(MainLayout))]
[Route("/account/peer-roles/edit")]
public partial class Edit : ComponentBase
{
    /// <summary>
    /// Value of Model.SystemRole that marks the admin system role, which only the root admin may
    /// edit.
    /// </summary>
    private const int SystemRoleAdmin = 1;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = default!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;
    [Inject]
    private MenuSingleton Menu { get; set; } = default!;
    [Inject]
    private IUsersController Users { get; set; } = default!;
    [Inject]
    private IPeerRolesController PeerRolesController { get; set; } = default!;
    [Inject]
    private CommonJS CommonJs { get; set; } = default!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "peerRoleId")]
    public int PeerRoleId { get; set; }

    private PeerRoleRow Model { get; set; } = default!;
    private List<PeerRoleModuleGroup> ModuleGroups { get; set; } = new();
    /// <summary>
    /// Save, cancel and delete all return to the peer role list for the same UserId.
    /// </summary>
    private string RedirectBackAddress()
        => UrlInfo.BuildUrl(Control.PeerRoles_Index, UserId);

    /// <summary>
    /// Starts true and is cleared in the finally block of OnInitializedAsync, so loading ends even
    /// when a request fails.
    /// </summary>
    private bool _isInitializing = true;
    private bool _hasLoadError;
    private bool _isLoading;
    private bool _isSubmitting;
    private bool _isDeleting;
    private bool _isResharing;
    private bool _canSetInheritable;
    private UserRoleUi? _selectedUserRole;
    private bool IsReadOnly { get; set; }
    /// <summary>
    /// The Model null check matters because Model stays unassigned until initialization loads it.
    /// </summary>
    private bool CanReshare =>
        Model != null
        && IsReadOnly
        && Model.Inheritable
        && !Model.IsSystem
        && _selectedUserRole == UserRoleUi.Administrator;
    /// <summary>
    /// Cases are tested in order and the first match wins. An admin system role in read-only mode
    /// gives AdminSystemRoleReadOnlyDescription, an editable system role gives
    /// SystemRoleDescription, any other read-only role gives ReadOnlyGeneralSettingsDescription,
    /// and everything else gives GeneralSettingsDescription.
    /// </summary>
    private string GeneralSettingsDescriptionKey =>
        Model is { SystemRole: SystemRoleAdmin } && IsReadOnly ? "AdminSystemRoleReadOnlyDescription" :
        Model is { IsSystem: true } && !IsReadOnly ? "SystemRoleDescription" :
        IsReadOnly ? "ReadOnlyGeneralSettingsDescription" :
        "GeneralSettingsDescription";
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var rootUser = await Users.GetUserInfo(UserId);
            _selectedUserRole = rootUser.Role;
            // Only Administrator and SubAdmin users may set a role as inheritable.
            _canSetInheritable = rootUser.Role is UserRoleUi.Administrator or UserRoleUi.SubAdmin;

            Model = await PeerRolesController.GetPeerRoleById(PeerRoleId, UserId);
            var currentUser = await AuthStateProvider.GetCurrentUser();
            // The root admin is the non-peer user whose id is 1.
            var isRootAdmin = !currentUser.IsPeer && currentUser.UserId == 1;
            // Because && binds tighter than ||, the role is read-only when another user owns it,
            // or when it is the admin system role and the current user is not the root admin.
            IsReadOnly = Model.OwnerUserId != UserId || Model.SystemRole == SystemRoleAdmin && !isRootAdmin; //Only root admin can modify admin system role, other cases read only too

            ModuleGroups = await PeerRolesController.GetModuleGroupsList(UserId);
            var peerRoleModules = await PeerRolesController.GetPeerRoleModules(PeerRoleId);

            // With no stored modules, every flag keeps the value GetModuleGroupsList returned.
            if (peerRoleModules.Length == 0)
                return;

            // A group whose Modules is null counts as having no modules.
            foreach (var module in ModuleGroups.SelectMany(group => group.Modules ?? Enumerable.Empty<PeerRoleModuleModelUi>()))
            {
                // Stored modules are matched by PageControlName without regard to case, and
                // Array.Find takes the first match.
                var dbModule = Array.Find(peerRoleModules,
                    db => string.Equals(db.PageControlName, module.PageControlName, StringComparison.InvariantCultureIgnoreCase));

                if (dbModule is not null)
                {
                    // The levels build on each other through enum ordering. For example, a stored
                    // Create level turns on view, edit and create but not delete, because only All
                    // allows delete. Modules with no stored entry are left unchanged.
                    module.AllowView = dbModule.AccessType >= PeerRoleAccessTypeUi.View;
                    module.AllowEdit = dbModule.AccessType >= PeerRoleAccessTypeUi.Edit;
                    module.AllowCreate = dbModule.AccessType >= PeerRoleAccessTypeUi.Create;
                    module.AllowDelete = dbModule.AccessType == PeerRoleAccessTypeUi.All;
                }
            }
        }
        catch (Exception ex)
        {
            // Load failures are recorded and shown as a toast rather than rethrown.
            _hasLoadError = true;
            await ErrorHelper.ToastError(CommonJs, ex);
        }
        finally
        {
            _isInitializing = false;
        }
    }

    private EditForm? _editForm;
    private async Task CompactSaveAsync()
    {
        // Does nothing while another action is loading or when validation fails. It relies on
        // _editForm having been captured from the markup.
        if (_isLoading || !await _editForm!.Validate()) return;
        await HandleSubmit();
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;
            _isSubmitting = true;
            // The menu refresh and navigation run only if the update succeeds. On an exception the
            // error is toasted and the page stays open.
            await UpdatePeerRole();
            await CommonJs.ToastSuccess();
            Menu.UpdateMenuItems();
            NavigationManager.NavigateTo(RedirectBackAddress());
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
        }
        finally
        {
            _isLoading = false;
            _isSubmitting = false;
        }
    }

    private async Task UpdatePeerRole()
    {
        var dto = ModuleGroups.SelectMany(res => res.Modules ?? Enumerable.Empty<PeerRoleModuleModelUi>()).ToArray();

        // When no group has any modules, no update request is sent, and HandleSubmit still shows
        // the success toast.
        if (Model is not null && dto.Length != 0)
        {
            var model = new PeerRoleUi
            {
                Id = Model.Id,
                OwnerUserId = Model.OwnerUserId,
                Name = Model.Name,
                Inheritable = Model.Inheritable,
                PeerRoleModules = dto
            };
            await PeerRolesController.UpdatePeerRole(model);
        }

    }

    private void Cancel()
        => NavigationManager.NavigateTo(RedirectBackAddress());

    private async Task OnReshareChanged(bool value)
    {
        if (Model is null)
            return;

        try
        {
            _isLoading = true;
            _isResharing = true;
            // The dictionary holds a single entry keyed by this role's id. The role is then
            // reloaded so Model reflects the server's inheritance state.
            await PeerRolesController.SetInheritance(UserId, new Dictionary<int, bool>
            {
                [Model.Id] = value
            });

            Model = await PeerRolesController.GetPeerRoleById(Model.Id, UserId);
            await CommonJs.ToastSuccess();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
        }
        finally
        {
            _isLoading = false;
            _isResharing = false;
        }
    }
    #region Delete
    private ModalDialog? _confirmDeleteModal;

    private async Task Delete()
    {
        try
        {
            _isLoading = true;
            _isDeleting = true;
            // The role is deleted by the PeerRoleId from the query string.
            await PeerRolesController.DeletePeerRole(PeerRoleId);
            // The menu is refreshed before navigating, so it stops listing the deleted role.
            Menu.UpdateMenuItems();
            await CommonJs.ToastSuccess();
            NavigationManager.NavigateTo(RedirectBackAddress());
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
        }
        finally
        {
            _isLoading = false;
            _isDeleting = false;
        }
    }
    #endregion
}
