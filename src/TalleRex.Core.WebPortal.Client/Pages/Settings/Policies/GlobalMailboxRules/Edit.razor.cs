/*
 * Lets the user edit an existing global mailbox rule, chosen by the "id" query parameter.
 * OnInitializedAsync fetches the rule from the rules controller, and while no model is held the
 * page renders a labelled Spinner in place of the editor. Once the model is loaded,
 * MailboxRuleEditor is rendered in edit mode with it. Save passes the edited model to the update
 * call and then returns to the global rules list, while cancel returns without saving. Errors
 * during the load and the save are both reported as error toasts.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/global-mailbox-rules/edit")]
public class Edit : ComponentBase
{
    [Inject]
    private IJSRuntime Js { get; set; } = null!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private IMailboxRulesController RulesProxy { get; set; } = null!;
    /// <summary>
    /// Bound from the query string, so a request without "id" leaves the default 0, which is then
    /// passed to the fetch.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }
    private ExchangeMailboxRuleUi? _model;
    /// <summary>
    /// Starts true so that the container spinner already shows on the first render, which happens
    /// while OnInitializedAsync is still awaiting the fetch.
    /// </summary>
    private bool _isLoading = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.UserAccountPolicySettings_GlobalExchangeMailboxRulesEdit);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            // _model stays null when the fetch throws or returns null, and in that case the
            // labelled spinner stays in place of the editor. For example, a failed load shows a
            // toast and the spinner keeps showing.
            if (_model is null)
            {
                content.OpenComponent<Spinner>(4);
                content.AddComponentParameter(5, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }
            // The sequence numbers here (6–11) differ from those of the spinner branch (4–5), so
            // the diff never mistakes frames of one branch for frames of the other.
            content.OpenComponent<MailboxRuleEditor<ExchangeMailboxRuleUi>>(6);
            content.AddComponentParameter(7, "OnSave", EventCallback.Factory.Create<ExchangeMailboxRuleUi>(this, OnSave));
            content.AddComponentParameter(8, "IsCreation", false);
            content.AddComponentParameter(9, "Model", _model);
            content.AddComponentParameter(10, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddComponentParameter(11, "IsGlobal", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            _model = await RulesProxy.GetExchangeMailboxRule(null, Id);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Reset on both success and failure, and the framework re-renders when
            // OnInitializedAsync completes, choosing the editor or the spinner from _model.
            _isLoading = false;
        }
        await base.OnInitializedAsync();
    }
    private async Task OnSave(ExchangeMailboxRuleUi? model)
    {
        try
        {
            // The spinner is disposed when the try block exits, which happens before the catch
            // block runs.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            _isLoading = true;
            // A null model skips the update call but still navigates back to the list.
            if (model is not null)
            {
                await RulesProxy.UpdateExchangeMailboxRule(model);
            }
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_GlobalExchangeMailboxRules, null, null, null, null));
        }
        catch (Exception ex)
        {
            // A failed update does not navigate, so the editor stays on screen.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }
    /// <summary>
    /// Returns to the list without sending any changes.
    /// </summary>
    private void OnCancel() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_GlobalExchangeMailboxRules, null, null, null, null));
}
