/*
 * Renders a permission-gated page that lists an organization's Exchange Online distribution groups
 * in a paged table, with create, import and report actions above it. The render tree is built by
 * hand: BuildRenderTree wraps BuildPanel in an Authorize check, the panel hosts the table and the
 * import dialog, and per-row fragments draw each cell. The table pulls each page through
 * GetExchangeDistributionListPaged, which merges the table's paging state with the Filter held on
 * the component. Filter is created in OnInitialized and rebuilt when the orgItemId query value
 * changes, and deletes and completed imports both reload the captured table reference.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList;

/// <summary>
/// The route takes no path segments, so the organization and package are read from the query
/// string, and Authorize blocks anonymous callers before the inner permission check runs.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/distribution-lists/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Whitespace markup emitted between sibling buttons and columns, so the rendered HTML keeps
    /// the same spacing as hand-written markup would.
    /// </summary>
    private const string Indent = "\r\n                ";

    /// <summary>
    /// Captured by reference after the first render and null before it, so only event handlers that
    /// run after rendering dereference it.
    /// </summary>
    private EOImportModelDialog? _eOImportModelDialog;
    /// <summary>
    /// Captured after the first render and used to trigger reloads; callers check for null because
    /// a reload can be requested before the table exists.
    /// </summary>
    private SimpleTable<EODistributionGroupRow>? _table;


    /// <summary>
    /// Bound from the orgItemId query value; when it is absent it stays 0, and that value still
    /// flows into the filter, the URLs and every controller call.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    
    /// <summary>
    /// Used only to build navigation URLs for the create, report and settings links.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject] private IconsService I { get; set; } = null!;

    [Inject] private IInnerJS<Index> Js { get; set; } = null!;
    [Inject] private IExchangeOnlineDistributionListsController ExchangeOnlineDistributionListsController { get; set; } = null!;
    
    /// <summary>
    /// Holds the organization-specific part of the table query; it is replaced rather than mutated
    /// when OrgItemId changes.
    /// </summary>
    private EODListTablePagedFilter? Filter { get; set; }

    /// <summary>
    /// Sequence numbers are literal and unique within each builder so the renderer can match frames
    /// between renders; nested fragments continue the numbering in their own ranges.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EoDlists);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        // The permission argument is ignored, and the panel renders only when the Authorize
        // component grants View access on this control.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => BuildPanel));
        builder.CloseComponent();
    }

    private void BuildPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(4);
        builder.AddComponentParameter(5, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
        builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.SpaceExchangeServer_EoDlists.Icon));
        // The table and the import dialog are rendered as siblings inside the panel body.
        builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildPanelContent);
        builder.CloseComponent();
    }

    private void BuildPanelContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<EODistributionGroupRow>>(8);
        builder.AddComponentParameter(9, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
        builder.AddComponentParameter(10, "IconClass", IconsHelper.Class(Control.SpaceExchangeServer_Dlists.Icon));
        // The table calls this delegate for every page, sort or filter change, passing its own
        // paging state.
        builder.AddComponentParameter(11, "PagedData",
            new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<EODistributionGroupRow>>>(GetExchangeDistributionListPaged));
        builder.AddComponentParameter(12, "DefaultOrderBy", "DisplayName");
        // The outer Panel already frames the content, so the table is told not to draw a second
        // panel around itself.
        builder.AddComponentParameter(13, "ShowInPanel", false);
        builder.AddComponentParameter(14, "FilterValueFormat", "{0}");
        builder.AddAttribute(15, "ActionsBar", (RenderFragment)BuildActionsBar);
        // Sequence 35 follows the actions bar range 16 to 34, keeping numbers distinct across
        // fragments.
        builder.AddAttribute(35, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(82, value => _table = (SimpleTable<EODistributionGroupRow>)value);
        builder.CloseComponent();
        builder.AddMarkupContent(83, "    \r\n        ");
        builder.OpenComponent<EOImportModelDialog>(84);
        // The dialog receives the same OrgItemId as the page, so an import targets the
        // organization currently listed.
        builder.AddComponentParameter(85, "OrgItemId", OrgItemId);
        // When the dialog reports a finished import, OnImported reloads the table.
        builder.AddComponentParameter(86, "OnImported", EventCallback.Factory.Create(this, OnImported));
        builder.AddComponentReferenceCapture(87, value => _eOImportModelDialog = (EOImportModelDialog)value);
        builder.CloseComponent();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        // Each action button is passed Create as its access level, while the report button below
        // is passed no access level.
        builder.OpenComponent<Button>(16);
        builder.AddComponentParameter(17, "IconClass", I.Class(IconUi.Plus, IconSize.Small));
        builder.AddComponentParameter(18, "Access", (AuthAccessType?)AuthAccessType.Create);
        // The create page is reached with the same package and organization identifiers, and with
        // no extra query parameters.
        builder.AddComponentParameter(19, "NavigateUrl",
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoDlistsCreate, null, PackageId, OrgItemId, null));
        builder.AddAttribute(20, "ChildContent",
            (RenderFragment)(content => content.AddContent(21, LocalizationHelper.Localize<Index>(this, "Create"))));
        builder.CloseComponent();
        builder.AddMarkupContent(22, Indent);

        builder.OpenComponent<Button>(23);
        builder.AddComponentParameter(24, "IconClass", I.Class(IconUi.FileImport, IconSize.Small));
        // This button opens the import dialog in place instead of navigating away.
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, OpenDialog));
        builder.AddComponentParameter(26, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddAttribute(27, "ChildContent",
            (RenderFragment)(content => content.AddContent(28, LocalizationHelper.Localize<Index>(this, "Import"))));
        builder.CloseComponent();
        builder.AddMarkupContent(29, Indent);

        builder.OpenComponent<Button>(30);
        builder.AddComponentParameter(31, "IconClass", I.Class(IconUi.Envelope, IconSize.Small));
        builder.AddComponentParameter(32, "NavigateUrl",
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoDlistsReport, null, PackageId, OrgItemId, null));
        builder.AddAttribute(33, "ChildContent",
            (RenderFragment)(content => content.AddContent(34, LocalizationHelper.Localize<Index>(this, "Send"))));
        builder.CloseComponent();
    }

    /// <summary>
    /// The four column widths add up to 100 percent: 29 + 29 + 29 + 13.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<EODistributionGroupRow>>(36);
        builder.AddComponentParameter(37, "Width", (int?)29);
        builder.AddComponentParameter(38, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(39, "Title", "DisplayName");
        builder.AddComponentParameter(40, "Sortable", true);
        builder.AddComponentParameter(41, "Filterable", true);
        builder.AddAttribute(42, "ChildContent", (RenderFragment<EODistributionGroupRow>)BuildDisplayNameCell);
        builder.CloseComponent();
        builder.AddMarkupContent(52, Indent);

        builder.OpenComponent<SimpleColumn<EODistributionGroupRow>>(53);
        builder.AddComponentParameter(54, "Width", (int?)29);
        builder.AddComponentParameter(55, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(56, "Title", "EmailAddress");
        builder.AddComponentParameter(57, "Sortable", true);
        builder.AddComponentParameter(58, "Filterable", true);
        // Shows the row's email address as plain text; a null row or address yields empty content.
        builder.AddAttribute(59, "ChildContent", (RenderFragment<EODistributionGroupRow>)(context =>
            cell => cell.AddContent(60, context?.EmailAddress)));
        builder.CloseComponent();
        builder.AddMarkupContent(61, Indent);

        builder.OpenComponent<SimpleColumn<EODistributionGroupRow>>(62);
        builder.AddComponentParameter(63, "Width", (int?)29);
        builder.AddComponentParameter(64, "WidthUnit", SizeUnit.Percent);
        // The note column has no Sortable or Filterable parameters, because its content is loaded
        // per row after the page arrives.
        builder.AddComponentParameter(65, "Title", LocalizationHelper.Localize<Index>(this, "NoteColumnName"));
        builder.AddAttribute(66, "ChildContent", (RenderFragment<EODistributionGroupRow>)BuildNoteCell);
        builder.CloseComponent();
        builder.AddMarkupContent(71, Indent);

        builder.OpenComponent<SimpleColumn<EODistributionGroupRow>>(72);
        builder.AddComponentParameter(73, "Width", (int?)13);
        builder.AddComponentParameter(74, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(75, "Title", LocalizationHelper.Localize<Index>(this, "Actions"));
        builder.AddComponentParameter(76, "Class", "text-right");
        builder.AddAttribute(77, "ChildContent", (RenderFragment<EODistributionGroupRow>)BuildActionsCell);
        builder.CloseComponent();
    }

    /// <summary>
    /// Prefixes the name with a status square: danger-colored with a tooltip when the row has no
    /// Alias, success-colored otherwise.
    /// </summary>
    private RenderFragment BuildDisplayNameCell(EODistributionGroupRow context) => builder =>
    {
        if (context.Alias == null)
        {
            builder.OpenComponent<Tooltip>(43);
            builder.AddComponentParameter(44, "Title", LocalizationHelper.Localize<Index>(this, "OrphanedGroupTooltip"));
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(tooltip => tooltip.AddMarkupContent(46,
                "<span style='font-size: x-small;' class='mr-2 color-danger-500'><i class='fas fa-square'></i></span>")));
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(47,
                "<span style='font-size: x-small;' class='mr-2 color-success-500'><i class='fas fa-square'></i></span>");
        }

        builder.OpenComponent<LinkButton>(48);
        // The settings link identifies the group by its email address, which goes into the
        // distribution-group name query parameter.
        builder.AddComponentParameter(49, "Url", UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoDlistsGeneralSettings, null,
            PackageId, OrgItemId, new QueryParams
            {
                { QueryParam.SpaceExchangeServer_EoDistributionGroup_Name, context?.EmailAddress?.ToString() }
            }));
        builder.AddAttribute(50, "ChildContent", (RenderFragment)(content => content.AddContent(51, context?.DisplayName)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Loads each row's notes separately after the table renders, so a slow note call delays only
    /// its own cell.
    /// </summary>
    private RenderFragment BuildNoteCell(EODistributionGroupRow context) => builder =>
    {
        builder.OpenComponent<SimpleAsyncArea<string>>(67);
        // Rows without an Alias skip the controller call and complete immediately with an empty
        // string; the cancellation token is not used.
        builder.AddComponentParameter(68, "Data", new Func<CancellationToken, Task<string>>(_ =>
            context.Alias != null
                ? ExchangeOnlineDistributionListsController.GetExchangeOnlineDistributionGroupNotes(OrgItemId, context.EmailAddress ?? string.Empty)
                : Task.FromResult(string.Empty)));
        builder.AddAttribute(69, "ChildContent", (RenderFragment<string>)(noteGroup => content =>
        {
            // Empty or null notes render nothing, leaving the cell blank.
            if (!string.IsNullOrEmpty(noteGroup))
            {
                content.AddContent(70, noteGroup);
            }
        }));
        builder.CloseComponent();
    };

    private RenderFragment BuildActionsCell(EODistributionGroupRow context) => builder =>
    {
        builder.OpenComponent<LinkButton>(78);
        builder.AddComponentParameter(79, "Access", (AuthAccessType?)AuthAccessType.Delete);
        // Each row captures its own context, so the click deletes exactly the row it was drawn
        // for.
        builder.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create(this, () => DeleteDList(context)));
        builder.AddComponentParameter(81, "IconClass", "fa fa-trash");
        builder.CloseComponent();
    };
    
    protected override void OnInitialized()
    {
        // Filter is built from OrgItemId at initialization and rebuilt when it changes.
        // GetExchangeDistributionListPaged dereferences it with !, so it must exist before the
        // table's first fetch.
        GetFilter();
    }

    /// <summary>
    /// Blazor can reuse this component when only the query string changes, so a new orgItemId must
    /// rebuild the filter and refetch.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // On the first call Filter was just built from the same OrgItemId, so this branch runs
        // only for later parameter changes.
        if (Filter is not null && Filter.OrgItemId != OrgItemId)
        {
            GetFilter();

            if (_table is not null)
            {
                // A new organization's data starts on page one, because the old page index may not
                // exist there.
                await _table.Reload(gotoFirstPage: true);
            }
        }
    }
    
    /// <summary>
    /// Combines the table's paging, sorting and filter text with the organization filter into one
    /// request DTO, then converts the response into the table's paged shape.
    /// </summary>
    private async Task<SimpleTablePagedData<EODistributionGroupRow>>
            GetExchangeDistributionListPaged(
                SimpleTablePagedFilter filter)
    {
        try
        {
            var responseData = await TableDataHelper.ForSimpleTable(ExchangeOnlineDistributionListsController
                .GetExchangeOnlineDistributionListRowPaged(TableDataHelper.ToDto(filter, Filter!)));
            
            
            // Forces a re-render after the fetch so any state touched by the new page is shown.
            StateHasChanged();

            return responseData;
        }
        catch (Exception e)
        {
            // Any failure is shown as a toast, and an empty result is returned so the table
            // renders no rows rather than propagating the exception.
            await ErrorHelper.ToastError(Js, e,
                LocalizationHelper.Localize<Index>(this, "CaughtException"));

            return new SimpleTablePagedData<EODistributionGroupRow>();
        }
    }
    
    /// <summary>
    /// Deletes one group after the user confirms, showing a spinner for the whole operation.
    /// </summary>
    private async Task DeleteDList(EODistributionGroupRow? dList)
    {
        // Cancelling the prompt skips the spinner, the call and the reload entirely.
        var confirm = await JsHelper.Confirm(Js,
            LocalizationHelper.Localize<Index>(this, "Are you sure you want to delete distribution list?"));

        if (confirm)
        {
            var spinner = await JsHelper.ShowSpinner(Js,
                LocalizationHelper.Localize<Index>(this, "Deleting Distribution List"));

            try
            {
                // A row with no email address cannot be identified for deletion, so nothing is
                // sent and only the spinner appears and closes.
                if (dList is not null && dList.EmailAddress is not null)
                {
                    await ExchangeOnlineDistributionListsController.DeleteDistributionGroup(OrgItemId, dList.EmailAddress);

                    if (_table is not null)
                    {
                        // The reload runs before the success toast, so the row is gone from the
                        // list when the message appears.
                        await _table.Reload(true);
                    }

                    await JsHelper.ToastSuccess(Js,
                        LocalizationHelper.Localize<Index>(this, "DeletedSuccessfully"));

                    StateHasChanged();
                }    
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                // The spinner is disposed in finally, so it closes whether the delete succeeded,
                // threw, or was skipped.
                if (spinner is not null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
    }

    private async Task OpenDialog()
    {
        // The dialog reference exists by the time this runs, because the button that calls it
        // renders in the same pass as the dialog.
        await _eOImportModelDialog!.OpenDialog();
    }


    private void GetFilter()
    {
        // A new filter instance is assigned rather than editing the old one, so any request
        // already built from the previous filter keeps its values.
        Filter = new EODListTablePagedFilter()
        {
            OrgItemId = OrgItemId
        };
    }
    /// <summary>
    /// Returns to the first page after an import, as the imported groups may change the sort order
    /// and total count.
    /// </summary>
    private async Task OnImported() => await _table!.Reload(true);
}
