/*
 * Binds a MySQL service settings form to its model. On init it loads the stored browse method and
 * the comma-separated allowed hosts into local fields. The tag input then edits the host list, and
 * before the base class builds the settings dictionary both values are written back into the
 * model. After a successful save with host restriction on and at least one host, it asks the
 * database controller to sync the service user's hosts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormControls.TagInput;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Database;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("MySQL")]
public partial class SqlSettings : BaseServiceSettingsComponent<MySqlSettingsUi>
{
    /// <summary>
    /// Stays null only if init throws before assignment; GetSettingsDictionary then keeps the
    /// model's existing BrowseMethod.
    /// </summary>
    private DatabaseBrowserLogonMethod? _databaseBrowserLogonMethod;
    /// <summary>
    /// The list is the source of truth; Model.AllowedHosts is rebuilt from it on every change and
    /// before saving.
    /// </summary>
    private List<string> _allowedHostsList = [];

    [Inject] private IDatabaseController DatabaseController { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await base.OnInitializedAsync();
            // An unknown or missing stored value falls back to POST (as the Enterprise Server reads a
            // missing one), so the dropdown always has a selection.
            _databaseBrowserLogonMethod = Enum.TryParse(Model.BrowseMethod, out DatabaseBrowserLogonMethod method) ? method : DatabaseBrowserLogonMethod.POST;
            _allowedHostsList = ParseAllowedHosts(Model.AllowedHosts);
        }
        catch (Exception ex)
        {
            // Failures are toasted rather than rethrown, so the form still renders with whatever
            // state was set.
            await ErrorHelper.ToastError(JsRuntime, ex, timeoutMs: 5000);
        }
    }

    private void OnAllowedHostsChanged(IReadOnlyList<string> hosts)
    {
        _allowedHostsList = [.. hosts];
        Model.AllowedHosts = string.Join(",", _allowedHostsList);
    }

    private static List<string> ParseAllowedHosts(string? raw)
    {
        if (string.IsNullOrWhiteSpace(raw))
        {
            return [];
        }

        // Trimming and dropping empties turns " a, ,b," into ["a","b"].
        return [.. raw.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)];
    }

    public override async Task<Dictionary<string, string>> GetSettingsDictionary()
    {
        if (_databaseBrowserLogonMethod.HasValue)
        {
            Model.BrowseMethod = _databaseBrowserLogonMethod.ToString();
        }

        // Rejoins without spaces, so ["a","b"] is stored as "a,b" whatever the original spacing
        // was.
        Model.AllowedHosts = string.Join(",", _allowedHostsList);
        return await base.GetSettingsDictionary();
    }

    public override async Task<bool> UpdateSettings()
    {
        var saved = await base.UpdateSettings();
        // Sync is skipped when the save failed, the restriction is off or no host is listed.
        if (saved && Model.ChkAccessSpecifiedHosts && _allowedHostsList.Count > 0)
        {
            try
            {
                await DatabaseController.SyncMySqlServiceUserHosts(ServiceId);
            }
            catch (Exception ex)
            {
                // A sync error is only toasted; the method still returns the save result.
                await ErrorHelper.ToastError(JsRuntime, ex, timeoutMs: 5000);
            }
        }

        return saved;
    }
}
