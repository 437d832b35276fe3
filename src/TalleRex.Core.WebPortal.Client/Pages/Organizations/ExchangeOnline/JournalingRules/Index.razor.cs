/*
 * Shows an organization's Exchange Online journaling rules in a sortable, searchable table, behind
 * a view-access check. On init, the org and package ids from the query string fall back to the
 * menu defaults. FetchAsync serves as the table's data source: it loads the rules through the
 * controller and records how many there are, and that count is shown under the table. Deleting a
 * rule asks for confirmation, runs the removal through the cascaded BackgroundActions, and then
 * reloads the table through the captured component reference. The markup is built by hand in
 * BuildRenderTree and the two fragment methods it passes to the table.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.JournalingRules;

[Route("/organizations/exchange-online/journaling-rules/index")]
[Authorize, Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; }

    [Inject]
    private IconsService Icons { get; set; }

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IExchangeOnlineJournalingRuleController JournalingRuleController { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    /// <summary>
    /// Filled once in InitDefaultsAsync and kept only to supply fallback ids.
    /// </summary>
    private MenuDefaults _menuDefaults;
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it stays null until the table has
    /// rendered; DeleteActionAsync depends on it.
    /// </summary>
    private ISimpleTable _table;
    /// <summary>
    /// Written only by FetchAsync and read when the label under the table renders; it stays 0 when
    /// there is no organization, because FetchAsync returns before setting it.
    /// </summary>
    private int _totalRuleCount;

    protected override async Task OnInitializedAsync()
    {
        await InitDefaultsAsync();
    }

    /// <summary>
    /// The ??= assignments only fill ids that are still null, so query values win: with orgItemId=5
    /// in the URL and a menu org of 7, OrgItemId stays 5.
    /// </summary>
    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    private async Task<ExchangeOnlineJournalingRuleUI[]> FetchAsync()
    {
        // With no organization from either the query or the menu defaults, the table gets an empty
        // list and the controller is not called.
        if (OrgItemId is null)
        {
            return [];
        }

        var rules = await JournalingRuleController.GetJournalingRules(OrgItemId.Value);
        _totalRuleCount = rules.Count;
        // The count is rendered outside the table, so this page must re-render itself; otherwise
        // the total label would keep its old value after the table loads.
        StateHasChanged();

        return rules.ToArray();
    }

    /// <summary>
    /// Returns without doing anything when there is no organization or when the user cancels the
    /// browser confirmation; only after both checks pass does the deletion start.
    /// </summary>
    private async Task Delete(ExchangeOnlineJournalingRuleUI journalingRule)
    {
        if (OrgItemId is null)
        {
            return;
        }

        if (!await JsHelper.Confirm(JS, Loc["ConfirmDeleteRule"]))
        {
            return;
        }

        // The localized messages are resolved here and handed to BackgroundActions together with
        // the work delegate.
        var info = Loc["DeleteRuleInfo"];
        var success = Loc["DeleteRuleSuccess"];
        await BackgroundActions.RunActionAsync(() => DeleteActionAsync(journalingRule), info, success);
    }

    /// <summary>
    /// Relies on Delete having already checked OrgItemId for null; the rule is identified to the
    /// controller only by its Name.
    /// </summary>
    private async Task DeleteActionAsync(ExchangeOnlineJournalingRuleUI journalingRule)
    {
        await JournalingRuleController.Delete(OrgItemId.Value, journalingRule.Name);
        // Reloading through the captured table makes the list, and through FetchAsync the count,
        // reflect the removal.
        await _table.Reload();
    }

    /// <summary>
    /// The rule name goes into the edit URL as a query parameter, together with the current org and
    /// package ids.
    /// </summary>
    private string GetEditUrl(string name)
    {
        var queryParams = new QueryParams
        {
            { QueryParam.SpaceExchangeServer_Name, name }
        };

        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoJournalingRuleEdit, orgItemId: OrgItemId, packageId: PackageId, queryParams: queryParams);
    }

    /// <summary>
    /// Sequence numbers are literal constants so Blazor's diffing can match frames between renders;
    /// keep them fixed when editing, and do not generate them from counters or loops.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EoJournalingRules);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        // Everything inside this fragment renders only when the Authorize component allows View
        // access on the journaling-rules control.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<SimpleTable<ExchangeOnlineJournalingRuleUI>>(4);
            content.AddComponentParameter(5, "Title", (string)Loc["Title"]);
            content.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.SpaceExchangeServer_EoJournalingRules.Icon));
            // The table receives FetchAsync as a delegate rather than data, so the table decides
            // when rules are loaded and reloaded.
            content.AddComponentParameter(7, "Data", new Func<Task<ExchangeOnlineJournalingRuleUI[]>>(FetchAsync));
            content.AddComponentParameter(8, "FilterValueFormat", "{0}");
            // Without a user-chosen sort, rows are ordered by rule name, ascending.
            content.AddComponentParameter(9, "DefaultOrderByAsc", (Expression<Func<ExchangeOnlineJournalingRuleUI, object>>)(i => i.Name));
            content.AddAttribute(10, "ActionsBar", (RenderFragment)RenderActionsBar);
            content.AddAttribute(18, "Columns", (RenderFragment)RenderColumns);
            content.AddComponentReferenceCapture(45, value => _table = (SimpleTable<ExchangeOnlineJournalingRuleUI>)value);
            content.CloseComponent();

            content.AddMarkupContent(46, "\r\n\r\n    ");

            content.OpenComponent<EditorWithLabel>(47);
            content.AddComponentParameter(48, "Label", (string)Loc["TotalRulesCreated"]);
            // The lambda reads _totalRuleCount when it renders, so it shows whatever FetchAsync
            // last stored.
            content.AddAttribute(49, "ChildContent", (RenderFragment)(total => total.AddContent(50, _totalRuleCount)));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LinkButton>(11);
        builder.AddComponentParameter(12, "Class", "btn btn-primary");
        builder.AddComponentParameter(13, "Access", (AuthAccessType?)AuthAccessType.Add);
        builder.AddComponentParameter(14, "IconClass", Icons.Class(IconUi.OperatingTimes, IconSize.Medium));
        // The create link keeps the same org and package context as this page.
        builder.AddComponentParameter(15, "Url", UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoJournalingRuleCreate, orgItemId: OrgItemId, packageId: PackageId));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(label => label.AddContent(17, this.Localize("Button_Add"))));
        builder.CloseComponent();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ExchangeOnlineJournalingRuleUI>>(19);
        builder.AddComponentParameter(20, "Title", (string)Loc["NameColumn"]);
        builder.AddComponentParameter(21, "Sortable", true);
        builder.AddComponentParameter(22, "Searchable", true);
        // Binds the column to Name, which, with Sortable and Searchable set above, is the only
        // column marked searchable.
        builder.AddComponentParameter(23, "For", (Expression<Func<ExchangeOnlineJournalingRuleUI, object>>)(x => x.Name));
        builder.AddAttribute(24, "ChildContent", (RenderFragment<ExchangeOnlineJournalingRuleUI>)(rule => cell =>
        {
            cell.OpenComponent<LinkButton>(25);
            // Each row links to its own edit page, built from that row's rule name.
            cell.AddComponentParameter(26, "Url", GetEditUrl(rule.Name));
            cell.AddAttribute(27, "ChildContent", (RenderFragment)(link => link.AddContent(28, rule.Name)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(29, "\r\n            ");

        builder.OpenComponent<SimpleColumn<ExchangeOnlineJournalingRuleUI>>(30);
        builder.AddComponentParameter(31, "Title", (string)Loc["JournalEmailAddressColumn"]);
        builder.AddComponentParameter(32, "Sortable", false);
        builder.AddAttribute(33, "ChildContent", (RenderFragment<ExchangeOnlineJournalingRuleUI>)(rule => cell =>
        {
            cell.AddContent(34, rule.JournalEmailAddress);
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(35, "\r\n            ");

        builder.OpenComponent<SimpleColumn<ExchangeOnlineJournalingRuleUI>>(36);
        builder.AddComponentParameter(37, "Title", (string)Loc["ActionsColumn"]);
        builder.AddAttribute(38, "ChildContent", (RenderFragment<ExchangeOnlineJournalingRuleUI>)(rule => cell =>
        {
            cell.OpenComponent<LinkButton>(39);
            cell.AddComponentParameter(40, "Class", "mr-2");
            cell.AddComponentParameter(41, "Access", (AuthAccessType?)AuthAccessType.Delete);
            cell.AddComponentParameter(42, "IconClass", "far fa-trash-alt fa-lg");
            cell.AddComponentParameter(43, "Title", this.Localize("Delete"));
            // Creating the callback with this as receiver lets the page re-render after the
            // handler finishes; each row's lambda captures its own rule.
            cell.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, () => Delete(rule)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
