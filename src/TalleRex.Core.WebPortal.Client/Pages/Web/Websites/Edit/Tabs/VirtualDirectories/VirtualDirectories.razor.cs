/*
 * Lists a website's virtual directories in a table and offers actions to add a directory, open
 * one, or delete one. The table loads rows itself by calling the Data delegate, which queries the
 * controller by WebsiteId. The add button and the name links do not navigate on their own. They
 * build a URL from PackageId and WebsiteId and pass it to the parent through NavigateRequested.
 * Deletion asks for confirmation, calls the controller, and then reloads the table through the
 * reference captured at render time.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.VirtualDirectories;

public class VirtualDirectories : ComponentBase
{
    /// <summary>
    /// Each element gets this as an attribute with no value, so that stylesheet selectors scoped to
    /// the same attribute apply to this component's markup.
    /// </summary>
    private const string CssScope = "b-eib0tj1snp";

    /// <summary>
    /// Assigned by the reference capture when the table renders. DeleteVirtualDirectoryAsync uses
    /// it to reload the rows after a delete.
    /// </summary>
    ISimpleTable _tableRef = null!;

    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;

    [Inject] private IStringLocalizer<VirtualDirectories> Loc { get; set; } = null!;

    [Inject] private NavigationManager Nav { get; set; } = null!;

    [Inject] private IJSRuntime JS { get; set; } = null!;

    [Inject] private IconsService Icons { get; set; } = null!;

    /// <summary>
    /// Website identifier used for loading virtual directories.
    /// </summary>
    [Parameter] public int WebsiteId { get; set; }

    /// <summary>
    /// Hosting space identifier used for direct UI navigation.
    /// </summary>
    [Parameter] public int PackageId { get; set; }

    /// <summary>
    /// Receives every URL this component wants to open. Navigation happens only if the parent
    /// handles the callback.
    /// </summary>
    [Parameter] public EventCallback<string> NavigateRequested { get; set; }

    /// <summary>
    /// Builds the URL of the edit page for a virtual directory of the website.
    /// </summary>
    /// <param name="directoryName">Virtual directory name to open.</param>
    private string GetVirtualDirectoryUrl(string directoryName) => 
        UrlInfo.BuildUrl(Control.SpaceWebSites_EditVirDir, packageId: PackageId, 
            queryParams: new QueryParams
            {
                { QueryParam.Websites_ItemId, WebsiteId.ToString() },
                { QueryParam.Websites_VirDir, directoryName },
            });

    /// <summary>
    /// The add page needs only the website's item id, because the directory does not exist yet.
    /// </summary>
    private string GetAddDirectoryUrl() => 
        UrlInfo.BuildUrl(Control.SpaceWebSites_AddVirDir, packageId: PackageId, 
            queryParams: new QueryParams
            {
                { QueryParam.Websites_ItemId, WebsiteId.ToString() },
            });

    /// <summary>
    /// Deletes a virtual directory from the selected website and reloads the panel.
    /// </summary>
    /// <param name="virtualDirectory">The virtual directory row to delete.</param>
    private async Task DeleteVirtualDirectoryAsync(WebVirtualDirectoryUi virtualDirectory)
    {
        try
        {
            // A row without a name cannot be addressed for deletion, so the method returns before
            // asking for confirmation.
            if (string.IsNullOrEmpty(virtualDirectory.Name))
            {
                return;
            }

            if (!await JsHelper.ConfirmYesNo(JS, Loc["DeleteVirtualDirectoryConfirm"]))
            {
                return;
            }

            await WebsiteController.DeleteVirtualDirectory(WebsiteId, virtualDirectory.Name);

            // The table re-queries its Data delegate so that the deleted row disappears.
            await _tableRef.Reload(false);
        }
        catch (Exception ex)
        {
            // Failures in the confirmation, the delete or the reload all end up here. If the
            // delete succeeds but the reload fails, an error toast appears even though the
            // directory is gone.
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "website-virtual-directories");
        builder.AddAttribute(2, "aria-labelledby", "website-virtual-directories-title");
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "h2");
        builder.AddAttribute(5, "id", "website-virtual-directories-title");
        builder.AddAttribute(6, "class", "website-tab-title");
        builder.AddAttribute(7, CssScope);
        builder.AddContent(8, Loc["Title"].Value);
        builder.CloseElement();

        builder.OpenComponent<SimpleTable<WebVirtualDirectoryUi>>(10);
        builder.AddComponentParameter(11, "ShowInPanel", false);
        builder.AddComponentParameter(12, "ActionsBarClass", "website-virtual-directories-toolbar");
        // A delegate is passed instead of data, so the table controls when the rows are fetched.
        // It calls the delegate again on each reload.
        builder.AddComponentParameter(13, "Data", (Func<Task<WebVirtualDirectoryUi[]>>)(() => WebsiteController.GetVirtualDirectories(WebsiteId)));
        builder.AddAttribute(14, "ActionsBar", (RenderFragment)(actionsBuilder =>
        {
            actionsBuilder.OpenElement(15, "div");
            actionsBuilder.AddAttribute(16, "class", "website-tab-actions");
            actionsBuilder.AddAttribute(17, CssScope);
            actionsBuilder.OpenComponent<Button>(18);
            actionsBuilder.AddComponentParameter(19, "Class", "website-tab-add-button");
            actionsBuilder.AddComponentParameter(20, "IconClass", "fas fa-plus");
            actionsBuilder.AddComponentParameter(21, "Style", ButtonStyle.Primary);
            actionsBuilder.AddComponentParameter(22, "Access", (AuthAccessType?)AuthAccessType.Create);
            // The button hands the add URL to the parent rather than navigating itself.
            actionsBuilder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, () => NavigateRequested.InvokeAsync(GetAddDirectoryUrl())));
            actionsBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(25, Loc["CreateDirectory"].Value);
            }));
            actionsBuilder.CloseComponent();
            actionsBuilder.CloseElement();
        }));
        builder.AddAttribute(26, "Columns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<SimpleColumn<WebVirtualDirectoryUi>>(27);
            // The lambda converts the property to object so that every column can use the same
            // expression type, whatever the property's type.
            columnsBuilder.AddComponentParameter(28, "For", (Expression<Func<WebVirtualDirectoryUi, object>>)(x => x.Name));
            columnsBuilder.AddComponentParameter(29, "Class", "website-virtual-directory-name");
            columnsBuilder.AddAttribute(30, "ChildContent", (RenderFragment<WebVirtualDirectoryUi>)(virDir => cellBuilder =>
            {
                cellBuilder.OpenElement(31, "a");
                // The real href supports browser features such as opening the link in a new tab.
                cellBuilder.AddAttribute(32, "href", GetVirtualDirectoryUrl(virDir.Name));
                cellBuilder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateRequested.InvokeAsync(GetVirtualDirectoryUrl(virDir.Name))));
                // On an ordinary click, the default link navigation is suppressed, so only the
                // NavigateRequested callback set on the same event runs.
                cellBuilder.AddEventPreventDefaultAttribute(34, "onclick", true);
                cellBuilder.AddAttribute(35, CssScope);
                cellBuilder.AddContent(36, virDir.Name);
                cellBuilder.CloseElement();
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<WebVirtualDirectoryUi>>(38);
            columnsBuilder.AddComponentParameter(39, "For", (Expression<Func<WebVirtualDirectoryUi, object>>)(x => x.ContentPath));
            columnsBuilder.AddComponentParameter(40, "Class", "website-virtual-directory-path");
            columnsBuilder.AddAttribute(41, "ChildContent", (RenderFragment<WebVirtualDirectoryUi>)(virDir => cellBuilder =>
            {
                cellBuilder.OpenElement(42, "span");
                cellBuilder.AddAttribute(43, CssScope);
                cellBuilder.AddContent(44, virDir.ContentPath);
                cellBuilder.CloseElement();
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<WebVirtualDirectoryUi>>(46);
            columnsBuilder.AddComponentParameter(47, "Title", (string)Loc["Actions"]);
            // The actions column is fixed at 5 percent of the table width because it holds only
            // the delete icon.
            columnsBuilder.AddComponentParameter(48, "Width", (int?)5);
            columnsBuilder.AddComponentParameter(49, "WidthUnit", SizeUnit.Percent);
            columnsBuilder.AddComponentParameter(50, "Class", "text-center website-virtual-directory-actions");
            columnsBuilder.AddAttribute(51, "ChildContent", (RenderFragment<WebVirtualDirectoryUi>)(virDir => cellBuilder =>
            {
                cellBuilder.OpenComponent<Tooltip>(52);
                cellBuilder.AddComponentParameter(53, "Title", (string)Loc["DeleteVirtualDirectoryTooltip"]);
                cellBuilder.AddAttribute(54, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<LinkButton>(55);
                    tooltipBuilder.AddComponentParameter(56, "Class", "website-virtual-directory-delete");
                    tooltipBuilder.AddComponentParameter(57, "IconClass", Icons.Class(IconUi.Delete, IconSize.Large));
                    tooltipBuilder.AddComponentParameter(58, "Access", (AuthAccessType?)AuthAccessType.Delete);
                    // Each row's fragment captures its own virDir, so a delete icon always targets
                    // the row it sits in.
                    tooltipBuilder.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create(this, () => DeleteVirtualDirectoryAsync(virDir)));
                    tooltipBuilder.CloseComponent();
                }));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
        }));
        // The cast to the generic table type fits the component opened above and stores it through
        // the ISimpleTable interface.
        builder.AddComponentReferenceCapture(60, value => _tableRef = (SimpleTable<WebVirtualDirectoryUi>)value);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
