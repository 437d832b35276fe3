namespace TalleRex.EnterpriseServer.Base.Documentation.Documents;

/// <summary>
/// Which documentation features are on for a user; the portal shows a menu entry or page only for
/// those that are.
/// </summary>
public class DocumentationEnabled
{
    public bool Assets { get; set; }
    public bool Certificates { get; set; }
    public bool Documents { get; set; }
    public bool Notes { get; set; }
    public bool Passwords { get; set; }
    public bool PhotoGallery { get; set; }
    public bool Authorizers { get; set; }
}
