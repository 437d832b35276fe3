namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle artifact.
/// </summary>
public class DiagnosticBundleArtifact
{
    public bool Found { get; set; }
    public string Path { get; set; }
    public long SizeBytes { get; set; }
    public string Text { get; set; }
    public bool Truncated { get; set; }
    public string Kind { get; set; }
    public string RejectionReason { get; set; }
}
