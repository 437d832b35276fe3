/*
 * Modal picker that lists the voice extensions available to a user and links the chosen one. A
 * parent calls OpenDialog, which clears any earlier selection and loads the extensions for the
 * package and organization item before showing the modal. DoLinkAsync sends the selected id to the
 * voice PBX controller, shows a toast with the result, lets the parent react through OnLinked and
 * closes the dialog. _isLoading and _isLinking are toggled around each call, with StateHasChanged,
 * so the markup can show busy states.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.VoiceComponents;

public partial class LinkExtensionModalDialog : ComponentBase
{
    private ModalDialog _modal = default!;

    private bool _isLoading;
    private bool _isLinking;
    private RenvedorExtensionUi[]? _available;
    private int? _selectedId;

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int AccountId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// True if the target user already holds a Teams-auth extension. Used to disable Teams rows
    /// in the picker.
    /// </summary>
    [Parameter]
    public bool UserAlreadyHasTeamsExtension { get; set; }

    /// <summary>Fired after a successful link.</summary>
    [Parameter]
    public EventCallback OnLinked { get; set; }

    [Inject] protected IVoicePbxController VoicePbxController { get; set; } = default!;
    [Inject] protected IJSRuntime JS { get; set; } = default!;

    public async Task OpenDialog()
    {
        // _modal is assigned by the component reference only after rendering, so a call made
        // before that is ignored.
        if (_modal == null) return;
        _selectedId = null;
        await LoadAvailableAsync();
        await _modal.OpenDialog();
    }

    private async Task LoadAvailableAsync()
    {
        _isLoading = true;
        // Forces a render before the await so the loading state is visible while the request runs.
        StateHasChanged();
        try
        {
            _available = await VoicePbxController.GetAvailableExtensionsForUser(PackageId, OrgItemId);
        }
        catch (Exception ex)
        {
            // On failure the list is emptied rather than left holding a previous load's entries.
            _available = Array.Empty<RenvedorExtensionUi>();
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<LinkExtensionModalDialog>(this, "Error_LoadFailed"), 5000);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    private async Task DoLinkAsync()
    {
        if (_selectedId is null) return;
        _isLinking = true;
        StateHasChanged();
        try
        {
            // Looked up only to show the extension number in the success toast; if the id is not
            // in the list, the toast gets an empty string.
            var picked = _available?.FirstOrDefault(e => e.RenvedorExtensionId == _selectedId.Value);
            await VoicePbxController.LinkUserExtension(PackageId, AccountId, OrgItemId, _selectedId.Value);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.LocalizeFormat<LinkExtensionModalDialog>(this, "Success_Linked", picked?.ExtensionNumber ?? string.Empty), null, 5000);
            // Raised before closing so the parent can refresh; if the link call throws, none of
            // this runs and the dialog stays open with the selection kept.
            if (OnLinked.HasDelegate)
                await OnLinked.InvokeAsync();
            await CloseDialog();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<LinkExtensionModalDialog>(this, "Error_LinkFailed"), 5000);
        }
        finally
        {
            _isLinking = false;
            StateHasChanged();
        }
    }

    private async Task CloseDialog()
    {
        if (_modal != null)
            await _modal.Close();
    }
}
