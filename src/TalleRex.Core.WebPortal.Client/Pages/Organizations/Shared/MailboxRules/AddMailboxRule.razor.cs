/*
 * Renders the page for creating an organization's mailbox rule. The page container's identity
 * depends on whether the target is Exchange Online, and it wraps the shared rule editor in
 * creation mode. The editor's save and cancel callbacks come back here. Saving stamps the
 * organization item id onto the model and runs the add call through the cascaded background-action
 * runner with localized start, success and error texts. It then navigates back to the matching
 * rules list, and any exception is shown as a toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules;

public class AddMailboxRule : ComponentBase
{
    [Inject] NavigationManager NavigationManager { get; set; } = null!;
    [Inject] IJSRuntime Js { get; set; } = null!;
    [Inject] IMailboxRulesController RulesController { get; set; } = null!;
    [Parameter] public int Id { get; set; }
    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public int? PackageId { get; set; }
    [Parameter] public bool IsExchangeOnline { get; set; }
    /// <summary>
    /// Supplied by an ancestor as a cascading value, and OnSave calls it, so the page needs that
    /// ancestor to save.
    /// </summary>
    [CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = null!;

    private async Task OnSave(ExchangeMailboxRuleUi model)
    {
        try
        {
            // The spinner is disposed when the try block ends, including when it throws, so it is
            // gone before the toast appears.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            // A null model skips the add call but still falls through to the redirect.
            if (model != null)
            {
                // The editor does not set the owning organization, so the new rule is tied to this
                // page's OrgItemId here.
                model.ItemId = OrgItemId;
                await BackgroundActions.RunActionAsync(
                    async () => { await RulesController.AddExchangeMailboxRule(model); },
                    LocalizationHelper.Localize<AddMailboxRule>(this, "Init.AddRule"),
                    LocalizationHelper.Localize<AddMailboxRule>(this, "Success.AddRule"),
                    LocalizationHelper.Localize<AddMailboxRule>(this, "Error.AddRule"));
            }

            // Reached only if nothing above threw; on an exception the user stays on the form and
            // sees a toast.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Picks the page identity: false gives the Exchange server add control, and true gives the
    /// Exchange Online one.
    /// </summary>
    private Control GetControl()
    {
        return !IsExchangeOnline
            ? Control.SpaceExchangeServer_AddExchangemailboxrule
            : Control.SpaceExchangeServer_AddExchangeOnlineMailboxRule;
    }

    private void OnCancel()
    {
        RedirectBack();
    }

    /// <summary>
    /// Save and cancel both return to the rules list of the same flavor, carrying the organization
    /// item and package ids into the URL.
    /// </summary>
    private void RedirectBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(
            IsExchangeOnline
                ? Control.SpaceExchangeServer_ExchangeOnlineMailboxRules
                : Control.SpaceExchangeServer_Exchangemailboxrules,
            orgItemId: OrgItemId,
            packageId: PackageId));
    }

    /// <summary>
    /// The render tree is built by hand; the sequence numbers are fixed per call site so Blazor's
    /// diffing can match frames, and they must stay unique constants when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", GetControl());
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MailboxRuleEditor<ExchangeMailboxRuleUi>>(3);
            content.AddComponentParameter(4, "OnSave", EventCallback.Factory.Create<ExchangeMailboxRuleUi>(this, OnSave));
            // No Model parameter is passed in creation mode, so the editor starts from its own
            // empty state.
            content.AddComponentParameter(5, "IsCreation", true);
            content.AddComponentParameter(6, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddComponentParameter(7, "IsGlobal", false);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
