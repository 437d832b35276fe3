/*
 * Code-behind for a Blazor form that creates or edits an Intune app record, which may be scoped to
 * an organization. On initialization it reads whether logos are enabled and the organization's
 * read-only setting, loads the app when an id is given, and decides whether the form is read-only.
 * For a new app, the Get...Config methods apply a preset for the chosen type the first time they
 * are called for that type: they replace Model.Config and the descriptive fields and start loading
 * a default logo. Logo edits stay in pending fields until Save, which creates or updates the app,
 * then uploads the logo, then either syncs the organization in the background or shows a toast.
 * SaveAndExit validates, saves and navigates back to the parent page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public partial class IntuneAppEdit : ComponentBase
{
    /// <summary>
    /// True only while Save runs; the finally block resets it even when saving throws.
    /// </summary>
    private bool _isSubmitting;
    private bool _isLoading;
    /// <summary>
    /// Set during initialization when the app belongs to another organization or the organization's
    /// app permissions are read-only.
    /// </summary>
    private bool _isReadOnly;
    private bool _isLogoEnabled;
    /// <summary>
    /// Holds either a data URL built from unsaved bytes or the server logo endpoint for a saved
    /// app; null means no logo is shown.
    /// </summary>
    private string? _logoPreviewUrl;
    /// <summary>
    /// Bytes not yet uploaded; when _logoChanged is true and this is null, Save sends an empty
    /// array.
    /// </summary>
    private byte[]? _pendingLogoBytes;
    private bool _logoChanged;
    /// <summary>
    /// Remembers which preset was last applied to a new app, so a getter rebuilds the model only
    /// when the type changes rather than on every call.
    /// </summary>
    private IntuneAppTypeUi? _initializedConfigType;
    /// <summary>
    /// Offered app types, each labelled with its enum name from ToString.
    /// </summary>
    private readonly DropdownItem<IntuneAppTypeUi>[] _appTypes = [.. new[] { IntuneAppTypeUi.WinApp, IntuneAppTypeUi.Win365, IntuneAppTypeUi.WinAppAutopilot,
        IntuneAppTypeUi.WinAppAutopilotBeta, IntuneAppTypeUi.PureviewInfoProtection, IntuneAppTypeUi.WinAppHuntress }.Select(t => new DropdownItem<IntuneAppTypeUi>(t, t.ToString()))];
    /// <summary>
    /// SaveAndExit dereferences this with !, so it must be assigned before that method runs.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _form;

    /// <summary>
    /// Null or not positive means no organization scope: no read-only setting is loaded, the logo
    /// upload uses organization id 0, and Save shows a toast instead of syncing.
    /// </summary>
    [Parameter]
    public int? OrgItemId { get; set; }
    
    /// <summary>
    /// Null or not positive means a new app; only then do the config getters apply presets.
    /// </summary>
    [Parameter]
    public int? IntuneAppId { get; set; }
    
    /// <summary>
    /// Cancel uses it to build the return URL.
    /// </summary>
    [Parameter, EditorRequired]
    public Control ParentControl { get; set; }
    
    [Inject]
    private CommonJS CommonJs { get; set; } = default!;
    
    [Inject]
    private IApplicationsController ApplicationsController { get; set; } = null!;
    
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    
    [Inject]
    private IOrganizationSharedController OrgSharedController { get; set; } = null!;
    
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;
    
    private IntuneAppUi Model { get; set; } = new();
    
    /// <summary>
    /// True only for the Win365 type.
    /// </summary>
    private bool IsFixedAuthor => Model.Type == IntuneAppTypeUi.Win365;

    protected override async Task OnInitializedAsync()
    {
        // The form waits for the app: before it is read, an existing app's type (WinApp by default) names no config.
        _isLoading = true;
        _isLogoEnabled = await ApplicationsController.IsIntuneAppLogoEnabled();
        
        // Check if app permissions are readonly
        var appPermissionsReadOnly = false;
        // The pattern is > 0 excludes null as well as zero and negative ids.
        if (OrgItemId is > 0)
        {
            var settings = await OrgSharedController.GetOrganizationO365SettingsCashed(OrgItemId.Value);
            // A null settings object counts as not read-only.
            appPermissionsReadOnly = settings?.AppPermissionsReadOnly ?? false;
        }
        
        if (IntuneAppId is > 0)
        {
            // Replaces the empty default Model with the stored app, including its config.
            Model = await ApplicationsController.GetIntuneApp(OrgItemId, IntuneAppId.Value);
            
            // Readonly when the app belongs to another organization or app permissions are readonly
            _isReadOnly = (OrgItemId != null && Model.OrgItemId != OrgItemId) || appPermissionsReadOnly;
            
            // Initialize logo preview
            _logoPreviewUrl = string.IsNullOrEmpty(Model.LogoUrl) 
                ? null 
                : $"/api/Settings/Applications/IntuneAppLogo?intuneAppId={Model.Id}";
        }
        else if (appPermissionsReadOnly)
        {
            // New item but user has readonly permissions
            _isReadOnly = true;
        }

        _isLoading = false;
    }
    
    private async Task OnLogoFileChanged(InputFileChangeEventArgs e)
    {
        try
        {
            var file = e.File;
            // The cap is 512 * 1024 = 524288 bytes; a larger file makes the read throw, which is
            // caught below and toasted, and the earlier logo state stays as it was because the
            // fields are assigned only after the copy.
            await using var stream = file.OpenReadStream(maxAllowedSize: 512 * 1024);
            using var ms = new MemoryStream();
            await stream.CopyToAsync(ms);
            _pendingLogoBytes = ms.ToArray();
            _logoChanged = true;
            
            // Create preview
            var base64 = Convert.ToBase64String(_pendingLogoBytes);
            // The data URL uses the content type the browser reported for the file.
            var contentType = file.ContentType;
            _logoPreviewUrl = $"data:{contentType};base64,{base64}";
        }
        catch (Exception x)
        {
            await ErrorHelper.ToastError(CommonJs, x);
        }
    }

    /// <summary>
    /// Only marks the logo as changed with no bytes; nothing reaches the server until Save uploads
    /// an empty array.
    /// </summary>
    private void DeleteLogo()
    {
        _pendingLogoBytes = null;
        _logoChanged = true;
        _logoPreviewUrl = null;
    }
    
    protected IntuneWinAppConfigUi GetWinAppConfig()
    {
        // The is-pattern binds tighter than &&, so the condition reads as: a new app, and this
        // preset is not already applied.
        if (IntuneAppId is null or <= 0 && _initializedConfigType != IntuneAppTypeUi.WinApp)
        {
            Model.Config = new IntuneWinAppConfigUi();
            // Clears the descriptive fields so that values from another type's preset do not carry
            // over.
            Model.Name = "";
            Model.Description = "";
            Model.Publisher = "";
            Model.Developer = "";
            Model.Owner = "";
            Model.InformationUrl = "";
            Model.PrivacyInformationUrl = "";
            
            //Set default logo for Win32 apps
            _initializedConfigType = IntuneAppTypeUi.WinApp;
            // The returned task is discarded, so the logo arrives after this getter returns and
            // LoadDefaultLogoAsync refreshes the preview itself.
            _ = LoadDefaultLogoAsync(IntuneAppTypeUi.WinApp);
        }
        // For an existing app the stored config is returned as is, and the cast throws
        // InvalidCastException if it holds another config class.
        return (IntuneWinAppConfigUi) Model.Config;
    }
    
    protected IntuneWinAppConfigUi GetAutopilotAppConfig()
    {
        if (IntuneAppId is null or <= 0 && _initializedConfigType != IntuneAppTypeUi.WinAppAutopilot)
        {
            // The installer URL keeps a literal {Version} segment; this method does not substitute
            // it.
            Model.Config = new IntuneWinAppConfigUi
            {
                NameInRegistry = "Sytera Autopilot",
                Version = "2.0.80",
                InstallerUrl = "https://downloads.example/syteraautopilot/{Version}/Sytera-Autopilot-2.0.0.exe",
                IsInstallerMsi = false,
            };
            Model.Name = "Sytera Autopilot";
            Model.Publisher = "Sytera";
            Model.Developer = "Sytera";
            Model.Owner = "Sytera";
            
            //Set default logo for Autopilot apps
            _initializedConfigType = IntuneAppTypeUi.WinAppAutopilot;
            _ = LoadDefaultLogoAsync(IntuneAppTypeUi.WinAppAutopilot);
        }
        return (IntuneWinAppConfigUi) Model.Config;
    }
    
    protected IntuneWinAppConfigUi GetAutopilotBetaAppConfig()
    {
        // Tracked as a separate type from the Autopilot preset, so switching between the two
        // reapplies each preset with its own version and name.
        if (IntuneAppId is null or <= 0 && _initializedConfigType != IntuneAppTypeUi.WinAppAutopilotBeta)
        {
            Model.Config = new IntuneWinAppConfigUi
            {
                NameInRegistry = "Sytera Autopilot",
                Version = "2.1.211",
                InstallerUrl = "https://downloads.example/syteraautopilot/{Version}/Sytera-Autopilot-2.1.0.exe",
                IsInstallerMsi = false,
            };
            Model.Name = "Sytera Autopilot Beta";
            Model.Publisher = "Sytera";
            Model.Developer = "Sytera";
            Model.Owner = "Sytera";
            
            //Set default logo for AutopilotBeta apps
            _initializedConfigType = IntuneAppTypeUi.WinAppAutopilotBeta;
            _ = LoadDefaultLogoAsync(IntuneAppTypeUi.WinAppAutopilotBeta);
        }
        return (IntuneWinAppConfigUi) Model.Config;
    }
    
    protected IntuneMicrosoft365AppConfigUi GetWin365AppConfig()
    {
        if (IntuneAppId is null or <= 0 && _initializedConfigType != IntuneAppTypeUi.Win365)
        {
            // Uses the Microsoft 365 config class instead of the Win32 one, which is why this
            // getter returns a different type.
            Model.Config = new IntuneMicrosoft365AppConfigUi();
            Model.Name = "Microsoft 365 Apps";
            Model.Description = "Microsoft 365 Apps for Windows 10 and later";
            Model.Publisher = "Microsoft";
            Model.Developer = "Microsoft";
            Model.Owner = "Microsoft";
            Model.InformationUrl = "https://products.office.com/explore-office-for-home";
            Model.PrivacyInformationUrl = "https://privacy.microsoft.com/privacystatement";
            
            //Set default logo for Microsoft365 apps
            _initializedConfigType = IntuneAppTypeUi.Win365;
            _ = LoadDefaultLogoAsync(IntuneAppTypeUi.Win365);
        }
        return (IntuneMicrosoft365AppConfigUi) Model.Config;
    }
    
    protected IntuneWinAppConfigUi GetPureviewAppConfig()
    {
        if (IntuneAppId is null or <= 0 && _initializedConfigType != IntuneAppTypeUi.PureviewInfoProtection)
        {
            Model.Config = new IntuneWinAppConfigUi
            {
                NameInRegistry = "Purview Information Protection",
                Version = "3.1.310.0",
                InstallerUrl = "https://download.microsoft.com/download/5e62f7f5-d616-49f8-b506-f1c6b4f79ba7/PurviewInfoProtection_Preview.exe",
                IsInstallerMsi = false
            };
            Model.Name = "Purview Information Protection";
            Model.Description = "Protect your sensitive data";
            Model.Publisher = "Microsoft";
            Model.Developer = "Microsoft";
            Model.Owner = "Microsoft";
            Model.InformationUrl = "https://purview.microsoft.com";
            Model.PrivacyInformationUrl = "https://privacy.microsoft.com/privacystatement";
            
            //Set default logo for Pureview apps
            _initializedConfigType = IntuneAppTypeUi.PureviewInfoProtection;
            _ = LoadDefaultLogoAsync(IntuneAppTypeUi.PureviewInfoProtection);
        }
        return (IntuneWinAppConfigUi) Model.Config;
    }

    protected IntuneWinAppConfigUi GetHuntressAppConfig()
    {
        if (IntuneAppId is null or <= 0 && _initializedConfigType != IntuneAppTypeUi.WinAppHuntress)
        {
            // Besides the usual fields, this preset also sets installer arguments and suppresses
            // device restarts.
            Model.Config = new IntuneWinAppConfigUi
            {
                NameInRegistry = "Huntress Agent",
                Version = "1.0.0",
                InstallerUrl = "https://huntress.io",
                InstallerArgs = "<dynamic>",
                IsInstallerMsi = false,
                RestartBehavior = DeviceRestartBehaviorUi.Suppress,
            };
            Model.Name = "Huntress Agent";
            Model.Description = "Huntress EDR agent";
            Model.Publisher = "Huntress";
            Model.Developer = "Huntress";
            Model.Owner = "Huntress";
            Model.InformationUrl = "https://www.huntress.com";
            
            //Set default logo for Huntress apps
            _initializedConfigType = IntuneAppTypeUi.WinAppHuntress;
            _ = LoadDefaultLogoAsync(IntuneAppTypeUi.WinAppHuntress);
        }
        return (IntuneWinAppConfigUi) Model.Config;
    }
    
    private async Task LoadDefaultLogoAsync(IntuneAppTypeUi appType)
    {
        try
        {
            // On a null or empty result, or on any exception, the current logo state is left
            // untouched and no error is shown.
            var logoBytes = await ApplicationsController.GetDefaultIntuneAppLogo(appType);
            
            if (logoBytes != null && logoBytes.Length > 0)
            {
                _pendingLogoBytes = logoBytes;
                _logoChanged = true;
                _logoPreviewUrl = $"data:image/png;base64,{Convert.ToBase64String(logoBytes)}";
                // Needed because this code resumes outside an event handler, so Blazor would not
                // re-render on its own.
                StateHasChanged();
            }
        }
        catch
        {
            // Silently fail if no default logo available
        }
    }

    private async Task<bool> Save()
    {
        try
        {
            _isSubmitting = true;
            // Id 0 means the app was never saved; the organization id is stamped only on create,
            // and the returned id is kept so the logo upload and later saves target the new
            // record.
            if (Model.Id == 0)
            {
                Model.OrgItemId = OrgItemId;
                Model.Id = await ApplicationsController.CreateIntuneApp(Model);
            }
            else
            {
                await ApplicationsController.UpdateIntuneApp(Model);
            }
            
            // Upload logo if needed
            if (_isLogoEnabled && _logoChanged && Model.Id > 0)
            {
                // With no organization, GetValueOrDefault passes 0.
                var logoUrl = await ApplicationsController.SetIntuneAppLogo(OrgItemId.GetValueOrDefault(), Model.Id, _pendingLogoBytes ?? []);
                Model.LogoUrl = logoUrl;
                _logoPreviewUrl = !string.IsNullOrEmpty(logoUrl) 
                    ? $"/api/Settings/Applications/IntuneAppLogo?intuneAppId={Model.Id}&v={DateTime.UtcNow.Ticks}" 
                    : null;
                _pendingLogoBytes = null;
                // Once this is cleared, the next save skips the upload until the logo changes
                // again.
                _logoChanged = false;
            }
            
            if (OrgItemId is > 0)
            {
                // Runs the sync through BackgroundActions with localized progress and success
                // messages.
                await BackgroundActions.RunActionAsync(async () =>
                {
                    await ApplicationsController.SyncIntuneApps(OrgItemId, true);
                }, LocalizationHelper.Localize<IntuneAppEdit>(this, "SyncInAzure"), LocalizationHelper.Localize<IntuneAppEdit>(this, "SyncInAzureSuccess"));
            }
            else
            {
                await JsHelper.ToastSuccess(CommonJs, LocalizationHelper.Localize<IntuneAppEdit>(this, "SavedInDb"));
            }

            // Reached only when saving, any logo upload and the sync step all completed without
            // throwing; any exception is toasted and yields false.
            return true;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(CommonJs, e);
        }
        finally
        {
            _isSubmitting = false;
        }

        return false;
    }
    
    private async Task SaveAndExit()
    {
        // An invalid form saves nothing and stays on the page.
        if (!await _form!.Validate())
        {
            return;
        }
        // On a failed save the page stays open, so the user can correct the input and retry.
        if (await Save())
        {
            Cancel();
        }
    }

    private void Cancel()
    {
        // Returns to the parent page for the same organization.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(ParentControl, orgItemId: OrgItemId));
    }

}
