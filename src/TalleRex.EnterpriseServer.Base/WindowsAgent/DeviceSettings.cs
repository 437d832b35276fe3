using System.Data.Common;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device settings.
/// </summary>
public class DeviceSettings
{
    public bool AdEnabled { get; set; }
    public bool AdLdapsEnabled { get; set; }
    public string AdLogin { get; set; }
    /// <summary>The password of <see cref="AdLogin"/> that the device settings page sends (null keeps the one stored).</summary>
    public string AdPass { get; set; }
    public bool UseExistingAdPass { get; set; }
    public bool AdSyncPass { get; set; }
    public bool? AdLastLoginResult { get; set; }
    public string AdLastLoginMessage { get; set; }
    public string AdDomainSuffixForNewUsers { get; set; }
    public bool VeeamEnabled { get; set; }
    public VeeamDatabaseType VeeamDatabaseType { get; set; }
    public string VeeamServer { get; set; }
    public string VeeamDb { get; set; }
    public bool VeeamTrusted { get; set; }
    public string VeeamLogin { get; set; }
    public string VeeamPass { get; set; }
    public bool UseExistingVeeamPass { get; set; }
    public bool VeeamO365Enabled { get; set; }
    public string VeeamO365ApiUrl { get; set; }
    public string VeeamO365ApiLogin { get; set; }
    public string VeeamO365ApiPass { get; set; }
    public bool UseExistingVeeamO365ApiPass { get; set; }
    public bool? VeeamLastConnectResult { get; set; }
    public string VeeamLastConnectMessage { get; set; }
    public bool? VeeamO365LastConnectResult { get; set; }
    public string VeeamO365LastConnectMessage { get; set; }
    public int? VeeamMaxLastSeenDaysCount { get; set; }
    public int? VeeamMinRestorePointsCount { get; set; }
    public int? VeeamMinCopiesCount { get; set; }
    public int? VeeamMinRpoDaysAllowed { get; set; }
    public bool? AutoDeepDiveEnabled { get; set; }
    public ProcessRingMode? DiagnosticsProcessRing { get; set; }
    public bool AutoDiagnosisExcluded { get; set; }
    public string AutoDiagnosisExclusionReason { get; set; }
    public int? AutoDiagnosisExclusionUpdatedByUserId { get; set; }
    public string AutoDiagnosisExclusionUpdatedBy { get; set; }
    public DateTime? AutoDiagnosisExclusionUpdatedOnUtc { get; set; }
    public char[] ExcludedLowSpaceDrives { get; set; }
    public bool AzureIotDisabled { get; set; }
    public DeviceOwnerTypeEnum IntuneDeviceOwnership { get; set; }

    /// <summary>
    /// The connection string the agent opens the Veeam database with: SQL Server keys for MsSql, Npgsql keys for
    /// PostgreSql; Windows authentication when VeeamTrusted, else VeeamLogin/VeeamPass.
    /// </summary>
    public string GetVeeamConnectionString()
    {
        var builder = new DbConnectionStringBuilder();
        if (VeeamDatabaseType == VeeamDatabaseType.PostgreSql)
        {
            builder["Host"] = VeeamServer;
            builder["Database"] = VeeamDb;
            if (VeeamTrusted)
            {
                builder["Integrated Security"] = true;
            }
            else
            {
                builder["Username"] = VeeamLogin;
                builder["Password"] = VeeamPass;
            }
        }
        else
        {
            builder["Data Source"] = VeeamServer;
            builder["Initial Catalog"] = VeeamDb;
            if (VeeamTrusted)
            {
                builder["Integrated Security"] = true;
            }
            else
            {
                builder["User ID"] = VeeamLogin;
                builder["Password"] = VeeamPass;
            }
        }
        return builder.ConnectionString;
    }
}
