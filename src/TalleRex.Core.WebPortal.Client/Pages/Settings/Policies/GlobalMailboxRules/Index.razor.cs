/*
 * Blazor page, restricted to the AccessToPolicies policy, that lists global Exchange mailbox rules
 * in a table built by hand with a RenderTreeBuilder. The table loads its rows through the injected
 * rules controller and shows three columns: the rule name as a link, a read-only auto-add
 * checkbox, and three per-row action links. Each action first asks for confirmation through
 * JavaScript, shows a global spinner while the server call runs, and then shows a success toast or
 * the caught error. Only Delete reloads the table afterwards, through the reference stored in
 * _table.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules;

#pragma warning disable SA1005
 // ReSharper disable InconsistentNaming

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/global-mailbox-rules/index")]
public class Index : ComponentBase {
    // Properties
    [Inject] private IJSRuntime                      Js          { get; set; }
    [Inject] private IMailboxRulesController RulesProxy { get; set; }

    // Members
    private ISimpleTable _table;

    // Methods
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        // Sequence numbers are literal and increase in source order so Blazor's diff can match
        // frames between renders; the nested fragments keep counting from this method's numbering.
        builder.OpenComponent<SimpleTable<ExchangeMailboxRuleUi>>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Consts.Control.UserAccountPolicySettings_GlobalExchangeMailboxRules.Icon));
        // Passed as a delegate rather than an array, so the table can call it again each time it
        // loads or reloads its rows.
        builder.AddComponentParameter(3, "Data", new Func<Task<ExchangeMailboxRuleUi[]>>(() => RulesProxy.GetExchangeMailboxRules(null)));
        builder.AddComponentParameter(4, "DefaultOrderByAsc", (Expression<Func<ExchangeMailboxRuleUi, object>>)(x => x.MailboxRuleName));
        builder.AddAttribute(5, "Columns", (RenderFragment)(columns => {
            columns.OpenComponent<SimpleColumn<ExchangeMailboxRuleUi>>(6);
            columns.AddComponentParameter(7, "Field", (Expression<Func<ExchangeMailboxRuleUi, object>>)(x => x.MailboxRuleName));
            columns.AddComponentParameter(8, "Sortable", true);
            columns.AddComponentParameter(9, "Filterable", true);
            // Each row's name cell links to the edit page for that row's MailboxRuleId and shows
            // the rule name as the link text.
            columns.AddComponentParameter(10, "ChildContent", (RenderFragment<ExchangeMailboxRuleUi>)(context => cell => {
                cell.OpenComponent<LinkButton>(11);
                cell.AddComponentParameter(12, "Url", BuildViewUrl(context.MailboxRuleId));
                cell.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, context.MailboxRuleName)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<ExchangeMailboxRuleUi>>(15);
            columns.AddComponentParameter(16, "Field", (Expression<Func<ExchangeMailboxRuleUi, object>>)(x => x.AddToNewMailboxesAutomatically));
            columns.AddComponentParameter(17, "Sortable", true);
            columns.AddComponentParameter(18, "ChildContent", (RenderFragment<ExchangeMailboxRuleUi>)(context => cell => {
                cell.OpenComponent<CheckBox>(19);
                cell.AddComponentParameter(20, "Checked", context.AddToNewMailboxesAutomatically);
                // Disabled, so the checkbox only displays the flag; it cannot be changed from this
                // list.
                cell.AddComponentParameter(21, "Disabled", true);
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<ExchangeMailboxRuleUi>>(22);
            // This column sets no Field, Sortable or Filterable parameter; it only holds the row's
            // action links.
            columns.AddComponentParameter(23, "ChildContent", (RenderFragment<ExchangeMailboxRuleUi>)(context => cell => {
                cell.OpenComponent<LinkButton>(24);
                cell.AddComponentParameter(25, "IconClass", "fas fa-users-medical fa-lg");
                cell.AddComponentParameter(26, "Title", LocalizationHelper.Localize<Index>(this, "ApplyToAll"));
                // The lambda captures this row's context, so each button acts on its own rule's id
                // and name.
                cell.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, () => ApplyToAll(context.MailboxRuleId, context.MailboxRuleName)));
                cell.CloseComponent();

                cell.OpenComponent<LinkButton>(28);
                cell.AddComponentParameter(29, "IconClass", "fas fa-users-slash fa-lg");
                cell.AddComponentParameter(30, "Title", LocalizationHelper.Localize<Index>(this, "RemoveFromAll"));
                cell.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create(this, () => RemoveFromAll(context.MailboxRuleId, context.MailboxRuleName)));
                cell.CloseComponent();

                cell.OpenComponent<LinkButton>(32);
                cell.AddComponentParameter(33, "IconClass", "far fa-trash-alt fa-lg");
                cell.AddComponentParameter(34, "Title", LocalizationHelper.Localize<Index>(this, "Delete"));
                cell.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create(this, () => Delete(context.MailboxRuleId, context.MailboxRuleName)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }));
        builder.AddAttribute(36, "ActionsBar", (RenderFragment)(actions => {
            actions.OpenComponent<Button>(37);
            actions.AddComponentParameter(38, "Class", "mr-1");
            actions.AddComponentParameter(39, "IconClass", "fas fa-plus");
            // The "add new" button leads to the add page, which is a different control from the
            // edit page used by the row links.
            actions.AddComponentParameter(40, "NavigateUrl", UrlInfo.BuildUrl(Consts.Control.UserAccountPolicySettings_GlobalExchangeMailboxRulesAdd));
            actions.AddAttribute(41, "ChildContent", (RenderFragment)(text => text.AddContent(42, LocalizationHelper.Localize<Index>(this, "AddNew"))));
            actions.CloseComponent();
        }));
        // The cast matches the component type opened at the start of this builder, and the result
        // is stored through the ISimpleTable field.
        builder.AddComponentReferenceCapture(43, value => _table = (SimpleTable<ExchangeMailboxRuleUi>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// For example, id 42 produces the edit page's URL with Id set to the string "42".
    /// </summary>
    private string BuildViewUrl(int id) {
        Consts.Control    control = Consts.Control.UserAccountPolicySettings_GlobalExchangeMailboxRulesEdit;
        Consts.QueryParams param   = new() {{Consts.QueryParam.Id, $"{id}"}};

        return UrlInfo.BuildUrl(control, queryParams: param);
    }

    private async Task Delete(int id, string name) {
        // If the name is null, the confirmation text shows "-" in its place; if the user cancels,
        // nothing else runs.
        if (await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete", name ?? "-"))) {
            try {
                // Because of await using, the spinner is disposed when the block ends, including
                // when a call inside it throws, and this happens before the catch block runs.
                await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
                {
                    await RulesProxy.DeleteExchangeMailboxRule(id);
                    await JsHelper.ToastSuccess(Js);
                    // The rows are reloaded so that the deleted rule leaves the list. If the
                    // reload throws after the delete has succeeded, the user sees the success
                    // toast and then an error toast.
                    await _table.Reload(true);
                }
            }
            catch (Exception e) {
                // Every exception from the spinner, the delete, the toast or the reload is caught
                // here and shown as an error toast, and none is rethrown.
                await ErrorHelper.ToastError(Js, e);
            }
        }
    }

    private async Task ApplyToAll(int id, string name) {
        if (await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmApplyToAll", name ?? "-"))) {
            try {
                await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
                {
                    // Unlike Delete, this method does not reload the table after the call.
                    await RulesProxy.MailboxRuleApplyToAll(id, null);
                    await JsHelper.ToastSuccess(Js);
                }
            }
            catch (Exception e) {
                await ErrorHelper.ToastError(Js, e);
            }
        }
    }

    private async Task RemoveFromAll(int id, string name) {
        if (await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmRemoveFromAll", name ?? "-"))) {
            try {
                await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
                {
                    // Follows the same confirm, spinner and toast steps as ApplyToAll, and it does
                    // not reload the table either.
                    await RulesProxy.MailboxRuleRemoveFromAll(id, null);
                    await JsHelper.ToastSuccess(Js);
                }
            }
            catch (Exception e) {
                await ErrorHelper.ToastError(Js, e);
            }
        }
    }

}
