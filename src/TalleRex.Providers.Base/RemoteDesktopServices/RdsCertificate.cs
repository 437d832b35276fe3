namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A certificate uploaded for the Remote Desktop Services of a service (session hosts, gateway).
/// </summary>
public class RdsCertificate
{
    public int Id { get; set; }
    public int ServiceId { get; set; }
    public string FileName { get; set; }
    public string Content { get; set; }
    public string Hash { get; set; }
    public string IssuedBy { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public string SubjectName { get; set; }
    public string SanName { get; set; }
}
