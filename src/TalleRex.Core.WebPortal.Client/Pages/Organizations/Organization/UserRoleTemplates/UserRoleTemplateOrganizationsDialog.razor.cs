using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Helpers;
using WebPortalPeerPerm = TalleRex.Base.Access.PeerPerm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoleTemplates;
/// <summary>
/// Lists the organizations a <see cref="UserRoleTemplateUi"/> has been pushed to. Each row
/// shows the organization's role, whether it diverged from the template, whether it has
/// local changes, how many users hold it and how many of them have issues, and when the
/// template was applied.
/// </summary>
public partial class UserRoleTemplateOrganizationsDialog : ComponentBase
{
    [Parameter]
    public int UserId { get; set; }
    /// <summary>
    /// Raised after the dialog has really closed, carrying the re-push request
    /// the user asked for.
    /// </summary>
    [Parameter]
    public EventCallback<RepushRequest> OnRepush { get; set; }
    [Inject]
    private AuthStateProvider Auth { get; set; }
    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    private IStringLocalizer<UserRoleTemplateOrganizationsDialog> L { get; set; }
    [Inject]
    private IUserRoleTemplatesController TemplatesController { get; set; }

    private ModalDialog _dialog;
    private UserRoleTemplateUi _template;
    private UserRoleTemplateOrganizationUi[] _rows = Array.Empty<UserRoleTemplateOrganizationUi>();
    // Re-push request parked while the dialog closes; consumed by OnDialogClosed.
    private RepushRequest _pending;
    /// <summary>
    /// Sent as OverwriteLocalChanges in the request; false on every open.
    /// </summary>
    private bool _overwrite;
    private bool _isClosing;
    // Non-null while the read-only comparison view for one row is open.
    private UserRoleTemplateOrganizationUi _compareRow;
    // Comparing reads the organization's own role, so it needs a separate read permission.
    private bool _canCompare;
    /// <summary>
    /// A row still matches the template when its organization has made no local
    /// changes to the role.
    /// </summary>
    private static bool IsStillMatching(UserRoleTemplateOrganizationUi row)
        => !row.HasLocalChanges;

    /// <summary>
    /// The organizations that would actually be re-pushed.
    /// </summary>
    private int StillMatchingCount
        => _rows.Count(IsStillMatching);

    /// <summary>
    /// Opens the dialog for <paramref name="template"/> and loads the organizations
    /// it has been pushed to.
    /// </summary>
    public async Task OpenAsync(UserRoleTemplateUi template)
    {
        // The component instance is reused across opens, so every piece of per-open state is reset
        // here. Overwrite always starts unchecked.
        _template = template;
        _rows = Array.Empty<UserRoleTemplateOrganizationUi>();
        _pending = null;
        _overwrite = false;
        _isClosing = false;
        _compareRow = null;

        var currentUser = await Auth.GetCurrentUser();
        // The permission is re-read on each open, so the compare link reflects the current user at
        // that time.
        _canCompare = AuthHelper.HasPermission(currentUser, WebPortalPeerPerm.ORGANIZATION_USER_ROLES_MANAGE, RoleAccessTypeUi.Read);

        // Render with the new template first so the title and table exist when the dialog appears.
        StateHasChanged();
        await _dialog.OpenDialog();
    }
    /// <summary>
    /// Fetches the pushed organizations for <see cref="_template"/>; serves as the
    /// table's data source.
    /// </summary>
    private async Task<UserRoleTemplateOrganizationUi[]> LoadOrganizationsAsync()
    {
        // The table may ask for data while no template is set, for example after close. Return an
        // empty list instead of calling the server.
        if (_template == null)
        {
            return Array.Empty<UserRoleTemplateOrganizationUi>();
        }

        // Keep the loaded rows because the still-matching count and the re-push-all id list are
        // computed from them.
        _rows = await TemplatesController.GetTemplateOrganizations(UserId, _template.Role.Id);
        return _rows;
    }

    private Task OnTableRefreshed()
    {
        // Re-render after the table loads so the count shown on the re-push button matches the new
        // rows.
        StateHasChanged();
        return Task.CompletedTask;
    }
    /// <summary>
    /// Opens the read-only comparison for one row.
    /// </summary>
    private void OpenCompare(UserRoleTemplateOrganizationUi row)
    {
        _compareRow = row;
    }
    /// <summary>
    /// Leaves the comparison and returns to the organization list.
    /// </summary>
    private void CloseCompare()
    {
        _compareRow = null;
    }
    /// <summary>
    /// Re-pushes the template to a single organization.
    /// </summary>
    private Task RepushOneAsync(UserRoleTemplateOrganizationUi row)
        => RequestRepushAsync([row.OrgItemId]);
    /// <summary>
    /// Re-pushes the template to every organization that currently still matches it.
    /// Organizations with local changes are skipped.
    /// </summary>
    private Task RepushMatchingAsync()
        => RequestRepushAsync(_rows.Where(IsStillMatching).Select(r => r.OrgItemId).ToArray());
    /// <summary>
    /// Parks the request and closes the dialog; the host receives it once the
    /// dialog has closed.
    /// </summary>
    private async Task RequestRepushAsync(int[] orgItemIds)
    {
        // Ignore repeat clicks while the dialog is already closing, and empty id lists. With zero
        // still-matching rows there is nothing to push, and no request is parked.
        if (_isClosing || _template == null || orgItemIds.Length == 0)
        {
            return;
        }

        // Set before the await so the buttons and checkbox are disabled and the spinner shows
        // while the close runs.
        _isClosing = true;
        // The overwrite flag is captured now; later checkbox changes do not alter the parked
        // request.
        _pending = new RepushRequest(_template, orgItemIds, _overwrite);
        StateHasChanged();

        try
        {
            await _dialog.Close();
        }
        catch (Exception ex)
        {
            // If closing fails, drop the parked request so a later successful close does not fire
            // a push nobody confirmed, and re-enable the controls.
            _pending = null;
            _isClosing = false;
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
    }
    /// <summary>
    /// Resets the dialog and hands a parked re-push request to the host.
    /// </summary>
    private async Task OnDialogClosed()
    {
        // Take the request and clear it before invoking the host, so each request is delivered at
        // most once. Any close that follows, such as the Close button, then finds nothing pending.
        var pending = _pending;
        _pending = null;
        _isClosing = false;
        // Clearing the template hides the list and comparison, so a later open never shows stale
        // content.
        _template = null;
        _compareRow = null;
        _rows = Array.Empty<UserRoleTemplateOrganizationUi>();

        if (pending != null)
        {
            await OnRepush.InvokeAsync(pending);
        }
    }
    /// <summary>
    /// Maps a per-organization push outcome to a Bootstrap badge colour class.
    /// </summary>
    private static string GetStateClass(UserRoleTemplateCopyStateUi state)
        => state switch
        {
            UserRoleTemplateCopyStateUi.NotDiverged => "badge-success",
            UserRoleTemplateCopyStateUi.Diverged => "badge-warning",
            _ => "badge-secondary",
        };
    /// <summary>
    /// The values needed to re-push a template to a chosen set of organizations.
    /// </summary>
    public sealed record RepushRequest(
        UserRoleTemplateUi Template,
        int[] OrgItemIds,
        bool OverwriteLocalChanges
    );
}
