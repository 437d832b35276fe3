namespace TalleRex.EnterpriseServer.Base.Licensing;

/// <summary>
/// Settings that apply to whatever licence is installed.
/// </summary>
public class LicenseCommonSettings
{
    public bool AutoRenew { get; set; }
}
