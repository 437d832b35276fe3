namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// One attachment of an analyzed email.
/// </summary>
public class AnalyzedEmailAttachmentInfo
{
    public string FileName { get; set; }
    public string FileType { get; set; }
    public string FileExtension { get; set; }
    public int? FileSize { get; set; }
    public string ThreatType { get; set; }
    public string MalwareFamily { get; set; }
    public string Sha256 { get; set; }
}
