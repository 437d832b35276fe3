/*
 * Loads an existing mailbox rule by organization item id and rule id when the component
 * initializes. It then shows the rule in the shared editor in edit mode, inside a page container
 * whose identity depends on the Exchange flavor. Until the model arrives, the content area shows a
 * labelled spinner and the container gets ShowSpinner while loading is in progress. Saving sends
 * the edited model to the update call through the cascaded background-action runner with localized
 * texts, then navigates back to the matching rules list, and cancel goes back the same way. Load
 * and save failures are shown as toasts.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules;

public class EditMailboxRule : ComponentBase
{
    /// <summary>
    /// Null until the load succeeds; if the load throws it stays null, and the page keeps showing
    /// the spinner.
    /// </summary>
    private ExchangeMailboxRuleUi? _model;
    /// <summary>
    /// True only while the load is running; it is reset after the catch so it also clears when the
    /// load fails.
    /// </summary>
    private bool _isLoading;
    [Inject] NavigationManager NavigationManager { get; set; } = null!;
    [Inject] IJSRuntime Js { get; set; } = null!;
    [Inject] IMailboxRulesController RulesController { get; set; } = null!;
    [CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = null!;
    [Parameter] public int Id { get; set; }
    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public int? PackageId { get; set; }
    [Parameter] public bool IsExchangeOnline { get; set; }

    /// <summary>
    /// While the fetch is awaited, Blazor renders once with _isLoading true and _model null, and it
    /// renders again after this method completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            // Unlike the add page, OnSave assigns no ItemId, so the update relies on the values in
            // the model the editor hands back.
            _model = await RulesController.GetExchangeMailboxRule(OrgItemId, Id);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        _isLoading = false;
    }

    private async Task OnSave(ExchangeMailboxRuleUi model)
    {
        try
        {
            // Disposed when the try block ends, even on an exception, so the spinner never
            // outlives a failed save.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            // A null model skips the update but still leads to the redirect.
            if (model != null)
            {
                await BackgroundActions.RunActionAsync(
                    async () => { await RulesController.UpdateExchangeMailboxRule(model); },
                    LocalizationHelper.Localize<EditMailboxRule>(this, "Init.EditRule"),
                    LocalizationHelper.Localize<EditMailboxRule>(this, "Success.EditRule"),
                    LocalizationHelper.Localize<EditMailboxRule>(this, "Error.EditRule"));
            }

            // Skipped when anything above throws, which leaves the user on the form with a toast.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Picks the page identity: false gives the Exchange server edit control, and true gives the
    /// Exchange Online one.
    /// </summary>
    private Control GetControl()
    {
        return !IsExchangeOnline
            ? Control.SpaceExchangeServer_EditExchangemailboxrule
            : Control.SpaceExchangeServer_EditExchangeOnlineMailboxRule;
    }

    private void OnCancel()
    {
        RedirectBack();
    }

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
    /// The spinner branch and the editor branch use separate sequence ranges (4–5 and 6–11), so
    /// Blazor's diffing replaces one with the other cleanly; keep these numbers unique constants.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", GetControl());
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            // Covers both the still-loading case and a failed load; the early return leaves only
            // the spinner in the container.
            if (_model == null)
            {
                content.OpenComponent<Spinner>(4);
                content.AddComponentParameter(5, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }

            content.OpenComponent<MailboxRuleEditor<ExchangeMailboxRuleUi>>(6);
            content.AddComponentParameter(7, "OnSave", EventCallback.Factory.Create<ExchangeMailboxRuleUi>(this, OnSave));
            content.AddComponentParameter(8, "IsCreation", false);
            // Passing the loaded rule makes the editor start from its stored values rather than an
            // empty form.
            content.AddComponentParameter(9, "Model", _model);
            content.AddComponentParameter(10, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddComponentParameter(11, "IsGlobal", false);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
