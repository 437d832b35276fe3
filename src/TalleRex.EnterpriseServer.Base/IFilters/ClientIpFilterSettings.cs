namespace TalleRex.EnterpriseServer.Base.IFilters;

/// <summary>
/// Names of the system settings that switch the client IP filter on (esSystem.CheckClientIpFilterSettings;
/// the WebPortal's system settings page reads and writes them).
/// </summary>
public static class ClientIpFilterSettings
{
    public const string SettingsName = "ClientIPFilterSetting";
    public const string Enabled = "ClientIPFilter";
}
