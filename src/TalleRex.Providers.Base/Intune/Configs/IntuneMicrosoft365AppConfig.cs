using TalleRex.Providers.Base.Intune.Base;
using TalleRex.Providers.Base.Intune.Configs.Microsoft365;

namespace TalleRex.Providers.Base.Intune.Configs;

/// <summary>
/// Deployment settings of the Microsoft 365 Apps suite (Graph officeSuiteApp).
/// </summary>
public class IntuneMicrosoft365AppConfig : IIntuneAppConfig
{
    public string ODataType => "#microsoft.graph.officeSuiteApp";
    public IntuneAppOs Os => IntuneAppOs.Win;
    public IntuneAppType Type => IntuneAppType.Win365;

    public InstallProgressDisplayLevel InstallProgressDisplayLevel { get; set; }
    public bool UseSharedComputerActivation { get; set; }
    public string[] ProductIds { get; set; } = ["o365ProPlusRetail"];
    public ExcludedAppsConfig ExcludedApps { get; set; } = new ExcludedAppsConfig();
    public OfficeSuiteUpdateChannel UpdateChannel { get; set; } = OfficeSuiteUpdateChannel.Current;
    public OfficePlatformArchitecture OfficePlatformArchitecture { get; set; } = OfficePlatformArchitecture.x64;
    public string[] LocalesToInstall { get; set; } = ["en-US"];
    public OfficeSuiteDefaultFileFormat OfficeSuiteAppDefaultFileFormat { get; set; } = OfficeSuiteDefaultFileFormat.OfficeOpenXMLFormat;
    public bool AutoAcceptEula { get; set; } = true;
    public string TargetVersion { get; set; } = "";
    public bool ShouldUninstallOlderVersionsOfOffice { get; set; } = true;
}
