/*
 * Converts an MSSQL settings model to and from local enum choices, then back again. After the base
 * initialization, the model's trusted-connection flag, nullable default-location flag, and
 * collation and browse-method strings become the four choice fields. GetSettingsDictionary writes
 * those fields back into Model before the base builds the dictionary, so edits made to the fields
 * reach the dictionary only through this override.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("MSSQL")]
public partial class MsSqlSettings : BaseServiceSettingsComponent<MsSqlSettingsUi>
{
    private SqlServerAccount _sqlServerAccount = SqlServerAccount.UseTrustedConnection;
    private DatabasesLocation _databaseLocation = DatabasesLocation.UseDefaultLocation;
    private DatabaseBrowserLogonMethod? _databaseBrowserLogonMethod;
    private DatabaseCollation? _databaseCollation;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await base.OnInitializedAsync();

            _sqlServerAccount = Model.UseTrustedConnection ? SqlServerAccount.UseTrustedConnection : SqlServerAccount.UseAnotherAccount;
            // A null UseDefaultDatabaseLocation is treated the same as true, so an unset model
            // shows the default location.
            _databaseLocation = !Model.UseDefaultDatabaseLocation.HasValue
                ? DatabasesLocation.UseDefaultLocation
                : Model.UseDefaultDatabaseLocation.Value
                    ? DatabasesLocation.UseDefaultLocation
                    : DatabasesLocation.UseExternalLocation;

            // A null or unparsable string falls back to the enum's zero value, so once
            // initialization completes these nullable fields hold a value.
            _databaseCollation = (DatabaseCollation)(Enum.TryParse<DatabaseCollation>(Model.DatabaseCollation, out var collation) ? collation : 0);
            _databaseBrowserLogonMethod = (DatabaseBrowserLogonMethod)(Enum.TryParse<DatabaseBrowserLogonMethod>(Model.BrowseMethod, out var logonMethod) ? logonMethod : 0);
        }
        catch (Exception e)
        {
            // Errors are shown as a toast instead of being thrown, and any field not yet assigned
            // keeps its declared default.
            await ErrorHelper.ToastError(JsRuntime, e);
        }
    }

    public override async Task<Dictionary<string, string?>> GetSettingsDictionary()
    {
        Model.UseTrustedConnection = _sqlServerAccount == SqlServerAccount.UseTrustedConnection;
        // This always stores a non-null value, so a model loaded with null comes back as true.
        Model.UseDefaultDatabaseLocation = _databaseLocation == DatabasesLocation.UseDefaultLocation;

        // These stay null only if initialization failed before reaching them, and then the model's
        // existing strings are left unchanged.
        if (_databaseCollation != null)
            Model.DatabaseCollation = _databaseCollation.ToString();

        if (_databaseBrowserLogonMethod != null)
            Model.BrowseMethod = _databaseBrowserLogonMethod.ToString();

        return await base.GetSettingsDictionary();
    }
}
