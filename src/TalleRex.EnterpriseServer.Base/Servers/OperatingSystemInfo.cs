namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// The operating system a server reports: version, service pack and processor architecture.
/// </summary>
public class OperatingSystemInfo : Transportable
{
    public string OSVersion { get; set; }
    public string CsdVersion { get; set; }
    public bool IsWindows { get; set; }
    public string ProcessorArchitecture { get; set; }
    public string OSInfo { get; set; }
}
