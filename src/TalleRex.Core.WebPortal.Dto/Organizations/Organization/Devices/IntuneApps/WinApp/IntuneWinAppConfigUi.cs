/*
 * Configures a win32 line-of-business app. Its OData type, OS and app type are fixed, and its
 * settable options cover registry name matching, the installer, restart behavior and minimum
 * device requirements.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;

public class IntuneWinAppConfigUi : IIntuneAppConfigUi
{
    public string ODataType => "#microsoft.graph.win32LobApp";

    public IntuneAppOsUi Os => IntuneAppOsUi.Win;
    public IntuneAppTypeUi Type => IntuneAppTypeUi.WinApp;

    public string NameInRegistry { get; set; }
    public bool IsStrictEquals { get; set; }
    public string Version { get; set; }
    public string InstallerUrl { get; set; }
    public bool UninstallOnUpdate { get; set; }
    public bool AllowCompanyPortalUninstall { get; set; }

    /// <summary>
    /// Defaults to /quiet, and IsInstallerMsi defaults to true, so a new config starts as a silent
    /// MSI install unless either is changed.
    /// </summary>
    public string InstallerArgs { get; set; } = "/quiet";

    public RunAsAccountUi InstallBehavior { get; set; }

    public bool IsInstallerMsi { get; set; } = true;

    /// <summary>
    /// InstallMinutes starts at 60, while the Require* minimums are plain ints that start at zero.
    /// </summary>
    public int InstallMinutes { get; set; } = 60;
    public DeviceRestartBehaviorUi RestartBehavior { get; set; }

    public WindowsArchitectureUi WindowsArchitecture { get; set; }
    public MinimumSupportedWindowsReleaseUi MinimumSupportedWindowsRelease { get; set; }
    public int RequireDiskSpaceMb { get; set; }
    public int RequireRamMb { get; set; }
    public int RequireCpuNum { get; set; }
    public int RequireCpuMhz { get; set; }

    public bool UpdateOnVersionChange { get; set; }
}
