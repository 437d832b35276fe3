/*
 * Converts documentation, gallery and privileged-access models from the enterprise server into web
 * portal DTOs, mostly through Mapperly-generated partial methods whose property routing is
 * declared in attributes. Where a target needs custom logic, a private partial Core method leaves
 * that target unmapped and a public wrapper of the same base name does the rest: it returns null
 * for null input, runs the Core copy, then fills the skipped targets, most of them through Safe
 * lambdas. The remaining public partial methods are fully attribute-driven, using the converters
 * named in each Use argument for string, tag and enum fields.
 */
namespace TalleRex.Core.WebPortal.Server.Mapper;
using System;
using System.Linq;
using Riok.Mapperly.Abstractions;
using TalleRex.Base;
using TalleRex.EnterpriseServer.Base.Constants;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.Gallery.Models;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

public static partial class WebMapper
{
    /// <summary>
    /// Builds the tag DTO in two steps: generated copying for the ordinary members, then Text and
    /// TagTypeInt set by hand. A null Name becomes an empty Text rather than null.
    /// </summary>
    public static TagItemModel? ToTagItemModel(DocTag? source)
    {
        if (source == null)
        {
            return null;
        }
        // Source is non-null at this point, so the generated Core mapping yields an object and the
        // assignments below do not dereference null.
        var core = ToTagItemModelCore(source);
        core.Text = Safe(() => source.Name ?? string.Empty);
        core.TagTypeInt = Safe(() => (int)source.Type);
        return core;
    }

    /// <summary>
    /// Text and TagTypeInt are excluded here because the public wrapper sets them. If either were
    /// removed from this list, the generator would try to map it itself, and the wrapper would then
    /// overwrite that result.
    /// </summary>
    [MapperIgnoreTarget(nameof(TagItemModel.Text))]
    [MapperIgnoreTarget(nameof(TagItemModel.TagTypeInt))]
    private static partial TagItemModel? ToTagItemModelCore(DocTag? source);

    /// <summary>
    /// Translates a tag category into the linked item category used by tagged-item lookups. Only
    /// three categories have a counterpart.
    /// </summary>
    public static TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType ToLinkedItemType(DocTagType value)
    {
        switch (value)
        {
            case DocTagType.Contact:
                return TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.Contact;
            case DocTagType.Customer:
                return TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.Customer;
            case DocTagType.Assets:
                return TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.Asset;
            // Every other tag type falls through to None, for example DocTagType.Device, Location,
            // Peer or OrgUser.
            default:
                return TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.None;
        }
    }

    /// <summary>
    /// The source IsPrivate flag is exposed to the web as IsAuthorizationRequired. IsDisabled is
    /// left to the wrapper below because it is computed from another field rather than copied.
    /// </summary>
    [MapProperty(nameof(Certificate.Description), nameof(DocCertificateRow.Description), Use = nameof(StringAsIs))]
    [MapProperty(nameof(Certificate.IsPrivate), nameof(DocCertificateRow.IsAuthorizationRequired))]
    [MapperIgnoreTarget(nameof(DocCertificateRow.IsDisabled))]
    private static partial DocCertificateRow? ToDocCertificateRowCore(Certificate? source);
    public static DocCertificateRow? ToDocCertificateRow(Certificate? source)
    {
        if (source == null)
        {
            return null;
        }
        var core = ToDocCertificateRowCore(source);
        // A certificate counts as disabled exactly when it carries a deletion time. A null
        // DeletedAt gives false, and any timestamp gives true.
        core.IsDisabled = Safe(() => source.DeletedAt != null);
        return core;
    }

