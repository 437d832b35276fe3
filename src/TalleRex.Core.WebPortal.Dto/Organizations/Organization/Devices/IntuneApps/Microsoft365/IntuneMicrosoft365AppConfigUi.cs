/*
 * Configures an office suite app. Its OData type, OS and app type are fixed, and its install
 * options are settable. The defaults give a complete starting setup: one product id, the Current
 * channel, X64, en-US, the OfficeOpenXMLFormat file format, automatic EULA acceptance and removal
 * of older versions.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;

public class IntuneMicrosoft365AppConfigUi : IIntuneAppConfigUi
{
    /// <summary>
    /// Getter-only, so every instance reports the same OData type, Os and Type.
    /// </summary>
    public string ODataType => "#microsoft.graph.officeSuiteApp";

    public IntuneAppOsUi Os => IntuneAppOsUi.Win;
    public IntuneAppTypeUi Type => IntuneAppTypeUi.Win365;

    public InstallProgressDisplayLevelUi InstallProgressDisplayLevel { get; set; }
    public bool UseSharedComputerActivation { get; set; }

    public string[] ProductIds { get; set; } = ["o365ProPlusRetail"];

    public ExcludedAppsUi ExcludedApps { get; set; } = new ExcludedAppsUi();

    public OfficeSuiteUpdateChannelUi UpdateChannel { get; set; } = OfficeSuiteUpdateChannelUi.Current;
    public OfficePlatformArchitectureUi OfficePlatformArchitecture { get; set; } = OfficePlatformArchitectureUi.X64;

    public string[] LocalesToInstall { get; set; } = ["en-US"];

    public OfficeSuiteDefaultFileFormatUi OfficeSuiteAppDefaultFileFormat { get; set; } =
        OfficeSuiteDefaultFileFormatUi.OfficeOpenXMLFormat;

    public bool AutoAcceptEula { get; set; } = true;
    public string TargetVersion { get; set; } = "";
    public bool ShouldUninstallOlderVersionsOfOffice { get; set; } = true;
}
