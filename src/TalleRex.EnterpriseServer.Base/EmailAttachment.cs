namespace TalleRex.EnterpriseServer.Base;

/// <summary>
/// A file attached to a mail the Enterprise Server sends (esSystem.SendMail).
/// </summary>
public class EmailAttachment
{
    public string? FileName { get; set; }
    public string? ContentType { get; set; }
    public byte[]? Content { get; set; }
}
