using TalleRex.Core.WebPortal.Dto.Common;
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Per-device integration settings for Active Directory, Veeam, and diagnostics.
/// </summary>
public class DeviceSettingsUi
{
    public bool AdEnabled { get; set; }
    public bool AdLdapsEnabled { get; set; }
    public string AdLogin { get; set; }

    [WriteOnlySecret]
    public string AdPass { get; set; }

    /// <summary>
    /// Defaults to true so that saving without a new AdPass keeps the stored password.
    /// </summary>
    public bool UseExistingAdPass { get; set; } = true;

    public bool AdSyncPass { get; set; }
    public bool? AdLastLoginResult { get; set; }
    public string AdLastLoginMessage { get; set; }
    public string AdDomainSuffixForNewUsers { get; set; }

    public bool VeeamEnabled { get; set; }
    public VeeamDatabaseTypeUi VeeamDatabaseType { get; set; }
    public string VeeamServer { get; set; }
    public string VeeamDb { get; set; }
    public bool VeeamTrusted { get; set; }
    public string VeeamLogin { get; set; }

    [WriteOnlySecret]
    public string VeeamPass { get; set; }

    /// <summary>
    /// Same behaviour as UseExistingAdPass, applied to VeeamPass.
    /// </summary>
    public bool UseExistingVeeamPass { get; set; } = true;

    public bool VeeamO365Enabled { get; set; }
    public string VeeamO365ApiUrl { get; set; }
    public string VeeamO365ApiLogin { get; set; }

    [WriteOnlySecret]
    public string VeeamO365ApiPass { get; set; }

    /// <summary>
    /// Same behaviour as UseExistingAdPass, applied to VeeamO365ApiPass.
    /// </summary>
    public bool UseExistingVeeamO365ApiPass { get; set; } = true;

    public bool? VeeamLastConnectResult { get; set; }
    public string VeeamLastConnectMessage { get; set; }
    public bool? VeeamO365LastConnectResult { get; set; }
    public string VeeamO365LastConnectMessage { get; set; }
    /// <summary>
    /// The nullable Veeam thresholds use null to mean no device value is set.
    /// </summary>
    public int? VeeamMaxLastSeenDaysCount { get; set; }
    public int? VeeamMinRestorePointsCount { get; set; }
    public int? VeeamMinCopiesCount { get; set; }
    public int? VeeamMinRpoDaysAllowed { get; set; }
    public bool? AutoDeepDiveEnabled { get; set; }
    /// <summary>
    /// Null means the device has no override and uses the organisation's ring mode.
    /// </summary>
    public ProcessRingModeUi? DiagnosticsProcessRing { get; set; }
    public bool AutoDiagnosisExcluded { get; set; }
    public string AutoDiagnosisExclusionReason { get; set; }
    public int? AutoDiagnosisExclusionUpdatedByUserId { get; set; }
    public string AutoDiagnosisExclusionUpdatedBy { get; set; }
    public DateTime? AutoDiagnosisExclusionUpdatedOnUtc { get; set; }
    /// <summary>
    /// Drive letters left out of low disk space checks.
    /// </summary>
    public char[] ExcludedLowSpaceDrives { get; set; }
    public bool AzureIotDisabled { get; set; }
    public DeviceOwnerTypeEnumUi IntuneDeviceOwnership { get; set; }
}
