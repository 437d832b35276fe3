/*
 * Manages Intune apps in Microsoft Graph for one tenant per call: listing apps, creating and
 * updating Win32 and Microsoft 365 Apps suite entries, deleting apps and setting logos. Every
 * public method first builds a fresh API client from the tenant id in the settings and the stored
 * client credentials. It then maps the caller's IntuneAppInfo and config objects into API request
 * entities through the private builder methods. Win32 creation and content updates also open a
 * .intunewin package stream from IntuneApiHelper, chosen by app type, and upload it. Both create
 * methods stop when an app with the same display name already exists, compared case-insensitively
 * in the current culture.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune;
using TalleRex.Core.Providers.MicrosoftOnline.Intune.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Intune;
using TalleRex.Providers.Base.Intune.Base;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.Intune.Configs.WinApp;

namespace TalleRex.Core.Providers.MicrosoftOnline.Intune;

public partial class IntuneAppService
{
    /// <summary>
    /// App registration credentials and HTTP factory shared by every API client this service
    /// builds; they are paired with the tenant taken from each call's settings.
    /// </summary>
    private readonly string _clientId;
    private readonly string _clientSecret;
    private readonly IHttpClientFactory _httpClientFactory;

    public IntuneAppService(string clientId, string clientSecret, IHttpClientFactory httpClientFactory)
    {
        _clientId = clientId;
        _clientSecret = clientSecret;
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// A new API client is built per call from the tenant in the settings. When TenantId is null, an
    /// InvalidOperationException is thrown.
    /// </summary>
    private GraphRestApiClientIntune GetIntuneApi(OrganizationO365Settings settings)
    {
        return new GraphRestApiClientIntune(
            settings.TenantId?.ToString("D") ?? throw new InvalidOperationException("Tenant id is not set"), _clientId, _clientSecret, _httpClientFactory);
    }

    /// <summary>
    /// The OData type string of each Graph app drives both Os and Type through extension methods. A
    /// missing large icon becomes an empty byte array rather than null, so callers can read Logo
    /// without a null check.
    /// </summary>
    public async Task<List<IntuneAppInfo>> GetApps(OrganizationO365Settings settings)
    {
        var api = GetIntuneApi(settings);
        var apps = await api.GetApps();
        return apps.Value.Select(a => new IntuneAppInfo
        {
            AppId = a.Id,
            Name = a.DisplayName,
            Description = a.Description,
            Publisher = a.Publisher,
            IsFeatured = a.IsFeatured,
            InformationUrl = a.InformationUrl,
            PrivacyInformationUrl = a.PrivacyInformationUrl,
            Developer = a.Developer,
            Owner = a.Owner,
            Notes = a.Notes,
            Logo = a.LargeIcon?.Value ?? Array.Empty<byte>(),
            ODataType = a.OdataType,
            Os = a.OdataType.ToOs(),
            Type = a.OdataType.ToAppType()
        }).ToList();
    }

    /// <summary>
    /// Fetches the full app list first so that a name clash aborts before anything is built or
    /// uploaded; for example, an existing 'Chrome' blocks a new 'chrome'. The returned Guid comes
    /// from CreateAppWin32.
    /// </summary>
    public async Task<Guid> CreateWinApp(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
    {
        var api = GetIntuneApi(settings);
        var apps = await api.GetApps();
        var existingApp = apps.Value.FirstOrDefault(a => a.DisplayName.Equals(appInfo.Name, StringComparison.CurrentCultureIgnoreCase));
        if (existingApp != null)
        {
            throw new InvalidOperationException($"App '{appInfo.Name}' already exists ({existingApp.Id})");
        }

        var apiApp = GetApiWinApp(appInfo, appConfig);
        
        // The package stream stays open through the upload and is disposed when the method
        // returns, including when the upload throws.
        await using var intuneFileData = GetIntuneFile(appInfo);
        return await api.CreateAppWin32(apiApp, intuneFileData);
    }
    
    /// <summary>
    /// Returns a readable report string in both outcomes instead of throwing when the upload is
    /// skipped. The existing app is read before the patch, so the DisplayVersion and
    /// CommittedContentVersion compared below are the values from before this update.
    /// </summary>
    public async Task<string> UpdateWinApp(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
    {
        var apiApp = GetApiWinApp(appInfo, appConfig);
        var api = GetIntuneApi(settings);

        var existing = await api.GetApp(appInfo.AppId);

        // Always (re)apply current metadata: name, description, runtime (MaxRunTimeInMinutes),
        // detection rules, install command line, etc.
        await api.UpdateApp(appInfo.AppId, apiApp);

        // Comparison ignores case, so '1.0A' and '1.0a' count as unchanged.
        var versionChanged = !string.Equals(existing.DisplayVersion, apiApp.DisplayVersion, StringComparison.OrdinalIgnoreCase);
        // True when the existing app has a null or empty CommittedContentVersion, meaning no
        // content has been committed yet; that case forces an upload whatever the version setting
        // is.
        var hasCommittedContent = string.IsNullOrEmpty(existing.CommittedContentVersion);

        // Only re-upload + commit a new content version when something actually changed.
        var shouldUpdateContent = hasCommittedContent || (appConfig.UpdateOnVersionChange && versionChanged);

        var versionDetails = $"app '{appInfo.Name}' ({appInfo.AppId}): committedContentVersion='{existing.CommittedContentVersion}', " +
                             $"version {(versionChanged ? $"changed '{existing.DisplayVersion}' -> '{apiApp.DisplayVersion}'" : $"unchanged '{apiApp.DisplayVersion}'")}, " +
                             $"'Update Intune App on version change' is {(appConfig.UpdateOnVersionChange ? "ON" : "OFF")}";

        // Example: committed content present, version '2.0' -> '2.1' and UpdateOnVersionChange off
        // gives false, so only metadata is patched; with the setting on, the same change triggers
        // an upload.
        if (!shouldUpdateContent)
        {
            return
                $"Intune content re-upload SKIPPED for {versionDetails}. " +
                "Metadata was patched only — no new content version, so devices will NOT reinstall and no new Win32Apps registry version is created.";
        }

        // hasCommittedContent is tested first, so an app with no committed content reports the
        // initial-upload reason even when its version also changed.
        var reason = hasCommittedContent
            ? "the app has no committed content yet (initial upload / repair)"
            : "the version changed and 'Update Intune App on version change' is enabled";

        await using var intuneFileData = GetIntuneFile(appInfo);
        // The new content version is uploaded under the DisplayVersion built from the config.
        await api.UpdateAppContent(appInfo.AppId, apiApp.DisplayVersion, intuneFileData);
        return
            $"Intune content RE-UPLOADED for {versionDetails}. Reason: {reason}. A new content version was " +
            "committed, so targeted devices will reinstall the app.";
    }

    /// <summary>
    /// Picks the package that matches the install command built by GetApiWinApp: the script-based
    /// app type gets its own package, and every other type gets the generic installer package.
    /// </summary>
    private static Stream GetIntuneFile(IntuneAppInfo appInfo)
    {
        if (appInfo.Type == IntuneAppType.Huntress)
        {
            return IntuneApiHelper.GetIntuneFile("Huntress.intunewin");
        }

        return IntuneApiHelper.GetIntuneFile("Default.DefaultInstaller.intunewin");
    }

    /// <summary>
    /// Uses the same name-clash check as CreateWinApp but uploads no file, because the suite is
    /// described entirely by the config.
    /// </summary>
    public async Task<Guid> CreateMicrosoft365App(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
    {
        var api = GetIntuneApi(settings);
        var apps = await api.GetApps();
        var existingApp = apps.Value.FirstOrDefault(a => a.DisplayName.Equals(appInfo.Name, StringComparison.CurrentCultureIgnoreCase));
        if (existingApp != null)
        {
            throw new InvalidOperationException($"App '{appInfo.Name}' already exists ({existingApp.Id})");
        }

        var apiApp = GetApiMicrosoft365App(appInfo, appConfig);

        return await api.CreateAppMicrosoft365(apiApp);
    }

    /// <summary>
    /// Sends a narrower entity than creation: publisher, developer, owner, the two URLs and
    /// platform architecture are not part of it. There is no duplicate-name check.
    /// </summary>
    public async Task UpdateMicrosoft365App(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
    {
        var apiApp = GetApiMicrosoft365AppUpdate(appInfo, appConfig);

        var api = GetIntuneApi(settings);
        await api.UpdateAppMicrosoft365(appInfo.AppId, apiApp);
    }
    
    public async Task Delete(OrganizationO365Settings settings, Guid appId)
    {
        var api = GetIntuneApi(settings);
        await api.DeleteApp(appId);
    }

    public async Task UpdateAppLogo(OrganizationO365Settings settings, Guid appId, byte[] logoData)
    {
        var api = GetIntuneApi(settings);
        await api.SetAppLogo(appId, logoData);
    }
    
    #region Intune Apps

    /// <summary>
    /// Both inputs are checked for null, so a missing argument surfaces as
    /// InvalidOperationException before any field is read. Enum settings are converted with
    /// ToApiString, and ExcludedApps is copied flag by flag into the API's own type.
    /// </summary>
    private static IntuneAppNewMicrosoft365 GetApiMicrosoft365App(IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
    {
        if (appInfo == null)
        {
            throw new InvalidOperationException("appInfo is null");
        }

        if (appConfig == null)
        {
            throw new InvalidOperationException("appConfig is null");
        }
            
        var apiApp = new IntuneAppNewMicrosoft365
        {
            DisplayName = appInfo.Name,
            Description = appInfo.Description,
            Publisher = appInfo.Publisher,
            IsFeatured = appInfo.IsFeatured,
            InformationUrl = appInfo.InformationUrl,
            PrivacyInformationUrl = appInfo.PrivacyInformationUrl,
            Developer = appInfo.Developer,
            Owner = appInfo.Owner,
            Notes = appInfo.Notes,

            ProductIds = appConfig.ProductIds,
            ExcludedApps = new ExcludedApps()
            {
                Access = appConfig.ExcludedApps.Access,
                Bing = appConfig.ExcludedApps.Bing,
                Excel = appConfig.ExcludedApps.Excel,
                Groove = appConfig.ExcludedApps.Groove,
                InfoPath = appConfig.ExcludedApps.InfoPath,
                Lync = appConfig.ExcludedApps.Lync,
                OneDrive = appConfig.ExcludedApps.OneDrive,
                OneNote = appConfig.ExcludedApps.OneNote,
                Outlook = appConfig.ExcludedApps.Outlook,
                PowerPoint = appConfig.ExcludedApps.PowerPoint,
                Publisher = appConfig.ExcludedApps.Publisher,
                SharePointDesigner = appConfig.ExcludedApps.SharePointDesigner,
                Teams = appConfig.ExcludedApps.Teams,
                Visio = appConfig.ExcludedApps.Visio,
                Word = appConfig.ExcludedApps.Word
            },
            UpdateChannel = appConfig.UpdateChannel.ToApiString(),
            OfficePlatformArchitecture = appConfig.OfficePlatformArchitecture.ToApiString(),
            LocalesToInstall = appConfig.LocalesToInstall,
            InstallProgressDisplayLevel = appConfig.InstallProgressDisplayLevel.ToApiString(),
            OfficeSuiteAppDefaultFileFormat = appConfig.OfficeSuiteAppDefaultFileFormat.ToApiString(),
            
            UseSharedComputerActivation = appConfig.UseSharedComputerActivation,
            AutoAcceptEula = appConfig.AutoAcceptEula,
            TargetVersion = appConfig.TargetVersion,
            ShouldUninstallOlderVersionsOfOffice = appConfig.ShouldUninstallOlderVersionsOfOffice
        };

        return apiApp;
    }
    
    /// <summary>
    /// Unlike GetApiMicrosoft365App there are no null checks here. The ExcludedApps flags and enum
    /// conversions follow the same pattern as creation.
    /// </summary>
    private static IntuneAppUpdateMicrosoft365 GetApiMicrosoft365AppUpdate(IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
    {
        return new IntuneAppUpdateMicrosoft365
        {
            DisplayName = appInfo.Name,
            Description = appInfo.Description,
            Notes = appInfo.Notes,
            IsFeatured = appInfo.IsFeatured,
            
            ProductIds = appConfig.ProductIds,
            ExcludedApps = new ExcludedApps()
            {
                Access = appConfig.ExcludedApps.Access,
                Bing = appConfig.ExcludedApps.Bing,
                Excel = appConfig.ExcludedApps.Excel,
                Groove = appConfig.ExcludedApps.Groove,
                InfoPath = appConfig.ExcludedApps.InfoPath,
                Lync = appConfig.ExcludedApps.Lync,
                OneDrive = appConfig.ExcludedApps.OneDrive,
                OneNote = appConfig.ExcludedApps.OneNote,
                Outlook = appConfig.ExcludedApps.Outlook,
                PowerPoint = appConfig.ExcludedApps.PowerPoint,
                Publisher = appConfig.ExcludedApps.Publisher,
                SharePointDesigner = appConfig.ExcludedApps.SharePointDesigner,
                Teams = appConfig.ExcludedApps.Teams,
                Visio = appConfig.ExcludedApps.Visio,
                Word = appConfig.ExcludedApps.Word
            },
            UpdateChannel = appConfig.UpdateChannel.ToApiString(),
            LocalesToInstall = appConfig.LocalesToInstall,
            InstallProgressDisplayLevel = appConfig.InstallProgressDisplayLevel.ToApiString(),
            OfficeSuiteAppDefaultFileFormat = appConfig.OfficeSuiteAppDefaultFileFormat.ToApiString(),
            
            UseSharedComputerActivation = appConfig.UseSharedComputerActivation,
            AutoAcceptEula = appConfig.AutoAcceptEula,
            TargetVersion = appConfig.TargetVersion,
            ShouldUninstallOlderVersionsOfOffice = appConfig.ShouldUninstallOlderVersionsOfOffice
        };
    }

    /// <summary>
    /// Dispatches on app type: the script-based type goes to its own builder, which does not need
    /// InstallerUrl, and every other type goes through the generic installer path, which requires
    /// it.
    /// </summary>
    private static IntuneAppNewWinApp GetApiWinApp(IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
    {
        if (appInfo == null)
        {
            throw new InvalidOperationException("appInfo is null");
        }

        if (appConfig == null)
        {
            throw new InvalidOperationException("appConfig is null");
        }
            
        if (appInfo.Type == IntuneAppType.Huntress)
        {
            return GetApiHuntressApp(appInfo, appConfig);
        }
        
        return GetApiDefaultApp(appInfo, appConfig);
    }

    /// <summary>
    /// A non-positive InstallMinutes falls back to 60: 0 or -5 give 60, and 90 stays 90.
    /// </summary>
    private static int GetMaxRunTimeInMinutes(IntuneWinAppConfig appConfig)
    {
        return appConfig.InstallMinutes <= 0 ? 60 : appConfig.InstallMinutes;
    }
    
    /// <summary>
    /// Builds a Win32 app that runs the generic installer, passing the registry name, download URL,
    /// arguments and flags on its command line. An empty or whitespace InstallerUrl throws before
    /// anything else is built.
    /// </summary>
    private static IntuneAppNewWinApp GetApiDefaultApp(IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
    {
        if (string.IsNullOrWhiteSpace(appConfig.InstallerUrl))
        {
            throw new InvalidOperationException("Installer URL is missing. Aborting app creation");
        }
            
        var apiApp = CreateBaseWinApp(appInfo, appConfig);
        apiApp.FileName = "DefaultInstaller.intunewin";
        apiApp.ReturnCodes = IntuneApiExtensions.GetReturnCodes();
        // Detection rules come from the registry name and version, with IsStrictEquals passed
        // through to the helper; the spread copies the helper's rules into Rules.
        apiApp.Rules = [.. IntuneApiHelper.GetIsInstallRule(appConfig.NameInRegistry, appConfig.Version, appConfig.IsStrictEquals)];
            
        apiApp.SetupFilePath = "DefaultInstaller.exe";
        // Booleans are written with ToString, so the installer receives True or False, for example
        // -msi="True".
        apiApp.InstallCommandLine = $"DefaultInstaller.exe " +
                                    $"-name=\"{appConfig.NameInRegistry}\" " +
                                    $"-url=\"{appConfig.InstallerUrl}\" " +
                                    $"-args=\"{appConfig.InstallerArgs}\" " +
                                    $"-msi=\"{appConfig.IsInstallerMsi.ToString()}\" " +
                                    $"-uninstallOnUpdate=\"{appConfig.UninstallOnUpdate.ToString()}\"";
        // Uninstall identifies the program only by its registry name.
        apiApp.UninstallCommandLine = $"DefaultInstaller.exe /uninstall=\"{appConfig.NameInRegistry}\"";
            
        // The run-as account and restart behavior come from the config here, whereas the
        // script-based builder fixes them.
        apiApp.InstallExperience = new InstallExperience
        {
            RunAsAccount = appConfig.InstallBehavior,
            DeviceRestartBehavior = appConfig.RestartBehavior,
            MaxRunTimeInMinutes = GetMaxRunTimeInMinutes(appConfig)
        };

        return apiApp;
    }
    
    /// <summary>
    /// Builds the script-based Win32 app with its own package, return codes and detection rules.
    /// Its install line appends InstallerArgs after the PowerShell script name, and its uninstall
    /// line runs the same script with -uninstall.
    /// </summary>
    private static IntuneAppNewWinApp GetApiHuntressApp(IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
    {
        var apiApp = CreateBaseWinApp(appInfo, appConfig);
        apiApp.FileName = "Huntress.intunewin";
        apiApp.ReturnCodes = IntuneApiExtensions.GetHuntressReturnCodes();
        apiApp.Rules = IntuneApiHelper.GetHuntressDetectionRules();
            
        apiApp.SetupFilePath = "InstallHuntress.powershellv2.ps1";
        apiApp.InstallCommandLine = "powershell.exe -executionpolicy bypass .\\InstallHuntress.powershellv2.ps1 " + appConfig.InstallerArgs;
        apiApp.UninstallCommandLine = $"powershell.exe -executionpolicy bypass .\\InstallHuntress.powershellv2.ps1 -uninstall";
        
        // Always installs as system and lets return codes decide on a restart; only the run time
        // comes from the config.
        apiApp.InstallExperience = new InstallExperience
        {
            RunAsAccount = RunAsAccount.system,
            DeviceRestartBehavior = DeviceRestartBehavior.basedOnReturnCode,
            MaxRunTimeInMinutes = GetMaxRunTimeInMinutes(appConfig)
        };
        return apiApp;
    }
    #endregion
}
