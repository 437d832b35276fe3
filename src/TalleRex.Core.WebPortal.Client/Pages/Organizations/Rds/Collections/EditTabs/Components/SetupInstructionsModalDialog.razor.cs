/*
 * Modal dialog that shows and sends RDS setup instructions for one organization user. OpenDialog
 * fetches the letter for OrgItemId and the user's account into Model, then opens the modal.
 * SendMessage sends that letter to Model's To and Cc recipients and closes the modal on success.
 * Both calls show a spinner while they run, and SendMessage depends on the user stored by an
 * earlier OpenDialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

public partial class SetupInstructionsModalDialog : ComponentBase
{
    private ModalDialog _modal;
    /// <summary>
    /// The user from the last OpenDialog call; its AccountId keys both the fetch and the send.
    /// </summary>
    private OrganizationUserUi _context;

    [Inject] protected IRdsCollectionController Controller { get; set; }
    [Inject] private IconsService Icons { get; set; }
    [Inject] protected IJSRuntime JS { get; set; }

    [Parameter] public int OrgItemId { get; set; }

    public SetupInstructionsUi Model { get; set; } = new();

    public async Task OpenDialog(OrganizationUserUi context)
    {
        // If the modal reference is not set yet, the call returns without loading or opening
        // anything.
        if (_modal is not null)
        {
            // The spinner is disposed when this block exits, so it stays up through both the fetch
            // and the opening of the modal.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await LoadData(context);
            await _modal.OpenDialog();
            StateHasChanged();
        }
    }

    private async Task LoadData(OrganizationUserUi context)
    {
        _context = context;
        Model = await Controller.GetRdsSetupLetter(OrgItemId, _context.AccountId);
    }

    private async Task SendMessage()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await Controller.SendRdsSetupLetter(OrgItemId, _context.AccountId, Model.To, Model.Cc);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<SetupInstructionsModalDialog>(this, "SUCCESS.SEND_MESSAGE_SUCCESS"));
            await CloseDialog();
        }
        catch (Exception ex)
        {
            // A failed send shows an error toast and leaves the dialog open with Model unchanged.
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<SetupInstructionsModalDialog>(this, "ERROR.SEND_MESSAGE_FAILED"));
        }
    }
    
    private async Task CloseDialog()
    {
        if (_modal is not null)
        {
            await _modal.Close();
        }
    }
}
