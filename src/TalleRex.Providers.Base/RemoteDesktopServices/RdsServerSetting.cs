namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// One policy value of an RDS collection's server settings, and whether it applies to administrators and/or users.
/// </summary>
public class RdsServerSetting
{
    public string PropertyName { get; set; }
    public string PropertyValue { get; set; }
    public bool ApplyAdministrators { get; set; }
    public bool ApplyUsers { get; set; }
}
