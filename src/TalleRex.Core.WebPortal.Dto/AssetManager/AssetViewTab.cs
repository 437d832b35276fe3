/*
 * Tabs of an asset's view; General is 0, the default value.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;

public enum AssetViewTab
{
    General,
    Passwords,
    Certificates,
    Notes,
    Photos,
    Documents,
    Predecessors,
    Logs
}
