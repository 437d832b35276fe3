/*
 * Shows one consent approval, picked by the query-string id, and lets the user approve or deny it
 * with an optional comment. On load it fetches the detail and, only while the status is 1, asks
 * the controller whether the current user may decide; any failure is shown as a toast. Approve and
 * Deny both go through Decide, which marks the page busy, shows a spinner, calls the controller,
 * toasts success and returns to the index list.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.AzureConsentApprovals;

using global::TalleRex.Core.WebPortal.Client.Helpers;
using global::TalleRex.Core.WebPortal.Client.Shared;
using global::TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using global::TalleRex.Core.WebPortal.Components;
using global::TalleRex.Core.WebPortal.Components.FormControls;
using global::TalleRex.Core.WebPortal.Components.FormControls.Button;
using global::TalleRex.Core.WebPortal.Components.FormGroups;
using global::TalleRex.Core.WebPortal.Components.Helpers;
using global::TalleRex.Core.WebPortal.Controllers.Settings;
using global::TalleRex.Core.WebPortal.Dto.Settings;
using global::TalleRex.Core.WebPortal.Shared.Helpers;
using global::TalleRex.Core.WebPortal.Shared.Url;
using global::Microsoft.AspNetCore.Authorization;
using global::Microsoft.AspNetCore.Components;
using global::Microsoft.JSInterop;
using Consts = global::TalleRex.Core.WebPortal.Shared.Consts.Control;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/azure-consent-approvals/detail")]
public partial class Detail
{
    /// <summary>
    /// When the query has no id, this stays 0 and that value is still sent to the controller.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    private bool _isLoading = true;
    private AzureConsentApprovalUi? _model;
    private bool _canApprove;
    private bool _isBusy;
    private string? _comment;

    /// <summary>
    /// Status 1 is the pending state, as in StatusLabel; a null model counts as not pending.
    /// </summary>
    private bool IsPending => _model?.Status == 1;

    [Inject]
    protected IAzureConsentApprovalsController Controller { get; set; } = default!;

    [Inject]
    protected IJSRuntime Js { get; set; } = default!;

    [Inject]
    protected NavigationManager Nav { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _model = await Controller.GetApprovalDetail(Id);

            // For any other status the permission call is skipped, so _canApprove stays false.
            if (_model != null && _model.Status == 1)
            {
                _canApprove = await Controller.CanApprove(Id);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs after success or failure, so the page never stays in the loading state, though
            // _model may then be null.
            _isLoading = false;
        }
    }

    private void NavigateToIndex()
    {
        NavigationManagerHelper.RedirectTo(Nav, UrlInfo.BuildUrl(Consts.AzureConsentApprovals_Index));
    }

    private Task Approve() => Decide(true);
    private Task Deny() => Decide(false);

    private async Task Decide(bool approve)
    {
        try
        {
            _isBusy = true;

            // The spinner is disposed when this block ends, also when a call inside it throws.
            await using (var spinner = await JsHelper.ShowSpinner(Js))
            {
                if (approve)
                {
                    await Controller.Approve(Id, _comment);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Detail>(this, "Message_Approved"));
                }
                else
                {
                    await Controller.Deny(Id, _comment);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Detail>(this, "Message_Denied"));
                }

                // Reached only when the decision call and its toast succeed; on failure the user
                // stays on this page.
                NavigateToIndex();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Detail>(this, "Message_DecisionFailed"));
        }
        finally
        {
            _isBusy = false;
        }
    }

    /// <summary>
    /// A status with no label is shown as its number, so 7 renders as "7".
    /// </summary>
    private string StatusLabel(int status) => status switch
    {
        1 => LocalizationHelper.Localize<Detail>(this, "Status_Pending"),
        2 => LocalizationHelper.Localize<Detail>(this, "Status_Approved"),
        3 => LocalizationHelper.Localize<Detail>(this, "Status_Declined"),
        4 => LocalizationHelper.Localize<Detail>(this, "Status_Expired"),
        _ => status.ToString(),
    };
}
