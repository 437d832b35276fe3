namespace TalleRex.EnterpriseServer.Base.ApplicationPool;

/// <summary>
/// An IIS application pool of a package with the identity it runs as and its settings.
/// </summary>
public class ApplicationPoolUserInfo
{
    public string Name { get; set; } = string.Empty;
    public bool AutoStart { get; set; }
    public string UserName { get; set; } = string.Empty;
    public string IdentityType { get; set; } = string.Empty;
    public string ManagedRuntimeVersion { get; set; } = string.Empty;
    public string ManagedPipelineMode { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
    public bool AspCompatibilityEnabled { get; set; }
    public string? AutoShutdownExe { get; set; }
    public string? AutoShutdownParams { get; set; }
    public bool DisableOverlappedRecycle { get; set; }
    public bool DisablePageHeapFlags { get; set; }
    public bool Enable32BitAppOnWin64 { get; set; }
    public int IdleTimeout { get; set; }
    public bool LoadUserProfile { get; set; }
    public int OrgId { get; set; }
}
