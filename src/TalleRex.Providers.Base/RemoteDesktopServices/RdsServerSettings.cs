namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A named set of RDS server policy values (e.g. "Collection-{id}-Settings"), applied as group policy.
/// </summary>
public class RdsServerSettings
{
    public List<RdsServerSetting> Settings { get; set; } = new List<RdsServerSetting>();
}
