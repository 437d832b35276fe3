/*
 * Lists the bulk actions the documentation table can offer, as one enum. Each member except None
 * carries the JetBrains LocalizationRequired(false) attribute. Because no member sets a value,
 * each is numbered one above the member before it, counting from zero.
 */
using JetBrains.Annotations;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

/// <summary>
/// Bulk actions offered by the documentation table; None means no action is chosen.
/// </summary>
public enum TableActionType
{
    /// <summary>
    /// As the first member, None has the value 0, which is also the default of any field of this
    /// type that is never assigned, so an unset action reads as None.
    /// </summary>
    None,
    /// <summary>
    /// Marked as not needing localization, so member names are used as identifiers rather than
    /// shown text.
    /// </summary>
    [LocalizationRequired(false)]
    SetRequiresAuthorization,
    [LocalizationRequired(false)]
    AddPeersWithAccess,
    [LocalizationRequired(false)]
    DeletePeersWithAccess,
    [LocalizationRequired(false)]
    AddPeersTag,
    [LocalizationRequired(false)]
    DeletePeersTag,
    [LocalizationRequired(false)]
    AddOrgUsersTag,
    [LocalizationRequired(false)]
    DeleteOrgUsersTag,
    [LocalizationRequired(false)]
    AddLocationsTag,
    [LocalizationRequired(false)]
    DeleteLocationsTag,
    [LocalizationRequired(false)]
    AddDevicesTag,
    [LocalizationRequired(false)]
    DeleteDevicesTag,
    [LocalizationRequired(false)]
    SendPassword,
    [LocalizationRequired(false)]
    Delete,
    [LocalizationRequired(false)]
    AddAssetsTag,
    [LocalizationRequired(false)]
    DeleteAssetsTag,
    [LocalizationRequired(false)]
    CustomDelete,
    [LocalizationRequired(false)]
    CustomNewFolder,
    [LocalizationRequired(false)]
    ExportFromPfx,
    // The documents page's and the asset manager's own actions.
    [LocalizationRequired(false)]
    Rename,
    /// <summary>
    /// Move is 20, one above Rename at 19. Inserting a member anywhere above this point would raise
    /// the value of every member after it by one.
    /// </summary>
    [LocalizationRequired(false)]
    Move,
    [LocalizationRequired(false)]
    Copy,
    [LocalizationRequired(false)]
    NewFolder,
    [LocalizationRequired(false)]
    Tag,
    [LocalizationRequired(false)]
    Assets,
    [LocalizationRequired(false)]
    AssignClients,
    [LocalizationRequired(false)]
    AssignClientGroups,
    [LocalizationRequired(false)]
    AssignClientUsers,
    [LocalizationRequired(false)]
    AssignClientUserGroups,
    [LocalizationRequired(false)]
    AssignLocations,
    [LocalizationRequired(false)]
    AssignLocationGroups,
    [LocalizationRequired(false)]
    SelectAll,
    [LocalizationRequired(false)]
    AddStatus,
    [LocalizationRequired(false)]
    RemoveStatus,
    [LocalizationRequired(false)]
    AddAssetVisibilityGroup,
    [LocalizationRequired(false)]
    EditAssetVisibilityGroup,
    [LocalizationRequired(false)]
    RemoveAssetVisibilityGroup,
    [LocalizationRequired(false)]
    AddAssetVisibilityUser,
    [LocalizationRequired(false)]
    EditAssetVisibilityUser,
    /// <summary>
    /// RemoveAssetVisibilityUser is the last member, with the value 39. The trailing comma after it
    /// lets a new member be added without editing this line.
    /// </summary>
    [LocalizationRequired(false)]
    RemoveAssetVisibilityUser,
}
