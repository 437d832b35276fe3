using System;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// Flags, as the policy's PredefinedSelection holds several at once (values as PredefinedProfileDiskItemUi).
/// </summary>
[Flags]
public enum PredefinedProfileDiskItems
{
    None = 0,
    Contacts = 1 << 0,
    DesktopFolder = 1 << 1,
    Documents = 1 << 2,
    Downloads = 1 << 3,
    Links = 1 << 4,
    Music = 1 << 5,
    Pictures = 1 << 6,
    RoamingUserProfileData = 1 << 7,
    UserRegistryData = 1 << 8,
}
