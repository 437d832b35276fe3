namespace TalleRex.Providers.Base.Web;

/// <summary>
/// An IIS application pool as the web server reports it.
/// </summary>
public class ApplicationPoolInfo
{
    public string Name { get; set; }
    public string IdentityType { get; set; }
    public string UserName { get; set; }
    public string ManagedRuntimeVersion { get; set; }
    public string ManagedPipelineMode { get; set; }
    public bool AutoStart { get; set; }
    public string State { get; set; }
}
