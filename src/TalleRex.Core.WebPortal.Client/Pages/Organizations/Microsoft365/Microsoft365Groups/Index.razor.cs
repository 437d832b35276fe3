/*
 * Lists the Microsoft 365 groups of the organization item named by the orgItemId query value in a
 * sortable, searchable table, with a create button and, per row, an edit link and a delete button.
 * The table is given a delegate that asks the groups controller for the rows. During rendering,
 * the table instance is stored in _dtGroups. RemoveGroup uses that stored table to reload the list
 * after a delete succeeds, so the table must have rendered before any delete can run.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.JSInterop;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Groups;

[Authorize]
[Route("/organizations/microsoft-365/microsoft365-groups/index")]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    /// <summary>
    /// Filled from the orgItemId query string, and stays 0 when the query string does not carry it;
    /// the data delegate, the create URL, edit URLs and deletes all use it.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    [Inject] IJSRuntime Js { get; set; } = null!;
    [Inject] IMicrosoft365GroupsController Microsoft365GroupsController { get; set; } = null!;
    [Inject] Microsoft.Extensions.Localization.IStringLocalizer<Index> L { get; set; } = null!;
    [Inject] Services.IconsService I { get; set; } = null!;

    /// <summary>
    /// Null until the reference capture at the end of the table's render runs; RemoveGroup
    /// dereferences it with the null-forgiving operator, relying on rows only existing once the
    /// table has rendered.
    /// </summary>
    SimpleTable<Microsoft365GroupUi>? _dtGroups;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each builder call's sequence number identifies its place in the markup for Blazor's
        // diffing, so the numbers must stay fixed and in source order when entries are added or
        // moved.
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Microsoft365_Groups);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SimpleTable<Microsoft365GroupUi>>(3);
            content.AddComponentParameter(4, "ShowInPanel", false);
            content.AddComponentParameter(5, "IconClass", IconsHelper.Class(Control.SpaceExchangeServer_Microsoft365_Groups.Icon));
            content.AddComponentParameter(6, "DefaultPageSize", SimpleTablePageSize.Size25);
            content.AddComponentParameter(7, "Selectable", false);
            // Rows start ordered by DisplayName ascending, the same property as the first sortable
            // column.
            content.AddComponentParameter(8, "DefaultOrderByAsc", (Expression<Func<Microsoft365GroupUi, object>>)(x => x.DisplayName));
            // The table gets a delegate instead of data, so when to fetch is up to the table; the
            // lambda reads OrgItemId each time it runs rather than copying it at render time.
            content.AddComponentParameter(9, "Data", new Func<Task<Microsoft365GroupUi[]>>(async () => await Microsoft365GroupsController.GetMicrosoft365Groups(OrgItemId)));
            content.AddAttribute(10, "ActionsBar", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(11);
                actions.AddComponentParameter(12, "Class", "mr-1");
                actions.AddComponentParameter(13, "IconClass", "fas fa-plus");
                actions.AddComponentParameter(14, "Access", AuthAccessType.Create);
                // The create link carries the same OrgItemId so the create page works on the same
                // organization item.
                actions.AddComponentParameter(15, "NavigateUrl", UrlInfo.BuildUrl(Control.SpaceExchangeServer_Microsoft365_Group_Create, orgItemId: OrgItemId));
                actions.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(17, L["CreateGroup"].Value)));
                actions.CloseComponent();
            }));
            content.AddAttribute(18, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<Microsoft365GroupUi>>(19);
                columns.AddComponentParameter(20, "For", (Expression<Func<Microsoft365GroupUi, object>>)(x => x.DisplayName));
                columns.AddComponentParameter(21, "Sortable", true);
                columns.AddComponentParameter(22, "Searchable", true);
                columns.CloseComponent();
                columns.AddMarkupContent(23, "\r\n            ");
                columns.OpenComponent<SimpleColumn<Microsoft365GroupUi>>(24);
                columns.AddComponentParameter(25, "For", (Expression<Func<Microsoft365GroupUi, object>>)(x => x.Mail));
                columns.AddComponentParameter(26, "Sortable", true);
                columns.AddComponentParameter(27, "Searchable", true);
                columns.CloseComponent();
                columns.AddMarkupContent(28, "\r\n            ");
                columns.OpenComponent<SimpleColumn<Microsoft365GroupUi>>(29);
                columns.AddComponentParameter(30, "Width", 100);
                columns.AddComponentParameter(31, "Class", "text-right");
                // Produces the markup for one row; group is the row's item, captured by both the
                // edit URL and the delete handler.
                columns.AddComponentParameter(32, "ChildContent", (RenderFragment<Microsoft365GroupUi>)(group => row =>
                {
                    row.OpenComponent<LinkButton>(33);
                    row.AddComponentParameter(34, "IconClass", I.Class(IconUi.Edit, IconSize.Lg));
                    row.AddComponentParameter(35, "Title", L["EditGroup"].Value);
                    // A null ObjectId still yields a link, because BuildEditUrl turns it into an
                    // empty id.
                    row.AddComponentParameter(36, "Url", BuildEditUrl(group.ObjectId));
                    row.CloseComponent();
                    row.AddMarkupContent(37, "\r\n                ");
                    row.OpenComponent<LinkButton>(38);
                    row.AddComponentParameter(39, "Access", AuthAccessType.Delete);
                    row.AddComponentParameter(40, "IconClass", I.Class(IconUi.Delete, IconSize.Lg));
                    row.AddComponentParameter(41, "Title", L["DeleteGroup"].Value);
                    // Passing this as receiver makes Blazor re-render this page after
                    // RemoveGroup's task completes.
                    row.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create(this, () => RemoveGroup(group)));
                    row.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            // Runs each time the table renders, keeping _dtGroups pointing at the live table
            // instance.
            content.AddComponentReferenceCapture(43, value => _dtGroups = (SimpleTable<Microsoft365GroupUi>)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    string BuildEditUrl(string id)
    {
        var qParams = new QueryParams();
        // Null becomes an empty string, so a group with no ObjectId still gets the Id parameter,
        // just with an empty value.
        qParams.Add(QueryParam.Id, id ?? "");
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_Microsoft365_Group_Edit, orgItemId: OrgItemId, queryParams: qParams);
    }

    async Task RemoveGroup(Microsoft365GroupUi group)
    {
        // The display name is formatted into the localized confirmation text; declining returns
        // false and nothing is sent.
        var confirm = await JsHelper.Confirm(Js, string.Format(L["ConfirmDelete"], group.DisplayName));
        if (confirm)
        {
            try
            {
                // Toast and reload come only after the delete call returns; if it throws, neither
                // runs.
                await Microsoft365GroupsController.DeleteMicrosoft365Group(OrgItemId, group.ObjectId);
                await JsHelper.ToastSuccess(Js, string.Format(L["GroupDeletedSuccess"], group.DisplayName));
                await _dtGroups!.Reload();
            }
            catch (Exception ex)
            {
                // Catches failures from the delete, the success toast and the reload alike, so a
                // reload error after a completed delete is also shown as an error toast.
                await ErrorHelper.ToastError(Js, ex);
            }
            
        }
    }
}
