/*
 * Three asset states; All is 0, the default value.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;

public enum AssetState
{
    All,
    Active,
    Inactive
}
