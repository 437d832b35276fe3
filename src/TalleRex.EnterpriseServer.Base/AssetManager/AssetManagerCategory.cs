namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// A category of asset types within a section.
/// </summary>
public class AssetManagerCategory
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int SectionId { get; set; }
    public bool IsActive { get; set; }
    public bool RequireDocumentationUpload { get; set; }
    public AssetManagerSection Section { get; set; }
}
