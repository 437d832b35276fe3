/*
 * Lists bulk actions on gallery images, with None as the zero value and default. Every other
 * member is marked LocalizationRequired(false) from JetBrains.Annotations, telling that analyzer
 * its name is not text needing translation.
 */
using JetBrains.Annotations;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;

public enum ImagesActionType
{
    None,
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
    ChangeAlbum,
    [LocalizationRequired(false)]
    Delete,
    [LocalizationRequired(false)]
    AddAssetsTag,
    [LocalizationRequired(false)]
    DeleteAssetsTag,
}
