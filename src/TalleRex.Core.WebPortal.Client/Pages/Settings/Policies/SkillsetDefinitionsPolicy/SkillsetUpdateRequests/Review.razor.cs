/*
 * Blazor page where a reviewer examines one skillset update request and approves or rejects it. On
 * initialization it fetches the request and the user's certifications in parallel, then the
 * request's proof documents. Approve and Reject both require a non-blank comment. They send the
 * decision with that comment and, only on success, show a toast and navigate back to the user's
 * request list. The boolean fields drive loading, busy and validation state in the markup.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.SkillsetUpdateRequests;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/skillset-definition-policy/update-request-review")]
public partial class Review : ComponentBase
{
    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int RequestId { get; set; }

    /// <summary>
    /// Starts true so the first render, which happens before OnInitializedAsync finishes, shows the
    /// loading state.
    /// </summary>
    private bool _isLoading = true;
    private bool _isApproving = false;
    private bool _isRejecting = false;
    private bool _showCommentError = false;
    private SkillsetUpdateRequestUi _request;
    private List<CertificationUi> _certifications = [];
    private List<TeamChannelDocumentUi> _proofDocuments = [];
    private string _comment = string.Empty;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            // Both calls start before either is awaited, so they run concurrently. If either
            // fails, awaiting WhenAll throws, the catch toasts the error, and _request stays null.
            var requestTask = SkillsetDefinitionsController.GetSkillsetUpdateRequest(UserId, RequestId);
            var certsTask = SkillsetDefinitionsController.GetCertifications(UserId);

            await Task.WhenAll(requestTask, certsTask);

            // Awaiting after WhenAll only unwraps results that are already complete.
            _request = await requestTask;
            _certifications = (await certsTask).ToList();

            // Runs after _request is assigned because LoadProofDocuments skips the fetch while
            // _request is null.
            await LoadProofDocuments();
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(Js, exc, timeoutMs: 5000);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task Approve()
    {
        // Validation happens before any call, so a whitespace-only comment such as "  " shows the
        // error and sends nothing.
        if (!ValidateComment())
            return;

        try
        {
            _isApproving = true;
            await SkillsetDefinitionsController.ApproveSkillsetUpdateRequest(UserId, RequestId, _comment);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "RequestApproved"), timeout: 5000);
            // Reached only when the call succeeds. On failure the reviewer stays on the page with
            // the comment intact.
            GoBack();
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(Js, exc, timeoutMs: 5000);
        }
        finally
        {
            // Reset in finally so the button leaves its busy state whether the call succeeded or
            // threw.
            _isApproving = false;
        }
    }

    private async Task Reject()
    {
        if (!ValidateComment())
            return;

        try
        {
            _isRejecting = true;
            await SkillsetDefinitionsController.RejectSkillsetUpdateRequest(UserId, RequestId, _comment);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "RequestRejected"), timeout: 5000);
            GoBack();
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(Js, exc, timeoutMs: 5000);
        }
        finally
        {
            _isRejecting = false;
        }
    }

    private bool ValidateComment()
    {
        // Also clears an earlier error once a valid comment is entered.
        _showCommentError = string.IsNullOrWhiteSpace(_comment);
        return !_showCommentError;
    }

    private void GoBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_SkillsetUpdateRequests, UserId));
    }

    private async Task LoadProofDocuments()
    {
        // Has its own catch, so a failure here toasts without discarding the request and
        // certifications already loaded.
        try
        {
            if (_request == null)
                return;

            var docs = await SkillsetDefinitionsController.GetSkillsetUpdateRequestProofDocuments(UserId, RequestId);
            _proofDocuments = docs.ToList();
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(Js, exc, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Any other value, including null, falls through to the neutral "badge-secondary" class.
    /// </summary>
    private static string GetStatusBadgeClass(string status) => status switch
    {
        "Pending" => "badge-warning",
        "Approved" => "badge-success",
        "Rejected" => "badge-danger",
        _ => "badge-secondary"
    };

    /// <summary>
    /// Null or unparsable text yields default(SkillLevelUi), the enum's zero value. Enum.TryParse
    /// also accepts numeric strings such as "7", even when no member has that value.
    /// </summary>
    private static SkillLevelUi ParseSkillLevel(string level) => Enum.TryParse<SkillLevelUi>(level, out var result) ? result : default;
}
