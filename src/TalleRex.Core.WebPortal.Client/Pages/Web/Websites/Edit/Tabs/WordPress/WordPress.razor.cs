/*
 * Code-behind for a Blazor tab that shows one website's WordPress state and lets the user update
 * plugins or start a new install. On initialization it fetches the install folders and loads
 * WordPress info only when at least one folder exists. GetWordpressPlugins serves plugins from
 * that cached info instead of calling the server. A plugin update refreshes the info and then
 * reloads the table. An install can first create a MySQL database and user, using settings from
 * the child installation component, and then calls the website controller.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WordPress;

public partial class WordPress
{
    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IStringLocalizer<WordPress> Loc { get; set; } = null!;

    [Inject]
    private IWebsiteController WebsiteController { get; set; } = null!;

    [Inject]
    private IDatabaseController DatabaseController { get; set; } = null!;

    [Parameter]
    public int WebsiteId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public string? PHPHandlerName { get; set; }

    private ISimpleTable? _pluginTable;

    private Add.WordPressInstallation? _wordPressInstallation;

    /// <summary>
    /// Null after a failed load, an empty array when no installation exists.
    /// </summary>
    private string[]? _installFolders;
    private WordpressInfoUi? _wordpressInfo;

    private string? _pluginNameForLoading;
    private bool _isInstallButtonLoading;
    /// <summary>
    /// Keeps the outdated-PHP warning to once per component instance, even though the info is
    /// reloaded after each plugin update.
    /// </summary>
    private bool _phpWarningShown;
    private bool _loadFailed;
    private bool _isLoading = true;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // A null result is turned into an empty array, so null here can only come from the
            // failure path.
            _installFolders = await WebsiteController.GetWordpressInstallFolders(WebsiteId) ?? Array.Empty<string>();

            if (_installFolders.Length > 0)
            {
                await LoadWordpressInfo();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
            _loadFailed = true;
            // Together with _loadFailed, this separates a failed load from a site with no
            // WordPress folders.
            _installFolders = null;
        }
        finally
        {
            _isLoading = false;
        }
    }

    private Task<WordpressPluginStatusUi[]> GetWordpressPlugins()
    {
        return Task.FromResult(_wordpressInfo?.Plugins ?? Array.Empty<WordpressPluginStatusUi>());
    }

    private async Task LoadWordpressInfo()
    {
        _wordpressInfo = await WebsiteController.GetWordpressInfo(WebsiteId);

        // Only the major part is parsed, so "7.4.33" gives 7 and warns, while "8.1" gives 8 and
        // does not. A missing or non-numeric version makes TryParse fail and shows no warning.
        if (!_phpWarningShown && int.TryParse(_wordpressInfo?.PhpVersion?.Split('.')[0], out var majorVersion) && majorVersion <= 7)
        {
            _phpWarningShown = true;
            await JsHelper.ToastWarning(Js, string.Format(Loc["OutdatedPhpVersionWarning"], _wordpressInfo!.PhpVersion));
        }
    }

    private string GetVersionText()
    {
        if (_wordpressInfo is null)
        {
            return Loc["NotAvailable"];
        }

        // Plain string equality decides "up to date", so any difference between the two strings
        // shows the latest version.
        if (_wordpressInfo.Version == _wordpressInfo.LatestVersion)
        {
            return $"{_wordpressInfo.Version} ({Loc["UpToDate"]})";
        }

        return $"{_wordpressInfo.Version} ({Loc["LatestVersion"]}: {_wordpressInfo.LatestVersion})";
    }

    private async Task UpdatePlugin(string pluginName)
    {
        try
        {
            var confirmed = await JsHelper.ConfirmYesNo(Js, Loc["UpdatePluginConfirm"]);

            if (!confirmed)
            {
                return;
            }

            // Marks which plugin row shows a loading state. The finally block clears it after
            // success, failure or an early return on cancel.
            _pluginNameForLoading = pluginName;

            await WebsiteController.UpdateWordpressPlugin(WebsiteId, pluginName);
            await LoadWordpressInfo();
            await JsHelper.ToastSuccess(Js, Loc["UpdatePluginSuccess"]);

            // Runs after the info is refreshed, so the table reads the new plugin list through
            // GetWordpressPlugins. This requires the table reference to be assigned.
            await _pluginTable!.Reload(false);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _pluginNameForLoading = null;
        }
    }

    private async Task InstallWordPress()
    {
        try
        {
            var confirmed = await JsHelper.ConfirmYesNo(Js, Loc["InstallWordPressConfirm"]);

            if (!confirmed)
            {
                return;
            }

            _isInstallButtonLoading = true;

            // A missing UserId becomes 0.
            var userId = (await Menu.Defaults.Value).UserId.GetValueOrDefault();
            var wpSettings = await _wordPressInstallation!.GetWordPressSettings();

            // A null result aborts silently, and the finally block still resets the button.
            if (wpSettings is null)
            {
                return;
            }

            // The database is created before the user that lists it in Databases. If either call
            // throws, control jumps to the catch block and WordPress is not installed.
            if (wpSettings.InstallMySqlDatabase)
            {
                var mysqlDatabase = new SqlDatabaseUi
                {
                    Name = wpSettings.MySqlDatabase!,
                    PackageId = PackageId,
                    UserId = userId,
                    Users = new string?[] { wpSettings.MySqlUserName ?? string.Empty }
                };

                // Falls back to the default MySQL resource group when none is chosen.
                await DatabaseController.AddSqlDatabase(mysqlDatabase, wpSettings.MySqlResourceGroup ?? ResourceGroupsUi.MySQL);
            }

            if (wpSettings.InstallMySqlUser)
            {
                var mysqlUser = new SqlUserUi
                {
                    Name = wpSettings.MySqlUserName,
                    Password = wpSettings.MySqlPassword!,
                    ConfirmPassword = wpSettings.MySqlConfirmPassword!,
                    PackageId = PackageId,
                    UserId = userId,
                    Databases = [wpSettings.MySqlDatabase ?? string.Empty],
                    ResourceGroup = wpSettings.MySqlResourceGroup
                };

                await DatabaseController.AddSqlUser(mysqlUser);
            }

            await WebsiteController.InstallWordPress(WebsiteId, wpSettings);
            // Only an info toast is shown here, and the WordPress info is not reloaded.
            await JsHelper.ToastInfo(Js, Loc["InstallingWordPressInfo"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isInstallButtonLoading = false;
        }
    }
}
