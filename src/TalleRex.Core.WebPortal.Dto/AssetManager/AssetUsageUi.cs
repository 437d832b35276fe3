/*
 * Pairs a user id with an asset id and names; null! leaves both strings null until they are
 * assigned.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetUsageUi
    {
        public string CustomerName { get; set; } = null!;
        public string AssetName { get; set; } = null!;
        public int UserId { get; set; }
        public int AssetId { get; set; }
        public bool HasAccess { get; set; }
    }
}
