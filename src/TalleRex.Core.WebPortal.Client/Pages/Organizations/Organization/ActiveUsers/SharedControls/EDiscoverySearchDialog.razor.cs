/*
 * Code-behind for a dialog that collects an eDiscovery search request for one account and starts
 * it. OpenDialog must run before Submit: it builds a fresh model with the archive ids parameter
 * and the current user's email, then shows the modal. Submit validates the form and sends the
 * package, organization item and account ids with the model to the controller. On success it shows
 * a toast, closes the modal and notifies the parent through OnStarted.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Helpers;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class EDiscoverySearchDialog : ComponentBase
{
    [Inject] protected IEDiscoverySearchController EDiscoverySearchProxy { get; set; } = null!;
    [Inject] IJSRuntime Js { get; set; } = null!;

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int AccountId { get; set; }
    [Parameter] public int[] ArchiveIds { get; set; } = [];
    [Parameter] public EventCallback OnStarted { get; set; }

    private ModalDialog? _modalDialog;
    private EditForm? _form;
    private bool _isSubmitting;

    private EDiscoverySearchRequestUi _model = new();

    public async Task OpenDialog()
    {
        // A new model on every opening throws away any values entered during a previous opening.
        _model = new EDiscoverySearchRequestUi
        {
            ArchiveIds = ArchiveIds,
            SendReportTo = await EDiscoverySearchProxy.GetCurrentUserEmail()
        };
        await _modalDialog!.OpenDialog();
    }

    private async Task Submit()
    {
        // A failed validation returns before the flag or spinner is set, so nothing needs
        // resetting.
        if (!await _form!.Validate()) return;

        _isSubmitting = true;
        try
        {
            // The spinner is disposed when the try block exits, so it is hidden on both success
            // and exception, before the catch shows the error toast.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await EDiscoverySearchProxy.StartEDiscoverySearch(PackageId, OrgItemId, AccountId, _model);

            await JsHelper.ToastSuccess(Js);
            await _modalDialog!.Close();

            if (OnStarted.HasDelegate)
                await OnStarted.InvokeAsync();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isSubmitting = false;
        }
    }
}
