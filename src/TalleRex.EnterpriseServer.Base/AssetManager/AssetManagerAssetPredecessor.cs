using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// An earlier version of an asset, kept with the time it was replaced so it can be put back.
/// </summary>
public class AssetManagerAssetPredecessor
{
    public DateTime CreatedAt { get; set; }
    public int UserId { get; set; }
    public int Id { get; set; }
    public int? ReplaceId { get; set; }
    public int? AssetTypeId { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
    public AssetDispositionStatus DispositionStatus { get; set; }
    public AssetDispositionSubStatus DispositionSubStatus { get; set; }
    public string DispositionNotes { get; set; }
    public bool IsPrivate { get; set; }
    public bool IsAuthorizationRequired { get; set; }
    public AccessStatus Access { get; set; }
    public AssetManagerAssetType AssetType { get; set; }
    public IList<AssetManagerAssetProperty> Properties { get; set; }
    public ConfirmModelTag[] Tags { get; set; }
    public string QrCodeSerialNumber { get; set; }
    public int DocumentsCount { get; set; }
    public DeviceInfo[] Device { get; set; }
    public AccessItem[] AccessItems { get; set; }
    public AssetManagerAssetPredecessor Predecessor { get; set; }
}
