/*
 * Item kinds valued 1, 2, 4, 5, 7, 8 and 9; 0, 3 and 6 match none.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public enum DocItemType
{
    Note = 1,
    Password,
    Gallery = 4,
    Certificate,
    Asset = 7,
    Documents,
    TeamsChannelDriveItem,
}