    [MapProperty(nameof(Certificate.Description), nameof(DocCertificateEditionModel.Description), Use = nameof(StringAsIs))]
    [MapProperty(nameof(Certificate.Subject), nameof(DocCertificateEditionModel.Subject), Use = nameof(StringAsIs))]
    [MapProperty(nameof(Certificate.SubjectAlternativeNames), nameof(DocCertificateEditionModel.SubjectAlternativeNames), Use = nameof(StringAsIs))]
    [MapProperty(nameof(Certificate.IsPrivate), nameof(DocCertificateEditionModel.IsAuthorizationRequired))]
    [MapProperty(nameof(Certificate.TagItemModels), nameof(DocCertificateEditionModel.Tags), Use = nameof(MapToDocTagArray))]
    [MapProperty(nameof(Certificate.CreatedDate), nameof(DocCertificateEditionModel.CreatedDate))]
    [MapProperty(nameof(Certificate.UpdatedDate), nameof(DocCertificateEditionModel.UpdatedDate))]
    public static partial DocCertificateEditionModel? ToDocCertificateEditionModel(this Certificate? source);
    /// <summary>
    /// Version and RecoveryLevel go through StringAsIs. The timestamps Updated, Enabled, Expires,
    /// Created and NotBefore are copied to the members of the same name.
    /// </summary>
    [MapProperty(nameof(CertificateHistory.Version), nameof(DocCertificateHistory.Version), Use = nameof(StringAsIs))]
    [MapProperty(nameof(CertificateHistory.Updated), nameof(DocCertificateHistory.Updated))] 
    [MapProperty(nameof(CertificateHistory.Enabled), nameof(DocCertificateHistory.Enabled))] 
    [MapProperty(nameof(CertificateHistory.Expires), nameof(DocCertificateHistory.Expires))] 
    [MapProperty(nameof(CertificateHistory.Created), nameof(DocCertificateHistory.Created))] 
    [MapProperty(nameof(CertificateHistory.NotBefore), nameof(DocCertificateHistory.NotBefore))] 
    [MapProperty(nameof(CertificateHistory.RecoveryLevel), nameof(DocCertificateHistory.RecoveryLevel), Use = nameof(StringAsIs))]
    public static partial DocCertificateHistory? ToDocCertificateHistory(CertificateHistory? source);

    /// <summary>
    /// Maps certificate log entries into the shared log DTO, keeping only Id, CreatedDate, Comment
    /// and UserName. The ignored source members (user id, dimensions, entity type and action) are
    /// listed so that the generator accepts leaving them unmapped.
    /// </summary>
    [MapProperty(nameof(CertificatesLog.Id), nameof(DocLog.Id))]
    [MapProperty(nameof(CertificatesLog.CreatedDate), nameof(DocLog.CreatedDate))]
    [MapProperty(nameof(CertificatesLog.Comment), nameof(DocLog.Comment))]
    [MapProperty(nameof(CertificatesLog.UserName), nameof(DocLog.UserName))]
    [MapperIgnoreSource(nameof(CertificatesLog.UserId))]
    [MapperIgnoreSource(nameof(CertificatesLog.Height))]
    [MapperIgnoreSource(nameof(CertificatesLog.Width))]
    [MapperIgnoreSource(nameof(CertificatesLog.LogEntityType))]
    [MapperIgnoreSource(nameof(CertificatesLog.Action))]
    public static partial DocLog? ToDocLog(CertificatesLog? source);

    /// <summary>
    /// Row form of a note: NoteText feeds Note, and IsPrivate feeds IsAuthorizationRequired,
    /// matching the certificate row convention.
    /// </summary>
    [MapProperty(nameof(Note.NoteText), nameof(DocNoteRow.Note), Use = nameof(StringAsIs))]
    [MapProperty(nameof(Note.IsPrivate), nameof(DocNoteRow.IsAuthorizationRequired))]

    public static partial DocNoteRow? ToDocNoteRow(Note? source);

    /// <summary>
    /// Edition form of a note, adding tags through MapToDocTagArray and the creation and update
    /// dates to the fields that the row form carries.
    /// </summary>
    [MapProperty(nameof(Note.NoteText), nameof(DocNoteEditionModel.Note), Use = nameof(StringAsIs))]
    [MapProperty(nameof(Note.IsPrivate), nameof(DocNoteEditionModel.IsAuthorizationRequired))]
    [MapProperty(nameof(Note.TagItemModels), nameof(DocNoteEditionModel.Tags), Use = nameof(MapToDocTagArray))]
    [MapProperty(nameof(Note.CreatedDate), nameof(DocNoteEditionModel.CreatedDate))]
    [MapProperty(nameof(Note.UpdatedDate), nameof(DocNoteEditionModel.UpdatedDate))]
    public static partial DocNoteEditionModel? ToDocNoteEditionModel(Note? source);
    [MapProperty(nameof(NotesLog.Id), nameof(DocLog.Id))]
    [MapProperty(nameof(NotesLog.CreatedDate), nameof(DocLog.CreatedDate))]
    [MapProperty(nameof(NotesLog.Comment), nameof(DocLog.Comment))]
    [MapProperty(nameof(NotesLog.UserName), nameof(DocLog.UserName))]
    [MapperIgnoreSource(nameof(NotesLog.UserId))]
    [MapperIgnoreSource(nameof(NotesLog.Height))]
    [MapperIgnoreSource(nameof(NotesLog.Width))]
    [MapperIgnoreSource(nameof(NotesLog.LogEntityType))]
    [MapperIgnoreSource(nameof(NotesLog.Action))]
    public static partial DocLog? ToDocLog(NotesLog? source);

