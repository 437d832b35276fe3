/*
 * Renders a sign-in-gated page that lists one organization's journaling rules in a paged table and
 * shows a quota gauge under it. Organization statistics are fetched once during initialization,
 * and the table pulls each page through LoadJournalingRules when it needs data. Deleting from a
 * row asks for confirmation, calls the controller and then reloads the table through the captured
 * _table reference. The render tree is written by hand, so _table exists only after the first
 * render, and _statistics decides whether the quota viewer or a spinner appears. Exceptions from
 * the three controller calls are shown as error toasts instead of being rethrown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.JournalingRules;

[Layout(typeof(MainLayout))]
[Authorize]
[Route("/organizations/exchange-server/journaling-rules/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Read from the orgItemId query value, so it keeps the int default of 0 when the query lacks
    /// it; every controller call and built URL uses it.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    /// <summary>
    /// Used only to build navigation URLs and to feed the quota viewer, never passed to the
    /// controllers.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    [Inject]
    private IExchangeServerMailboxController MailboxController { get; set; }
    [Inject]
    private IJournalingRulesController Controller { get; set; }
    /// <summary>
    /// Stays null until the statistics call returns, and also stays null if that call throws.
    /// </summary>
    private OrganizationStatisticsUi _statistics;
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it is null until the table has
    /// rendered once.
    /// </summary>
    private SimpleTable<ExchangeAccountUi> _table;
    [Inject]
    private IJSRuntime Js { get; set; }
    protected override async Task OnInitializedAsync()
	{
		// A failed statistics load only produces a toast, so initialization still finishes and the
		// table still loads its own data.
		try
		{
            _statistics = await MailboxController.GetExchangeServerStatisticsByOrganization(OrgItemId);
		}
		catch (Exception ex)
		{
            await ErrorHelper.ToastError(Js, ex);
        }            
        await base.OnInitializedAsync();
    }
    /// <summary>
    /// The table calls this with its current filter; the filter is mapped to a DTO, the
    /// controller's paged task is awaited through ForSimpleTable, and the result goes back to the
    /// table.
    /// </summary>
    private async Task<SimpleTablePagedData<ExchangeAccountUi>> LoadJournalingRules(SimpleTablePagedFilter filter)
    {
        try
        {
            var data = await TableDataHelper.ForSimpleTable(
                Controller.GetJournalingRulesPaged(OrgItemId, TableDataHelper.ToDto(filter)));
            // Forces this page to re-render once a page of data has arrived.
            StateHasChanged();
            return data;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
            // An empty result lets the table render with no rows instead of failing when the
            // controller throws.
            return new SimpleTablePagedData<ExchangeAccountUi>();
        }
    }
    /// <summary>
    /// Uses the rule's AccountId as the Id query value, formatted with the invariant culture so the
    /// number is written without culture-specific formatting.
    /// </summary>
    private string GetEditPage(ExchangeAccountUi rule)
    {
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_JrulesSettings, packageId: PackageId, orgItemId: OrgItemId, queryParams: new QueryParams()
        {
            { QueryParam.Id, rule.AccountId.ToString(CultureInfo.InvariantCulture) }
        });
    }
    /// <summary>
    /// The ok flag chains the checks: without a table reference there is nothing to reload, so the
    /// confirm dialog is skipped, and a declined confirm skips the delete.
    /// </summary>
    private async Task DeleteJournalingRule(ExchangeAccountUi rule)
    {
        bool ok = _table != null;

        if (ok)
        {
            ok = await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "Confirm.Delete"));
        }

        if (ok)
        {
            // The await using disposes the spinner when the if block exits, so it is released
            // after both success and a caught exception.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                await Controller.DeleteJournaligRule(OrgItemId, rule.AccountId);
                // The table is reloaded after the delete so the removed rule drops out of the
                // current page.
                await _table.Reload(true);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Success.Delete"));
                StateHasChanged();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }
    /// <summary>
    /// The sequence numbers are hard-coded literals that must stay fixed for each call site so that
    /// Blazor can diff renders; new nodes need new unique numbers. The whole page sits inside
    /// Authorize, which receives View access for the journaling-rules control.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Jrules);
        builder.AddComponentParameter(2, "Access", AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", new RenderFragment<RoleAccessTypeUi>(perm => content =>
        {
            // Sets the table's default ascending order to DisplayName.
            Expression<Func<ExchangeAccountUi, object>> orderBy = i => i.DisplayName;

            content.OpenComponent<SimpleTable<ExchangeAccountUi>>(4);
            content.AddComponentParameter(5, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
            content.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.SpaceExchangeServer_Jrules.Icon));
            content.AddComponentParameter(7, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<ExchangeAccountUi>>>(filter => LoadJournalingRules(filter)));
            content.AddComponentParameter(8, "FilterValueFormat", "{0}");
            content.AddComponentParameter(9, "DefaultOrderByAsc", orderBy);
            content.AddAttribute(10, "ActionsBar", new RenderFragment(actions =>
            {
                actions.OpenComponent<Button>(11);
                actions.AddComponentParameter(12, "IconClass", "fas fa-plus");
                // The create link carries only the package and organization ids, with no extra
                // query parameters.
                actions.AddComponentParameter(13, "NavigateUrl", UrlInfo.BuildUrl(Control.SpaceExchangeServer_CreateJrules, packageId: PackageId, orgItemId: OrgItemId, queryParams: null));
                actions.AddComponentParameter(14, "Access", AuthAccessType.Create);
                actions.AddAttribute(15, "ChildContent", new RenderFragment(text =>
                {
                    text.AddContent(16, LocalizationHelper.Localize<Index>(this, "Button.Create"));
                }));
                actions.CloseComponent();
            }));
            content.AddAttribute(17, "Columns", new RenderFragment(columns =>
            {
                columns.OpenComponent<SimpleColumn<ExchangeAccountUi>>(18);
                // This column is bound by property name and is the only one marked searchable;
                // each cell links to the rule's edit page.
                columns.AddComponentParameter(19, "Property", "DisplayName");
                columns.AddComponentParameter(20, "Sortable", true);
                columns.AddComponentParameter(21, "Searchable", true);
                columns.AddComponentParameter(22, "Width", 40);
                columns.AddComponentParameter(23, "WidthUnit", SizeUnit.Percent);
                columns.AddAttribute(24, "ChildContent", new RenderFragment<ExchangeAccountUi>(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(25);
                    cell.AddComponentParameter(26, "Url", GetEditPage(context));
                    cell.AddAttribute(27, "ChildContent", new RenderFragment(text =>
                    {
                        text.AddContent(28, context.DisplayName);
                    }));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
                columns.AddMarkupContent(29, "\r\n            ");
                columns.OpenComponent<SimpleColumn<ExchangeAccountUi>>(30);
                // This column has a title but no Property, so it is sortable, not searchable, and
                // its cells print PrimaryEmailAddress directly.
                columns.AddComponentParameter(31, "Title", LocalizationHelper.Localize<Index>(this, "Column.EmailAddress"));
                columns.AddComponentParameter(32, "Sortable", true);
                columns.AddComponentParameter(33, "Width", 40);
                columns.AddComponentParameter(34, "WidthUnit", SizeUnit.Percent);
                columns.AddAttribute(35, "ChildContent", new RenderFragment<ExchangeAccountUi>(context => cell =>
                {
                    cell.AddContent(36, context.PrimaryEmailAddress);
                }));
                columns.CloseComponent();
                columns.AddMarkupContent(37, "\r\n            ");
                columns.OpenComponent<SimpleColumn<ExchangeAccountUi>>(38);
                columns.AddComponentParameter(39, "Title", LocalizationHelper.Localize<Index>(this, "Column.Actions"));
                columns.AddComponentParameter(40, "Align", ColumnAlign.Center);
                columns.AddAttribute(41, "ChildContent", new RenderFragment<ExchangeAccountUi>(context => cell =>
                {
                    cell.OpenComponent<Tooltip>(42);
                    cell.AddComponentParameter(43, "Title", LocalizationHelper.Localize<Index>(this, "Tooltip.Delete"));
                    cell.AddComponentParameter(44, "Placement", TooltipPlacement.Left);
                    cell.AddAttribute(45, "ChildContent", new RenderFragment(tooltip =>
                    {
                        tooltip.OpenComponent<LinkButton>(46);
                        // Creating the callback with this as receiver makes Blazor re-render this
                        // page after the delete finishes, and the lambda captures the row it was
                        // built for.
                        tooltip.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create(this, () => DeleteJournalingRule(context)));
                        tooltip.AddComponentParameter(48, "IconClass", "fa fa-trash");
                        tooltip.AddComponentParameter(49, "Access", AuthAccessType.Delete);
                        tooltip.CloseComponent();
                    }));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            // Stores the rendered table instance so DeleteJournalingRule can reload it.
            content.AddComponentReferenceCapture(50, value => _table = (SimpleTable<ExchangeAccountUi>)value);
            content.CloseComponent();

            // While statistics are missing a spinner is rendered in place of the quota viewer.
            if (_statistics != null)
            {
                content.OpenComponent<QuotaViewer>(51);
                content.AddComponentParameter(52, "QuotaValue", _statistics.AllocatedJournalingRules);
                content.AddComponentParameter(53, "PackageId", PackageId);
                content.AddComponentParameter(54, "DisplayGauge", true);
                content.AddComponentParameter(55, "Label", LocalizationHelper.Localize<Index>(this, "Quota.JornalingRules"));
                content.AddComponentParameter(56, "ProgressPlacement", QuotaProgressPlacement.Bottom);
                content.AddComponentParameter(57, "QuotaUsedValue", _statistics.CreatedJournalingRulesCurrentOrganization);
                // Rules created by other organizations are the total created minus this
                // organization's count, for example 10 total and 3 here give 7.
                content.AddComponentParameter(58, "QuotaUsedOthersValue", _statistics.CreatedJournalingRules - _statistics.CreatedJournalingRulesCurrentOrganization);
                // When AllocatedJournalingRules is -1 the available value passed is 0; otherwise
                // it is allocated minus total created, for example 20 allocated and 10 created
                // give 10.
                content.AddComponentParameter(59, "QuotaAvailable", _statistics.AllocatedJournalingRules != -1 ? _statistics.AllocatedJournalingRules - _statistics.CreatedJournalingRules : 0);
                content.AddComponentParameter(60, "InTheOrganizationText", true);
                content.CloseComponent();
            }
            else
            {
                content.OpenComponent<Spinner>(61);
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
