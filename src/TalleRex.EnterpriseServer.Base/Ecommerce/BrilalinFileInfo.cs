namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A file uploaded to the ecommerce store (e.g. an offline payment's attachment), its content in Base64.
/// </summary>
public class BrilalinFileInfo
{
    public int FileId { get; set; }
    public string Base64 { get; set; }
    public string Name { get; set; }
    public int Size { get; set; }
}