    /// <summary>
    /// Label selects the tag type, Value becomes the name and Key, the tagged item's id, the Id.
    /// </summary>
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModelTag.Label), nameof(DocTag.Type), Use = nameof(ToDocTagType))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModelTag.Value), nameof(DocTag.Name))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModelTag.Key), nameof(DocTag.Id))]
    public static partial DocTag? ToDocTag(ConfirmModelTag? source);

    /// <summary>
    /// Copies an access confirmation request for display. The ID and Password members are skipped
    /// on both sides, so the target Id, Password and IsTokenDownloadAllowed keep their default
    /// values. Tags use MapToDocTagArray1, which is a different converter from the one used for
    /// certificates and notes.
    /// </summary>
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.AccessRequestUser), nameof(DocConfirmModel.User), Use = nameof(StringAsIs))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.TypeOfViewItem), nameof(DocConfirmModel.Type), Use = nameof(StringAsIs))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.ItemOwner), nameof(DocConfirmModel.Owner), Use = nameof(StringAsIs))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.ItemValue), nameof(DocConfirmModel.Value), Use = nameof(StringAsIs))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.Tags), nameof(DocConfirmModel.Tags), Use = nameof(MapToDocTagArray1))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.Comment), nameof(DocConfirmModel.Comment), Use = nameof(StringAsIs))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.IPAddress), nameof(DocConfirmModel.IPAddress), Use = nameof(StringAsIs))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.IsExpired), nameof(DocConfirmModel.IsExpired))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.ReviewedAt), nameof(DocConfirmModel.ReviewedAt))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.ReviewedBy), nameof(DocConfirmModel.ReviewedBy))]
    [Riok.Mapperly.Abstractions.MapProperty(nameof(ConfirmModel.ReviewedResult), nameof(DocConfirmModel.ReviewedResult))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(ConfirmModel.ID))]
    [Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(ConfirmModel.Password))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(DocConfirmModel.Id))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(DocConfirmModel.Password))]
    [Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(DocConfirmModel.IsTokenDownloadAllowed))]
    public static partial DocConfirmModel? ToDocConfirmModel(ConfirmModel? source);

    /// <summary>
    /// Generated copy of an album. Search, selection, count, sharing, bookmark, ownership, tag and
    /// date members of the view model are not carried over. ExternalPath is not excluded, so it is
    /// copied as is here and then replaced by the wrapper.
    /// </summary>
    [MapProperty(nameof(GalleryAlbumViewModel.IsPrivate), nameof(DocGalleryAlbum.IsAuthorizationRequired))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.SearchString))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.IsSelectedAlbum))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.AllAlbumsCount))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.AllAlbumsCountValue))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.IsShared))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.Shares))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.IsBookmark))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.IsOwner))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.TagItemModels))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.CreatedDate))]
    [MapperIgnoreSource(nameof(GalleryAlbumViewModel.UpdatedDate))]
    private static partial DocGalleryAlbum? ToDocGalleryAlbumCore(GalleryAlbumViewModel? source);
    public static DocGalleryAlbum? ToDocGalleryAlbum(GalleryAlbumViewModel? source)
    {
        if (source == null)
        {
            return null;
        }
        var core = ToDocGalleryAlbumCore(source);
        // Overwrites the raw path copied by Core with the result of BuildPhotoProxyUrl, so callers
        // receive that value rather than the stored one.
        core.ExternalPath = Safe(() => BuildPhotoProxyUrl(source.ExternalPath));
        return core;
    }

    /// <summary>
    /// Image mapping. Here ExternalPath is excluded on the source side, so Core never copies it and
    /// the wrapper alone sets it. ImageTags is also excluded because the wrapper flattens it into
    /// Tags.
    /// </summary>
    [MapProperty(nameof(GalleryAlbumImageViewModel.DateOfCreation), nameof(DocGalleryImage.DateOfCreation))]
    [MapProperty(nameof(GalleryAlbumImageViewModel.Title), nameof(DocGalleryImage.Title))]
    [MapProperty(nameof(GalleryAlbumImageViewModel.IdDocument), nameof(DocGalleryImage.IdDocument))]
    [MapProperty(nameof(GalleryAlbumImageViewModel.Hashtags), nameof(DocGalleryImage.Hashtags))]
    [MapProperty(nameof(GalleryAlbumImageViewModel.IsMainImage), nameof(DocGalleryImage.IsMainImage))]
    [MapperIgnoreSource(nameof(GalleryAlbumImageViewModel.SearchString))]
    [MapperIgnoreSource(nameof(GalleryAlbumImageViewModel.IndexOfItem))]
    [MapperIgnoreSource(nameof(GalleryAlbumImageViewModel.ImageTags))]
    [MapperIgnoreSource(nameof(GalleryAlbumImageViewModel.ExternalPath))]
    private static partial DocGalleryImage? ToDocGalleryImageCore(GalleryAlbumImageViewModel? source);

    public static DocGalleryImage? ToDocGalleryImage(GalleryAlbumImageViewModel? source)
    {
        if (source == null)
        {
            return null;
        }
        var core = ToDocGalleryImageCore(source);
        // Same path treatment as albums: the image's ExternalPath goes through BuildPhotoProxyUrl.
        core.ExternalPath = Safe(() => BuildPhotoProxyUrl(source.ExternalPath));
        // Flattens the four tag selections into one DocTag array in this order: devices, users,
        // locations, assets. Each ItemId is cast to int. A user tag becomes Peer only when its
        // TagType equals "PeerAccess" under case-sensitive ordinal comparison, so "peeraccess"
        // yields OrgUser. Union drops entries that DocTag's own equality treats as equal, so
        // whether two tags with matching fields collapse depends on how DocTag defines equality.
        core.Tags = Safe(() => source.ImageTags.SelectedDevicesTags.Select(item => new DocTag
            {
                Type = DocTagType.Device,
                Id = (int)item.ItemId,
                Name = item.ItemName
            }
        ).Union(
            source.ImageTags.SelectedUsersTags.Select(item => new DocTag
                {
                    Type = item.TagType == "PeerAccess" ? DocTagType.Peer : DocTagType.OrgUser,
                    Id = (int)item.ItemId,
                    Name = item.ItemName
                }
            )
        ).Union(
            source.ImageTags.SelectedLocationsTags.Select(item => new DocTag
                {
                    Type = DocTagType.Location,
                    Id = (int)item.ItemId,
                    Name = item.ItemName
                }
            )
        ).Union(
            source.ImageTags.SelectedAssetsTags.Select(item => new DocTag
                {
                    Type = DocTagType.Assets,
                    Id = (int)item.ItemId,
                    Name = item.ItemName
                }
            )
        ).ToArray());
        // Tags stays empty of the Core value because Core has no source member to fill it from.
        return core;
    }

    /// <summary>
    /// The five targets listed here are derived values, and all of them are set in the wrapper
    /// after Core runs.
    /// </summary>
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.UpdatedBy))]
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.GroupInfo))]
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.AccessStatus))]
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.RequestType))]
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.CurrentAccessStatus))]
    private static partial PamRequestHistoryRow? ToPamRequestHistoryRowCore(AccessRequestHistoryItem? source);
    /// <summary>
    /// Builds a history row, then applies AfterMap, which can overwrite GroupInfo, Requested and
    /// UpdatedBy depending on whether the item is privileged access.
    /// </summary>
    public static PamRequestHistoryRow? ToPamRequestHistoryRow(AccessRequestHistoryItem? source)
    {
        if (source == null)
        {
            return null;
        }
        var core = ToPamRequestHistoryRowCore(source);
        // RequestType is a direct numeric cast into the UI enum, so both enums must keep matching
        // underlying values.
        core.RequestType = Safe(() => (AccessRequestTypeUi)source.RequestType);
        // AccessStatus and CurrentAccessStatus both come from the same Status value, through two
        // different status mappers.
        core.AccessStatus = Safe(() => MapPamRequestStatus(source.Status));
        core.CurrentAccessStatus = Safe(() => MapPamAccessStatusUi(source.Status));
        // GroupInfo and UpdatedBy are assigned directly, without Safe, unlike the fields above.
        core.GroupInfo = PamGroupInfo(source);
        core.UpdatedBy = PamUpdatedBy(source);
        // Must stay last. AfterMap replaces GroupInfo and UpdatedBy for non-privileged items, so
        // running it earlier would let the PamGroupInfo and PamUpdatedBy results stand.
        AfterMap(source, core);
        return core;

        // For privileged access, Requested shows the group info and the earlier GroupInfo and
        // UpdatedBy values are kept. Otherwise, the group is cleared and the item name is shown.
        void AfterMap(AccessRequestHistoryItem item, PamRequestHistoryRow dest)
        {
            if (item.IsPrivilegedAccess)
            {
                dest.Requested = PamGroupInfo(item);
                return;
            }
            // Non-privileged requests have no group, so GroupInfo is reset to null even though
            // PamGroupInfo already produced a value.
            dest.GroupInfo = null;
            dest.Requested = item.ItemName;
            // Three cases: an empty or null username gives an empty string; a username U with no
            // email gives U; a username U with email E gives "U (E)". An email without a username
            // is never shown.
            dest.UpdatedBy = string.IsNullOrEmpty(item.UpdatedByUsername)
                ? string.Empty
                : string.IsNullOrEmpty(item.UpdatedByEmail)
                    ? item.UpdatedByUsername
                    : item.UpdatedByUsername + " (" + item.UpdatedByEmail + ")";
        }
    }

    /// <summary>
    /// Same row type built from the extended request. RequestType is excluded on both sides and set
    /// in the wrapper. GroupInfo is not excluded here, so any value Core copies is overwritten by
    /// the wrapper.
    /// </summary>
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.UpdatedBy))]
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.AccessStatus))]
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.CurrentAccessStatus))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.CustomerEmail))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.UpdatedByUserId))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.UpdatedByEmail))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.UserType))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.AssignedToUsername))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.AssignedToUserId))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.AssignedToUserEmail))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.UpdatedDateString))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.CreatedDateGeneric))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.RequestTypeString))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.AssetId))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.ItemName))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.RequestType))]
    [MapperIgnoreTarget(nameof(PamRequestHistoryRow.RequestType))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.ShadowGroupId))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.ShadowGroupDisplayName))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.ShadowGroupDescription))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.ShadowGroupVmx01Id))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.ShadowGroupVmx01ManagedName))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.Customer))]
    [MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestExtended.AccessUser))]
    private static partial PamRequestHistoryRow? ToPamRequestHistoryRowCore(PrivilegedAccessManagementRequestExtended? source);
    /// <summary>
    /// Mirrors the history-item overload, but has no AfterMap step. Requested is therefore not set
    /// by this wrapper, and GroupInfo and UpdatedBy always keep the PamGroupInfo and PamUpdatedBy
    /// results.
    /// </summary>
    public static PamRequestHistoryRow? ToPamRequestHistoryRow(PrivilegedAccessManagementRequestExtended? source)
    {
        if (source == null)
        {
            return null;
        }
        var core = ToPamRequestHistoryRowCore(source);
        // Same direct numeric enum cast as the other overload, so the same requirement that enum
        // values match applies.
        core.RequestType = Safe(() => (AccessRequestTypeUi)source.RequestType);
        core.AccessStatus = Safe(() => MapPamRequestStatus(source.Status));
        core.CurrentAccessStatus = Safe(() => MapPamAccessStatusUi(source.Status));
        // PamGroupInfo and PamUpdatedBy are called with this source type as well, so they accept
        // both request shapes.
        core.GroupInfo = PamGroupInfo(source);
        core.UpdatedBy = PamUpdatedBy(source);
        return core;
    }

    /// <summary>
    /// Flattens the nested access user into the row through the prefixed AccessUser fields.
    /// Username maps to UserName and PAMIdentity keeps its name. The AccessUser object itself is
    /// ignored.
    /// </summary>
    [MapProperty(nameof(PrivilegedAccessManagementRequestHistoryExtended.AccessUserId), nameof(PamUserActionsHistoryRow.AccessUserId))]
    [MapProperty(nameof(PrivilegedAccessManagementRequestHistoryExtended.AccessUserUsername), nameof(PamUserActionsHistoryRow.UserName))]
    [MapProperty(nameof(PrivilegedAccessManagementRequestHistoryExtended.AccessUserEmail), nameof(PamUserActionsHistoryRow.Email))]
    [MapProperty(nameof(PrivilegedAccessManagementRequestHistoryExtended.AccessUserPAMIdentity), nameof(PamUserActionsHistoryRow.PAMIdentity))]
[MapperIgnoreSource(nameof(PrivilegedAccessManagementRequestHistoryExtended.AccessUser))]
    public static partial PamUserActionsHistoryRow? ToPamUserActionsHistoryRow(PrivilegedAccessManagementRequestHistoryExtended? source);
}
