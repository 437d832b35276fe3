/*
 * Lets the user pick an SQL database, one of its users and an FTP account, then rebuilds the
 * website's Web Deploy publishing profile from the chosen ids. On initialization, databases and
 * FTP accounts load in parallel, and the user list is then filled with only its placeholder.
 * Picking a database reloads the user list for that database. Every list starts with a placeholder
 * of id 0, and 0 throughout means nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Dto.Database;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebDeployPublishing;

public partial class RebuildPublishingProfile : ComponentBase
{
    #region Injects

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IStringLocalizer<RebuildPublishingProfile> Loc { get; set; } = null!;
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;
    [Inject] private IFtpController FtpController { get; set; } = null!;
    [Inject] private IDatabaseController DatabaseController { get; set; } = null!;

    #endregion
    
    private ModalDialog _rebuildPublishingProfileModalDialog = null!;
    
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int WebsiteId { get; set; }
    [Parameter] public string? VirDirContentPath { get; set; }
    [Parameter] public EventCallback OnWebsiteSettingsChanged { get; set; }
    
    private List<DropdownSelectorItem<int>>? _sqlDatabases;
    private List<DropdownSelectorItem<int>>? _sqlUsers;
    private List<DropdownSelectorItem<int>>? _ftpAccounts;
    
    private int _selectedDatabaseId;
    private int _selectedUserId;
    private int _selectedFtpAccountId;

    protected override async Task OnInitializedAsync()
    {
        // Both loads depend only on parameters, so they run together; GetSqlUsers runs afterwards
        // with no database, which yields just its placeholder.
        await Task.WhenAll(GetSqlDatabases(), GetFtpUsers());
        await GetSqlUsers();
    }

    private async Task GetSqlDatabases()
    {
        var databases = await DatabaseController.GetSqlDatabases(PackageId, null, false);
        // Placeholder first, then databases sorted by name; a null name is shown as an empty
        // label.
        _sqlDatabases = [new(0, Loc["ChooseDatabase"])];
        _sqlDatabases.AddRange(databases.OrderBy(database => database.Name)
                .Select(database => new DropdownSelectorItem<int>(database.Id, database.Name ?? string.Empty)));
    }
    
    private async Task GetSqlUsers(int databaseId = 0)
    {
        _sqlUsers = [new(0, Loc["ChooseDatabaseUser"])];
        
        // Choosing the placeholder (id 0) resets the list to the placeholder alone, without a
        // server call.
        if (databaseId <= 0)
        {
            return;
        }
        
        var users = await DatabaseController.GetSqlUsersByDatabaseId(PackageId, databaseId);
        _sqlUsers.AddRange(users.OrderBy(user => user.Name)
                .Select(user => new DropdownSelectorItem<int>(user.Id, user.Name ?? string.Empty)));
    }

    private async Task GetFtpUsers()
    {
        var ftpAccounts = await FtpController.GetFtpAccounts(PackageId, false);
        _ftpAccounts = [new(0, Loc["ChooseFTPAccount"])];
        _ftpAccounts.AddRange(ftpAccounts
            .Where(account => account.Folder == VirDirContentPath)
            .OrderBy(account => account.Name)
            .Select(account => new DropdownSelectorItem<int>(account.Id, account.Name ?? string.Empty)));
    }
    
    private async Task OnSqlDatabaseSelected(int databaseId)
    {
        _selectedDatabaseId = databaseId;
        // The previously chosen user belonged to the old database, so it is cleared.
        _selectedUserId = 0;
        
        await GetSqlUsers(databaseId);
    }
    
    private async Task BuildPublishingProfile()
    {
        try
        {
            // Unselected zeros are dropped; for example database 5, user 0 and FTP account 9 send
            // [5, 9].
            var childrenIds = new[] { _selectedDatabaseId, _selectedUserId, _selectedFtpAccountId }
                .Where(id => id > 0)
                .ToArray();
            
            await WebsiteController.SaveWebDeployPublishingProfile(WebsiteId, childrenIds);
            await JsHelper.ToastSuccess(Js, Loc["BuildSuccess"]);
            // Reached only if saving and the success toast did not throw; any exception in the
            // block becomes an error toast instead.
            await OnWebsiteSettingsChanged.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Does nothing while the dialog reference is null.
    /// </summary>
    public void OpenModalDialog() => _rebuildPublishingProfileModalDialog?.OpenDialog();
}
