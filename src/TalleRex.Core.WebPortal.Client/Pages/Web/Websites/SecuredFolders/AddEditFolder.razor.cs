/*
 * Blazor page that creates or edits a website's secured folder, taking the website id, package id
 * and folder name from the query string. On start, an empty name sets `_editMode` and keeps a
 * blank model. Otherwise it checks that the website exists, loads the folder and refreshes the
 * user and group tables, whose refresh handlers tick the rows already in the folder. Saving copies
 * the ticked rows into the model, sends it, and returns to the website's secured folders tab.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.SecuredFolders;

[Layout(typeof(MainLayout))]
[Route("/web/websites/add-edit-folder")]
public partial class AddEditFolder : ComponentBase
{
    [Inject] private IconsService Icon { get; set; }
    [Inject] private NavigationManager Nav { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IWebsiteController WebsiteController { get; set; }
    
    [Parameter][SupplyParameterFromQuery(Name = "id")] public int WebsiteId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "name")] public string Name { get; set; }

    private WebFolderUi _model = new WebFolderUi();

    public bool IsLoading
    {
        get => _isLoading;
        // Calling StateHasChanged here lets the spinner show mid-handler, before the awaited save
        // returns.
        set { _isLoading = value; StateHasChanged(); }
    }

    private SimpleTable<WebUserUi> _userTable;
    private SimpleTable<WebGroupUi> _groupTable;

    private bool _editMode = false;
    private bool _isLoading;

    protected override async Task OnInitializedAsync()
    {
        await BindFolder();
        
        await base.OnInitializedAsync();
    }

    private async Task BindFolder()
    {
        if (string.IsNullOrEmpty(Name))
        {
            _editMode = true; return;
        }
        
        // When the website lookup returns null, the page shows a toast and navigates away without
        // loading the folder, so `_model` stays blank.
        if (await WebsiteController.GetWebsite(WebsiteId) is null)
        {
            await JsHelper.ToastError(JS, $"{LocalizationHelper.Localize<AddEditFolder>(this, "WebsiteNotFound")}");
            RedirectBack();
            return;
        }

        _model = await WebsiteController.GetSecuredFolder(WebsiteId, Name);
        // The `?.` covers tables that are not yet rendered during initialization, when their
        // references are still null.
        _userTable?.Refresh(false);
        _groupTable?.Refresh(false);
    }

    private async Task OnUsersRefreshed()
    {
        if(_userTable is null) return;
        // Ticks each row whose Name equals an entry in `_model.Users` exactly; for example, Users
        // ["a","b"] ticks only rows a and b.
        await _userTable.SelectWhere(x =>  _model.Users.Exists((u) => u == x.Name));
    }

    private async Task OnGroupsRefreshed()
    {
        if(_groupTable is null) return;
        await _groupTable.SelectWhere(x =>  _model.Groups.Exists((u) => u == x.Name));
    }

    private string GetWebsitesPageUrl()
        => UrlInfo.BuildUrl(Control.SpaceWebSites_EditItem);

    private async Task SaveAsync()
    {
        // If a table reference is null, its list becomes empty, which replaces any users or groups
        // loaded earlier.
        _model.Users = _userTable?.Selected.Select(x => x.Name).ToList() ?? new List<string>();
        _model.Groups = _groupTable?.Selected.Select(x => x.Name).ToList() ?? new List<string>();
        try
        {
            IsLoading = true;
            await WebsiteController.UpdateSecuredFolder(WebsiteId, _model);
            await JsHelper.ToastSuccess(JS, $"{LocalizationHelper.Localize<AddEditFolder>(this, "UpdateSecureFoldesSuccess")}");
            // The page navigates back only after a successful update; on an exception it stays put
            // with an error toast, and the finally block clears the spinner.
            RedirectBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally { IsLoading = false; }
    }
    
    /// <summary>
    /// Returns to the website edit page with `WebsiteId` as the item id and the tab parameter set
    /// to the secured folders tab.
    /// </summary>
    private void RedirectBack()
        => Nav.NavigateTo(UrlInfo.BuildUrl(
            Control.SpaceWebSites_EditItem,
            null,
            PackageId,
            null,
            new QueryParams
            {
                { QueryParam.Websites_ItemId, WebsiteId.ToString() },
                { new QueryParam("tab"), WebsiteTabsUi.SecuredFolders.ToString()}
            }
        ));
}
