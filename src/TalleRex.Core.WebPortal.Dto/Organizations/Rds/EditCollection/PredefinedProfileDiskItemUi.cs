using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;

[Flags]
public enum PredefinedProfileDiskItemUi
{
    None = 0,
    Contacts = 1 << 0,
    Desktop = 1 << 1,
    Documents = 1 << 2,
    Downloads = 1 << 3,
    Links = 1 << 4,
    Music = 1 << 5,
    Pictures = 1 << 6,
    RoamingUserProfileData = 1 << 7,
    UserRegistryData = 1 << 8,
    // The RDS collection's profile disks tab also offers these profile folders.
    Videos = 1 << 9,
    Favorites = 1 << 10,
    SavedGames = 1 << 11,
    /// <summary>
    /// All combines the twelve bits into 4095; a new folder bit must be added here too.
    /// </summary>
    All = Contacts | Desktop | Documents | Downloads | Links | Music | Pictures | RoamingUserProfileData | UserRegistryData | Videos | Favorites | SavedGames,
}
