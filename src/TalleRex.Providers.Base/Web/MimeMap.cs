namespace TalleRex.Providers.Base.Web;

/// <summary>
/// Maps one file extension to one MIME type.
/// </summary>
public class MimeMap
{
    public string Extension { get; set; }
    public string MimeType { get; set; }
}
