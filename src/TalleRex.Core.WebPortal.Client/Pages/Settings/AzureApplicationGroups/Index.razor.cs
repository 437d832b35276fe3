/*
 * Renders a paged list of Azure application groups inside an Authorize component set to read
 * access, and handles deleting a group from that list. BuildRenderTree wraps BuildTable, which
 * configures a SimpleTable whose rows come from LoadGroups and whose action bar and columns come
 * from BuildActionsBar and BuildColumns. The table instance is captured into _table during
 * rendering, so ConfirmDelete can reload it after a successful delete. The integer arguments to
 * the builder calls are render-tree sequence numbers. They are fixed per call site and ascend
 * within each fragment, so Blazor's diff can match frames between renders.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.AzureApplicationGroups;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/azure-application-groups/index")]
public class Index : ComponentBase
{
    [Inject] protected IAzureApplicationGroupsController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    /// <summary>
    /// Assigned by the reference capture in BuildTable, so it stays null until the table has
    /// rendered. That happens before any row's delete button can be clicked.
    /// </summary>
    private SimpleTable<AzureApplicationGroupUi> _table = null!;

    /// <summary>
    /// The table calls this each time it needs a page. The table's filter is converted to a DTO for
    /// the controller, and TableDataHelper adapts the returned task into the table's paged data.
    /// </summary>
    private async Task<SimpleTablePagedData<AzureApplicationGroupUi>> LoadGroups(SimpleTablePagedFilter filter)
        => await TableDataHelper.ForSimpleTable(Controller.GetApplicationGroupsPaged(filter.ToDto()));

    /// <summary>
    /// Invariant culture keeps the id in the query string free of culture-specific formatting, so
    /// id 1234 becomes "1234" on every locale.
    /// </summary>
    private static string BuildEditUrl(int id)
        => UrlInfo.BuildUrl(Control.AzureApplicationGroups_Edit, queryParams: new QueryParams { [QueryParam.Id] = id.ToString(CultureInfo.InvariantCulture) });

    private async Task ConfirmDelete(AzureApplicationGroupUi group)
    {
        // Groups that still contain applications are refused on the client before any confirmation
        // or server call. For example, AppCount 3 shows the error toast and returns, while
        // AppCount 0 goes on to the prompt.
        if (group.AppCount > 0)
        {
            await JsHelper.ToastError(Js, this.Localize("Message_CannotDeleteNonEmpty"), null, 5000);
            return;
        }

        var confirmed = await JsHelper.Confirm(Js, this.LocalizeFormat("Message_ConfirmDelete", group.Name));
        if (!confirmed)
        {
            return;
        }

        try
        {
            // The spinner is disposed when the try block ends. It is therefore hidden after the
            // reload on success, and also before the catch block shows a failure toast.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await Controller.DeleteApplicationGroup(group.Id);
            await JsHelper.ToastSuccess(Js, this.Localize("Message_DeleteSuccess"), null, 5000);
            // The reload runs only after the delete call and the success toast, so the list is
            // fetched again through LoadGroups. If the delete throws, the table is left as it was.
            await _table.Reload();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, this.Localize("Message_DeleteFailed"), 5000);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.AzureApplicationGroups_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
        // The permission argument is not used, so the same table is rendered whatever
        // RoleAccessTypeUi value is supplied.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => BuildTable));
        builder.CloseComponent();
    }

    private void BuildTable(RenderTreeBuilder builder)
    {
        // Rows start ordered by Name ascending until the user picks another sortable column.
        Expression<Func<AzureApplicationGroupUi, object>> defaultOrder = x => x.Name;

        builder.OpenComponent<SimpleTable<AzureApplicationGroupUi>>(4);
        builder.AddComponentParameter(5, "Title", this.Localize("Title"));
        builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.AzureApplicationGroups_Index.Icon));
        // Passing the method group as a delegate lets the table call LoadGroups itself for paging,
        // sorting and searching.
        builder.AddComponentParameter(7, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<AzureApplicationGroupUi>>>(LoadGroups));
        builder.AddComponentParameter(8, "ShowPager", true);
        builder.AddComponentParameter(9, "ShowPageSize", true);
        builder.AddComponentParameter(10, "FilterValueFormat", "{0}");
        builder.AddComponentParameter(11, "DefaultOrderByAsc", defaultOrder);
        builder.AddAttribute(12, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddAttribute(20, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(53, value => _table = (SimpleTable<AzureApplicationGroupUi>)value);
        builder.CloseComponent();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LinkButton>(13);
        builder.AddComponentParameter(14, "Class", "btn btn-primary");
        builder.AddComponentParameter(15, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(16, "Url", UrlInfo.BuildUrl(Control.AzureApplicationGroups_Add, null, null, null, null));
        // The add button is given Add access, which is separate from the Read access the whole
        // page is wrapped with.
        builder.AddComponentParameter(17, "Access", (AuthAccessType?)AuthAccessType.Add);
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(19, this.Localize("Button_Add"))));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        Expression<Func<AzureApplicationGroupUi, object>> nameField = x => x.Name;
        Expression<Func<AzureApplicationGroupUi, object>> descriptionField = x => x.Description;
        // The expression is typed to return object, so the int AppCount is boxed inside it.
        Expression<Func<AzureApplicationGroupUi, object>> appCountField = x => x.AppCount;

        builder.OpenComponent<SimpleColumn<AzureApplicationGroupUi>>(21);
        builder.AddComponentParameter(22, "Sortable", true);
        builder.AddComponentParameter(23, "Searchable", true);
        builder.AddComponentParameter(24, "For", nameField);
        // The name cell is a link to the edit page built from the row's Id, not plain text.
        builder.AddAttribute(25, "ChildContent", (RenderFragment<AzureApplicationGroupUi>)(row => cell =>
        {
            cell.OpenComponent<LinkButton>(26);
            cell.AddComponentParameter(27, "Url", BuildEditUrl(row.Id));
            cell.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, row.Name)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(30, "\r\n            ");

        builder.OpenComponent<SimpleColumn<AzureApplicationGroupUi>>(31);
        builder.AddComponentParameter(32, "Sortable", false);
        builder.AddComponentParameter(33, "Searchable", true);
        builder.AddComponentParameter(34, "For", descriptionField);
        // Description can be searched but not sorted.
        builder.AddAttribute(35, "ChildContent", (RenderFragment<AzureApplicationGroupUi>)(row => cell => cell.AddContent(36, row.Description)));
        builder.CloseComponent();
        builder.AddMarkupContent(37, "\r\n            ");

        builder.OpenComponent<SimpleColumn<AzureApplicationGroupUi>>(38);
        builder.AddComponentParameter(39, "Sortable", true);
        builder.AddComponentParameter(40, "For", appCountField);
        builder.AddAttribute(41, "ChildContent", (RenderFragment<AzureApplicationGroupUi>)(row => cell => cell.AddContent(42, row.AppCount)));
        builder.CloseComponent();
        builder.AddMarkupContent(43, "\r\n            ");

        builder.OpenComponent<SimpleColumn<AzureApplicationGroupUi>>(44);
        builder.AddComponentParameter(45, "Title", this.Localize("ActionsColumn"));
        builder.AddComponentParameter(46, "Sortable", false);
        builder.AddAttribute(47, "ChildContent", (RenderFragment<AzureApplicationGroupUi>)(row => cell =>
        {
            cell.OpenComponent<LinkButton>(48);
            cell.AddComponentParameter(49, "Access", (AuthAccessType?)AuthAccessType.Delete);
            cell.AddComponentParameter(50, "IconClass", "far fa-trash-alt");
            cell.AddComponentParameter(51, "Title", this.Localize("Button_Delete"));
            // The lambda captures the row, so each delete button calls ConfirmDelete with its own
            // group. Creating the callback with this as the receiver makes the component re-render
            // after the handler completes.
            cell.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, () => ConfirmDelete(row)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
