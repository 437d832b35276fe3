namespace TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;

/// <summary>
/// The bytes of a stored photo with their MIME type.
/// </summary>
public class PhotoContent
{
    public byte[] Content { get; set; }
    public string ContentType { get; set; }
}
