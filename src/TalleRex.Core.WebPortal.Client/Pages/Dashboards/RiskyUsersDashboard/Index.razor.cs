/*
 * Renders an authorized dashboard page that lists risky users in a table, with a status dropdown
 * above it that changes which rows the controller returns. The table pulls its rows from
 * RiskyUsersController through a delegate that reads the current filter field each time it runs.
 * Per-row AD and Entra state cells load their data on demand through two lazily created
 * BatchLoader instances shared by every row. The ticket URL template is fetched once in
 * OnInitializedAsync. Selecting a filter or removing a user reloads the table through the captured
 * _table reference.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using CopyToClipboard = TalleRex.Core.WebPortal.Components.FormControls.CopyToClipboard;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.RiskyUsersDashboard
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/dashboards/risky-users-dashboard/index")]
    public class Index : ComponentBase
    {
        [Inject]
        private IJSRuntime Js { get; set; } = null!;

        [Inject]
        private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

        [Inject]
        private IRiskyUsersController RiskyUsersController { get; set; } = null!;

        [Inject]
        private IStringLocalizer<Index> L { get; set; } = null!;

        /// <summary>
        /// Set by the reference capture in RenderPageContent during the first render; the filter
        /// and remove handlers only run from rendered UI, so the reference is assigned by the time
        /// they use it.
        /// </summary>
        private SimpleTable<RiskyUserUi> _table = null!;
        /// <summary>
        /// Format string whose {0} placeholder TicketCell fills with the row's TicketId.
        /// </summary>
        private string _ticketUrlTemplate = string.Empty;
        /// <summary>
        /// Starts at the enum's default value, and that value is sent on the first data load. It
        /// only changes through OnRiskStatusFilterChanged.
        /// </summary>
        private RiskStatusFilterUi _riskStatusFilter;
        /// <summary>
        /// Backing fields for the lazy loader properties below; null until a cell first asks for
        /// state.
        /// </summary>
        private BatchLoader<int, RiskyUserAdStateRequestUi, RiskyUserAdStateUi>? _adBatchLoaderInstance;
        private BatchLoader<string, RiskyUserEntraStateRequestUi, RiskyUserEntraStateUi>? _entraStateBatchLoaderInstance;

        /// <summary>
        /// The ??= creates the loader on first access and returns the same instance afterwards, so
        /// every AD state cell in the table goes through one loader. Requests and results are both
        /// keyed by AccountId, and the cancellation token handed to fetch is ignored.
        /// </summary>
        private BatchLoader<int, RiskyUserAdStateRequestUi, RiskyUserAdStateUi> AdBatchLoader =>
            _adBatchLoaderInstance ??= new BatchLoader<int, RiskyUserAdStateRequestUi, RiskyUserAdStateUi>(
                keyOf: r => r.AccountId,
                resultKeyOf: r => r.AccountId,
                fetch: async (requests, _) => await RiskyUsersController.GetRiskyUsersAdStates(requests));

        /// <summary>
        /// Same lazy pattern as AdBatchLoader, keyed by AzureObjectId. It is shared by the display
        /// name, principal name and Entra state cells, so they all go through one loader instance.
        /// </summary>
        private BatchLoader<string, RiskyUserEntraStateRequestUi, RiskyUserEntraStateUi> EntraStateBatchLoader =>
            _entraStateBatchLoaderInstance ??= new BatchLoader<string, RiskyUserEntraStateRequestUi, RiskyUserEntraStateUi>(
                keyOf: r => r.AzureObjectId,
                resultKeyOf: r => r.AzureObjectId,
                fetch: async (requests, _) => await RiskyUsersController.GetRiskyUsersEntraStates(requests));

        /// <summary>
        /// Wraps the page body in PageContainerExt, passing RenderPageContent as its child content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.RiskyUsersReport_Index);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
        }

        private void RenderPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mb-2");
            builder.OpenComponent<DropdownEnum<RiskStatusFilterUi>>(2);
            // The dropdown works with a nullable value, so the non-nullable field is cast on the
            // way in.
            builder.AddComponentParameter(3, "Value", (RiskStatusFilterUi?)_riskStatusFilter);
            builder.AddComponentParameter(4, "ValueChanged",
                EventCallback.Factory.Create<RiskStatusFilterUi?>(this, OnRiskStatusFilterChanged));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<SimpleTable<RiskyUserUi>>(5);
            // The lambda reads _riskStatusFilter each time the table invokes it, not when the
            // fragment is built, so a reload after a filter change fetches rows for the new
            // status.
            builder.AddComponentParameter(6, "Data",
                new Func<Task<RiskyUserUi[]>>(() => RiskyUsersController.GetRiskyUsers(_riskStatusFilter)));
            builder.AddComponentParameter(7, "DetailsColumnVisible", false);
            builder.AddComponentParameter(8, "ShowPager", true);
            builder.AddComponentParameter(9, "FilterValueFormat", "{0}");
            // Rows are sorted ascending by organization name until the user picks another order.
            builder.AddComponentParameter(10, "DefaultOrderByAsc", (Expression<Func<RiskyUserUi, object>>)(x => x.OrganizationName));
            builder.AddComponentParameter(11, "ShowInPanel", false);
            builder.AddAttribute(12, "Columns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(13, value => _table = (SimpleTable<RiskyUserUi>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Columns 0–5 bind a RiskyUserUi field. Columns 6 and 7 have only a localized title and
        /// load their content asynchronously. Column 8 has neither a field nor a title and holds
        /// only the remove icon.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            AddColumn(builder, 0, field: x => x.OrganizationName, sortable: true, filterable: true, childContent: OrganizationCell);
            AddColumn(builder, 1, field: x => x.UserDisplayName, sortable: true, filterable: true, childContent: UserDisplayNameCell);
            AddColumn(builder, 2, field: x => x.UserPrincipalName, sortable: true, filterable: true, childContent: UserPrincipalNameCell);
            AddColumn(builder, 3, field: x => x.CreatedDate, sortable: true, childContent: CreatedDateCell);
            AddColumn(builder, 4, field: x => x.TicketPriority, sortable: true, filterable: true);
            AddColumn(builder, 5, field: x => x.TicketId, sortable: true, childContent: TicketCell);
            AddColumn(builder, 6, title: L["AD_User_State"].Value, childContent: AdStateCell);
            AddColumn(builder, 7, title: L["Entra_User_State"].Value, childContent: EntraStateCell);
            AddColumn(builder, 8, childContent: RemoveCell);
        }

        /// <summary>
        /// Parameters left null are not passed at all, so SimpleColumn keeps its own defaults for
        /// them instead of receiving null or false.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence,
            Expression<Func<RiskyUserUi, object>>? field = null, string? title = null,
            bool? sortable = null, bool? filterable = null, RenderFragment<RiskyUserUi>? childContent = null)
        {
            // The region gives each column its own sequence-number scope, so the fixed numbers 0–5
            // inside can repeat across columns while the caller's index keeps columns apart for
            // render diffing.
            builder.OpenRegion(sequence);
            builder.OpenComponent<SimpleColumn<RiskyUserUi>>(0);
            if (field != null)
            {
                builder.AddComponentParameter(1, "Field", field);
            }
            if (title != null)
            {
                builder.AddComponentParameter(2, "Title", title);
            }
            if (sortable.HasValue)
            {
                builder.AddComponentParameter(3, "Sortable", sortable.Value);
            }
            if (filterable.HasValue)
            {
                builder.AddComponentParameter(4, "Filterable", filterable.Value);
            }
            if (childContent != null)
            {
                builder.AddAttribute(5, "ChildContent", childContent);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private RenderFragment OrganizationCell(RiskyUserUi context) => builder =>
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "href", UrlInfo.BuildUrl(Control.Home_Index, context.CustomerId, null, null, null));
            builder.AddContent(2, context.OrganizationName);
            builder.CloseElement();
        };

        /// <summary>
        /// Uses the row's own display name when present. Otherwise, if the row has an
        /// AzureObjectId, it loads the name from the Entra state. With neither value the cell stays
        /// empty.
        /// </summary>
        private RenderFragment UserDisplayNameCell(RiskyUserUi context) => builder =>
        {
            if (!string.IsNullOrEmpty(context.UserDisplayName))
            {
                builder.OpenElement(0, "a");
                builder.AddAttribute(1, "href", EditUserUrl(context));
                builder.AddContent(2, context.UserDisplayName);
                builder.CloseElement();
                return;
            }
            if (!string.IsNullOrEmpty(context.AzureObjectId))
            {
                builder.AddContent(3, AsyncArea<RiskyUserEntraStateUi>(_ => GetEntraStateAsync(context), es => inner =>
                {
                    inner.OpenElement(0, "a");
                    inner.AddAttribute(1, "href", EditUserUrl(context));
                    // The null-conditional leaves the link text empty if the loaded state is null.
                    inner.AddContent(2, es?.DisplayName);
                    inner.CloseElement();
                }));
            }
        };

        /// <summary>
        /// Same fallback order as UserDisplayNameCell, but renders plain text with no link.
        /// </summary>
        private RenderFragment UserPrincipalNameCell(RiskyUserUi context) => builder =>
        {
            if (!string.IsNullOrEmpty(context.UserPrincipalName))
            {
                builder.AddContent(0, context.UserPrincipalName);
                return;
            }
            if (!string.IsNullOrEmpty(context.AzureObjectId))
            {
                builder.AddContent(1, AsyncArea<RiskyUserEntraStateUi>(_ => GetEntraStateAsync(context),
                    es => inner => inner.AddContent(0, es?.UserPrincipalName)));
            }
        };

        private RenderFragment CreatedDateCell(RiskyUserUi context) => builder =>
        {
            // Converts the offset timestamp to the browser's local time and formats it with the
            // culture's general date and long time pattern.
            builder.AddContent(0, context.CreatedDate.LocalDateTime.ToString("G"));
        };

        private RenderFragment TicketCell(RiskyUserUi context) => builder =>
        {
            builder.OpenComponent<TrailingContentWrapper>(0);
            builder.AddAttribute(1, "Body", (RenderFragment)(body =>
            {
                // Only an existing ticket gets a link opened in a new tab. Otherwise the id is
                // shown as muted text. Both branches get the copy button below.
                if (context.TicketExists)
                {
                    body.OpenElement(0, "a");
                    body.AddAttribute(1, "href", string.Format(_ticketUrlTemplate, context.TicketId));
                    body.AddAttribute(2, "target", "_blank");
                    body.AddAttribute(3, "class", "mt-1");
                    body.AddContent(4, context.TicketId);
                    body.CloseElement();
                    return;
                }
                body.OpenElement(5, "span");
                body.AddAttribute(6, "class", "text-muted");
                body.AddContent(7, context.TicketId);
                body.CloseElement();
            }));
            builder.AddAttribute(2, "TrailingContent", (RenderFragment)(trailing =>
            {
                trailing.OpenComponent<CopyToClipboard>(0);
                trailing.AddComponentParameter(1, "Title", L["CopyToClipboard"].Value);
                trailing.AddComponentParameter(2, "Class", "btn-default vertical-align-middle p-1 ml-2 border-left-radius-0");
                trailing.AddComponentParameter(3, "TextToCopy", context.TicketId.ToString());
                trailing.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment AdStateCell(RiskyUserUi context) => builder =>
        {
            // The localization key is built from the enum value; for example, an AdUserState of
            // Disabled looks up "AdUserState_Disabled". The lambda dereferences adState without a
            // null check.
            builder.AddContent(0, AsyncArea<RiskyUserAdStateUi>(_ => GetAdStateAsync(context),
                adState => inner => inner.AddContent(0, L[$"AdUserState_{adState.AdUserState}"].Value)));
        };

        private RenderFragment EntraStateCell(RiskyUserUi context) => builder =>
        {
            // For a row without an AzureObjectId, GetEntraStateAsync returns Deleted, so this cell
            // shows the text for key "EntraUserState_Deleted" without any request being made.
            builder.AddContent(0, AsyncArea<RiskyUserEntraStateUi>(_ => GetEntraStateAsync(context),
                entraState => inner => inner.AddContent(0, L[$"EntraUserState_{entraState.EntraUserState}"].Value)));
        };

        private RenderFragment RemoveCell(RiskyUserUi context) => builder =>
        {
            builder.OpenComponent<Tooltip>(0);
            builder.AddComponentParameter(1, "Title", L["Remove Risky User"].Value);
            builder.AddComponentParameter(2, "Placement", TooltipPlacement.Top);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(icon =>
            {
                icon.OpenElement(0, "i");
                icon.AddAttribute(1, "class", "fas fa-trash cursor-pointer");
                // The lambda captures this row's context, so each icon removes its own user.
                icon.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRiskyUser(context)));
                icon.CloseElement();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Wraps SimpleAsyncArea so cells can pass a loader delegate and a template that receives
        /// its result. LimitConcurrency is always passed as false here.
        /// </summary>
        private static RenderFragment AsyncArea<T>(Func<CancellationToken, Task<T>> data, RenderFragment<T> content) => builder =>
        {
            builder.OpenComponent<SimpleAsyncArea<T>>(0);
            builder.AddComponentParameter(1, "Data", data);
            builder.AddComponentParameter(2, "LimitConcurrency", false);
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
        };

        private Task<RiskyUserAdStateUi> GetAdStateAsync(RiskyUserUi row)
        {
            // ItemId travels in the request, but the loader keys requests by AccountId only.
            return AdBatchLoader.LoadAsync(new RiskyUserAdStateRequestUi { ItemId = row.ItemId, AccountId = row.AccountId });
        }

        private Task<RiskyUserEntraStateUi> GetEntraStateAsync(RiskyUserUi row)
        {
            // Rows without an AzureObjectId never reach the loader. They get a ready-made Deleted
            // state, which avoids a request keyed by an empty id.
            if (string.IsNullOrEmpty(row.AzureObjectId))
            {
                return Task.FromResult(new RiskyUserEntraStateUi { EntraUserState = EntraUserStateUi.Deleted });
            }
            return EntraStateBatchLoader.LoadAsync(new RiskyUserEntraStateRequestUi { ItemId = row.ItemId, AzureObjectId = row.AzureObjectId });
        }

        private async Task OnRiskStatusFilterChanged(RiskStatusFilterUi? value)
        {
            // A null selection is ignored, so the previous filter and table contents stay as they
            // are.
            if (!value.HasValue)
            {
                return;
            }
            _riskStatusFilter = value.Value;
            await _table.Reload(true);
        }

        protected override async Task OnInitializedAsync()
        {
            // Loaded before the first render completes, so ticket links are formatted with this
            // template.
            _ticketUrlTemplate = await RiskyUsersController.GetConnectWiseUrlTemplate();
            await base.OnInitializedAsync();
        }

        private string EditUserUrl(RiskyUserUi context)
        {
            // The link carries customer, package and item ids in the route and the AccountId as a
            // query parameter.
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditUser, context.CustomerId, context.PackageId,
                context.ItemId, new QueryParams
                {
                    { QueryParam.AccountId, context.AccountId.ToString() }
                });
        }

        private async Task RemoveRiskyUser(RiskyUserUi context)
        {
            // The localized prompt is formatted with the display name. For rows whose name is only
            // loaded asynchronously, that name is empty here.
            var confirm = await JsHelper.ConfirmYesNo(Js, string.Format(L["Are you sure you want to remove this risky user?"], context.UserDisplayName));
            if (!confirm)
            {
                return;
            }

            // await using disposes the spinner when the method exits, including when the remove
            // call throws. In that case the reload below does not run.
            await using var spinner = await JsHelper.ShowSpinner(Js, L["Removing risky user..."]);

            await RiskyUsersController.RemoveRiskyUser(context.ItemId, context.AccountId);

            // Refreshes the rows after the removal so the deleted user disappears from the table.
            await _table.Reload(false);
        }
    }
}
