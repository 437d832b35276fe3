namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// The top level of the asset tree: a section holds categories.
/// </summary>
public class AssetManagerSection
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsActive { get; set; }
}
