using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Add;

/// <summary>
/// The WordPress install form of the add-website page and of the website's WordPress tab: the PHP
/// version and the MySQL database and user that WordPress gets, each new or existing. The page
/// reads the choices through <see cref="GetWordPressSettings"/>.
/// </summary>
public partial class WordPressInstallation
{
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IStringLocalizer<WordPressInstallation> Loc { get; set; } = null!;
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;
    [Inject] private IPackageController PackageController { get; set; } = null!;

    [Parameter] public int PackageId { get; set; }

    /// <summary>0 for a site not created yet.</summary>
    [Parameter] public int WebsiteId { get; set; }

    /// <summary>The site's PHP handler, chosen first when the package offers it.</summary>
    [Parameter] public string? PHPHandlerName { get; set; }

    private readonly WordpressInstallSettingsUi _settings = new() { InstallMySqlDatabase = true, InstallMySqlUser = true };
    private readonly List<ResourceGroupsUi> _groups = new();
    private PhpVersionUi[] _phpVersions = [];
    private WordPressMySqlServer[] _databases = [];
    private WordPressMySqlUser[] _users = [];
    private bool _isLoading = true;

    private Dictionary<bool, string> DatabaseModes => new()
    {
        { true, Loc["NewDatabase"] },
        { false, Loc["ExistingDatabase"] }
    };

    private Dictionary<bool, string> UserModes => new()
    {
        { true, Loc["NewUser"] },
        { false, Loc["ExistingUser"] }
    };

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _phpVersions = await WebsiteController.GetWebsitePhpVersions(PackageId, WebsiteId) ?? [];
            var phpVersion = _phpVersions.FirstOrDefault(php => php.HandlerName == PHPHandlerName)
                ?? await WebsiteController.GetDefaultPhpVersion(PackageId);
            _settings.PhpExePath = phpVersion?.ExecutionPath;

            // A new database goes on the package's service of the chosen MySQL group.
            foreach (var group in new[] { ResourceGroupsUi.MySQL, ResourceGroupsUi.MySQLLinux })
            {
                if (await PackageController.GetPackageServiceId(PackageId, group) > 0)
                {
                    _groups.Add(group);
                }
            }

            _settings.MySqlResourceGroup = _groups.Count > 0 ? _groups[0] : null;
            _databases = await WebsiteController.GetWordPressMySqlServers(PackageId) ?? [];
            await LoadUsers();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// The settings chosen, or null (with a message shown) while a choice is missing.
    /// </summary>
    public async Task<WordpressInstallSettingsUi?> GetWordPressSettings()
    {
        var error = GetError();
        if (error != null)
        {
            await JsHelper.ToastError(Js, Loc[error]);
            return null;
        }

        _settings.PackageId = PackageId;
        return _settings;
    }

    private string? GetError()
    {
        if (_settings.InstallMySqlDatabase
                ? string.IsNullOrWhiteSpace(_settings.MySqlDatabase) || _settings.MySqlResourceGroup == null
                : _settings.MySqlDatabaseId == 0)
        {
            return "DatabaseRequired";
        }

        if (string.IsNullOrWhiteSpace(_settings.MySqlUserName))
        {
            return "UserRequired";
        }

        if (_settings.InstallMySqlUser && string.IsNullOrEmpty(_settings.MySqlPassword))
        {
            return "PasswordRequired";
        }

        if (_settings.InstallMySqlUser && _settings.MySqlPassword != _settings.MySqlConfirmPassword)
        {
            return "PasswordsDoNotMatch";
        }

        return null;
    }

    /// <summary>
    /// The users offered: those of the chosen existing database, or those of the MySQL group that
    /// a new database goes to.
    /// </summary>
    private async Task LoadUsers()
    {
        if (!_settings.InstallMySqlDatabase)
        {
            _users = _settings.MySqlDatabaseId > 0 ? await WebsiteController.GetWordPressMySqlUsers(_settings.MySqlDatabaseId) ?? [] : [];
        }
        else
        {
            _users = _settings.MySqlResourceGroup.HasValue ? await WebsiteController.GetMySqlUsers(PackageId, _settings.MySqlResourceGroup.Value) ?? [] : [];
        }

        // With no user to choose, a new one is made.
        if (_users.Length == 0)
        {
            _settings.InstallMySqlUser = true;
        }
        else if (!_settings.InstallMySqlUser && _users.All(user => user.UserName != _settings.MySqlUserName))
        {
            _settings.MySqlUserName = null!;
            _settings.MySqlUserId = 0;
        }
    }

    private async Task OnDatabaseModeChanged(bool installDatabase)
    {
        _settings.InstallMySqlDatabase = installDatabase;
        _settings.MySqlDatabase = null;
        _settings.MySqlDatabaseId = 0;
        _settings.MySqlResourceGroup = installDatabase && _groups.Count > 0 ? _groups[0] : null;
        await LoadUsers();
    }

    private async Task OnGroupChanged(ResourceGroupsUi group)
    {
        _settings.MySqlResourceGroup = group;
        await LoadUsers();
    }

    private async Task OnDatabaseChanged(int databaseId)
    {
        var database = _databases.FirstOrDefault(db => db.DatabaseId == databaseId);
        _settings.MySqlDatabaseId = databaseId;
        _settings.MySqlDatabase = database?.DatabaseName;
        _settings.MySqlResourceGroup = database?.ResourceGroup;
        _settings.MySqlHostServiceId = database?.ServiceId ?? 0;
        await LoadUsers();
    }

    private void OnUserModeChanged(bool installUser)
    {
        _settings.InstallMySqlUser = installUser;
        _settings.MySqlUserName = null!;
        _settings.MySqlUserId = 0;
        _settings.MySqlPassword = null!;
        _settings.MySqlConfirmPassword = null!;
    }

    private void OnUserChanged(int userId)
    {
        _settings.MySqlUserId = userId;
        _settings.MySqlUserName = _users.FirstOrDefault(user => user.UserId == userId)?.UserName!;
    }

    private List<DropdownSelectorItem<string>> PhpItems =>
        _phpVersions.OrderBy(php => php.Version)
            .Select(php => new DropdownSelectorItem<string>(php.ExecutionPath, php.Version ?? string.Empty))
            .ToList();

    private List<DropdownSelectorItem<ResourceGroupsUi>> GroupItems =>
        _groups.Select(group => new DropdownSelectorItem<ResourceGroupsUi>(group, group.ToString())).ToList();

    private List<DropdownSelectorItem<int>> DatabaseItems =>
        _databases.Select(db => new DropdownSelectorItem<int>(db.DatabaseId, db.DatabaseName ?? string.Empty)).ToList();

    private List<DropdownSelectorItem<int>> UserItems =>
        _users.Select(user => new DropdownSelectorItem<int>(user.UserId, user.UserName ?? string.Empty)).ToList();
}
