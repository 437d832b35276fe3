using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune;
using TalleRex.Providers.Base.Intune;
using TalleRex.Providers.Base.Intune.Configs;

namespace TalleRex.Core.Providers.MicrosoftOnline.Intune;

public partial class IntuneAppService
{
    /// <summary>
    /// The part of a Win32 app body that every installer type shares: the app's own details (as the
    /// Microsoft 365 app takes them) and the version, architecture and device requirements of its
    /// config. A hardware minimum of zero (no requirement set) is sent as null, so Intune applies none.
    /// The builders for each installer type fill in the package, commands, rules and return codes.
    /// </summary>
    private static IntuneAppNewWinApp CreateBaseWinApp(IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
    {
        return new IntuneAppNewWinApp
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

            DisplayVersion = appConfig.Version,
            // Both enums number None, X86 and X64 alike.
            ApplicableArchitectures = (WindowsArchitecture)(int)appConfig.WindowsArchitecture,
            MinimumSupportedWindowsRelease = appConfig.MinimumSupportedWindowsRelease,
            AllowAvailableUninstall = appConfig.AllowCompanyPortalUninstall,
            MinimumFreeDiskSpaceInMB = RequirementOrNull(appConfig.RequireDiskSpaceMb),
            MinimumMemoryInMB = RequirementOrNull(appConfig.RequireRamMb),
            MinimumNumberOfProcessors = RequirementOrNull(appConfig.RequireCpuNum),
            MinimumCpuSpeedInMHz = RequirementOrNull(appConfig.RequireCpuMhz)
        };
    }

    private static object RequirementOrNull(int value)
    {
        return value > 0 ? value : null;
    }
}
