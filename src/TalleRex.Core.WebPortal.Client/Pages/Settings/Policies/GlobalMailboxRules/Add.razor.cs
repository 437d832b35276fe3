/*
 * Lets the user create a global mailbox rule: the page renders a PageContainerExt that wraps a
 * MailboxRuleEditor in creation mode and handles the editor's save and cancel callbacks. On save
 * it shows a global spinner and passes the model to the rules controller's add call, if a model is
 * given, then navigates to the global mailbox rules list. Any exception during the save is shown
 * as an error toast, and the page stays where it is. Cancel goes to the same list without
 * contacting the controller.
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
[Route("/settings/policies/global-mailbox-rules/add")]
public class Add : ComponentBase
{
    [Inject]
    private IJSRuntime Js { get; set; } = null!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private IMailboxRulesController RulesProxy { get; set; } = null!;
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }
    private bool _isLoading = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each call site keeps a fixed sequence number (0–8) so the render-tree diff can match
        // frames across renders, and these numbers must not change between renders.
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.UserAccountPolicySettings_GlobalExchangeMailboxRulesAdd);
        // _isLoading starts false and is set only while OnSave runs, so the container
        // shows its spinner during a save.
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MailboxRuleEditor<ExchangeMailboxRuleUi>>(4);
            // Passing this as the receiver makes the framework re-render this page once the
            // callback finishes.
            content.AddComponentParameter(5, "OnSave", EventCallback.Factory.Create<ExchangeMailboxRuleUi>(this, OnSave));
            content.AddComponentParameter(6, "IsCreation", true);
            content.AddComponentParameter(7, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddComponentParameter(8, "IsGlobal", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private async Task OnSave(ExchangeMailboxRuleUi? model)
    {
        try
        {
            // The await using scope ends when the try block exits, so the spinner is disposed
            // before the catch block shows its toast.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            _isLoading = true;
            // A null model skips the add call but still leads to navigation back to the list.
            if (model is not null)
            {
                await RulesProxy.AddExchangeMailboxRule(model);
            }
            // Navigation happens only after the add call completes without throwing, and a failure
            // jumps straight to the catch block.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_GlobalExchangeMailboxRules, null, null, null, null));
        }
        catch (Exception ex)
        {
            // Because the catch block does not navigate, a failed save leaves the user on this
            // page.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }
    /// <summary>
    /// Returns to the list without saving.
    /// </summary>
    private void OnCancel() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_GlobalExchangeMailboxRules, null, null, null, null));
}
