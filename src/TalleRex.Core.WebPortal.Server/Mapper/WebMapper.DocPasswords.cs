/*
 * Converts between server-side provider and enterprise models and the web portal DTOs for Office
 * 365 tenant profiles and addresses, Azure resources, application pools, Teams channel documents,
 * documentation passwords and tags. Most methods are partial declarations whose bodies Mapperly
 * generates from their attributes. Where a target field needs a computed value, a private partial
 * Core method does the generated copy and a public hand-written wrapper returns null for null
 * input, runs Core, then sets the remaining field through Safe. Methods marked UserMapping are
 * picked up by the generator wherever generated code needs that same type conversion, and Default
 * = true makes one the preferred choice for its type pair.
 */
namespace TalleRex.Core.WebPortal.Server.Mapper;

using Riok.Mapperly.Abstractions;
using System.Linq;

/// <summary>
/// Class that has all mapping methods
/// </summary>
public static partial class WebMapper
{
    //
    // O365
    //

    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile.MixedEmailAddresses))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile.TenantId))]
    private static partial Dto.Organizations.Azure.AzureSettings.TenantProfileUi ToTenantProfileUiCore(Providers.Base.MicrosoftOnlineServices.Office365.O365Profile source);

    /// <summary>
    /// Wrapper around the generated copy: Core fills every matching property except
    /// MixedEmailAddresses and TenantId, and Type is then assigned here because no source property
    /// supplies it.
    /// </summary>
    public static Dto.Organizations.Azure.AzureSettings.TenantProfileUi ToTenantProfileUi(this Providers.Base.MicrosoftOnlineServices.Office365.O365Profile source)
    {
        // Null input yields null without calling the generated copy.
        if (source is null)
            return null;

        var profile = ToTenantProfileUiCore(source);
        // Every mapped profile gets the same constant Type, whatever the source holds.
        profile.Type = Safe(() => "organization");
        return profile;
    }

    /// <summary>
    /// MixedEmailAddresses and TenantId are not filled from the DTO, so they keep whatever the
    /// O365Profile constructor gives them; a profile mapped to the UI and back loses both.
    /// </summary>
    [MapperIgnoreTarget(nameof(Providers.Base.MicrosoftOnlineServices.Office365.O365Profile.MixedEmailAddresses))]
    [MapperIgnoreTarget(nameof(Providers.Base.MicrosoftOnlineServices.Office365.O365Profile.TenantId))]
    public static partial Providers.Base.MicrosoftOnlineServices.Office365.O365Profile ToO365Profile(this Dto.Organizations.Azure.AzureSettings.TenantProfileUi source);

    /// <summary>
    /// The address Type is dropped on the way to the UI and is restored by no step here.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Address.Type))]
    private static partial Dto.Organizations.Azure.AzureSettings.TenantAddressUi ToTenantAddressUiCore(Providers.Base.MicrosoftOnlineServices.Office365.O365Address source);

    /// <summary>
    /// UserMapping lets generated mappers reuse this wrapper wherever they must turn an O365Address
    /// into a TenantAddressUi, so the null guard and the Country conversion apply there too.
    /// </summary>
    [UserMapping]
    public static Dto.Organizations.Azure.AzureSettings.TenantAddressUi ToTenantAddressUi(Providers.Base.MicrosoftOnlineServices.Office365.O365Address source)
    {
        if (source is null)
            return null;

        var address = ToTenantAddressUiCore(source);
        // The plain country code is wrapped into a CountryUi with only Code set, e.g. Country "US"
        // becomes CountryUi { Code = "US" }; other CountryUi members keep their defaults.
        address.Country = Safe(() => new Dto.Shared.Address.CountryUi { Code = source.Country });

        return address;
    }


    /// <summary>
    /// Reverse of the address wrapper: the nested Country.Code is flattened back into the string
    /// Country, so CountryUi { Code = "US" } gives Country "US", and Type is left unset.
    /// </summary>
    [MapperIgnoreTarget(nameof(Providers.Base.MicrosoftOnlineServices.Office365.O365Address.Type))]
    [MapProperty(new[] { nameof(Dto.Organizations.Azure.AzureSettings.TenantAddressUi.Country), nameof(Dto.Shared.Address.CountryUi.Code) }, nameof(Providers.Base.MicrosoftOnlineServices.Office365.O365Address.Country))]
    public static partial Providers.Base.MicrosoftOnlineServices.Office365.O365Address ToO365Address(Dto.Organizations.Azure.AzureSettings.TenantAddressUi source);


    /// <summary>
    /// Generated property-for-property copy by matching names.
    /// </summary>
    public static partial Dto.Settings.Policies.Azure.AipLabelUi ToAipLabelUi(EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection.AipLabel source);

    public static partial Dto.Azure.AzureResourceUi ToAzureResourceUi(Providers.Base.MicrosoftOnlineServices.AzureRM.AzureResource source);


    /// <summary>
    /// Generated copy of the application pool user data into its UI model.
    /// </summary>
    public static partial Dto.Database.ApplicationPoolUserInfoUi ToApplicationPoolUserInfoUi(EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo source);

    /// <summary>
    /// The listed pool settings are never set from the UI model, so they keep the
    /// ApplicationPoolUserInfo constructor defaults; a value mapped to the UI and back loses them.
    /// </summary>
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.AspCompatibilityEnabled))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.AutoShutdownExe))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.AutoShutdownParams))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.DisableOverlappedRecycle))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.DisablePageHeapFlags))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.Enable32BitAppOnWin64))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.IdleTimeout))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.LoadUserProfile))]
    [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo.OrgId))]
    public static partial EnterpriseServer.Base.ApplicationPool.ApplicationPoolUserInfo ToApplicationPoolUserInfo(Dto.Database.ApplicationPoolUserInfoUi source);

    /// <summary>
    /// Generated enum-to-enum conversion between the DTO and enterprise sort directions.
    /// </summary>
    public static partial EnterpriseServer.Base.Common.OrderDirection ToOrderDirection(Dto.Common.OrderDirection source);

    //
    // TEAM CHANNELS documents
    //
    public static partial Dto.Documentation.Documents.TeamChannelDocumentUi ToTeamChannelDocumentUi(this EnterpriseServer.Base.Documentation.Documents.TeamChannelDocumentExt source);

    /// <summary>
    /// Generated enum conversions in both directions for the drive item conflict behaviour,
    /// followed by the filter conversion used for paged document queries.
    /// </summary>
    public static partial Dto.Documentation.Documents.DriveItemConflictBehaviorUi ToDriveItemConflictBehaviorUi(Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.DriveItemConflictBehavior source);
    public static partial Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.DriveItemConflictBehavior ToDriveItemConflictBehavior(Dto.Documentation.Documents.DriveItemConflictBehaviorUi source);
    public static partial Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.DocumentsTablePagedFilter ToDocumentsTablePagedFilter(this Dto.Documentation.Documents.DocumentsTablePagedFilter source);

    /// <summary>
    /// Dispatches on the runtime type of a base TeamChannelDocument. Null maps to null, a
    /// TeamChannelDocumentExt goes through the generated ToTeamChannelDocumentUi, and any other
    /// subtype throws InvalidOperationException naming that subtype, so a new subtype needs its own
    /// arm here.
    /// </summary>
    private static Dto.Documentation.Documents.TeamChannelDocumentUi ToTeamChannelDocumentUiByRuntimeType(Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.TeamChannelDocument source) => source switch
    {
        null => null,
        EnterpriseServer.Base.Documentation.Documents.TeamChannelDocumentExt te => ToTeamChannelDocumentUi(te),
        _ => throw new InvalidOperationException($"No mapping from {source.GetType().Name} to {nameof(Dto.Documentation.Documents.TeamChannelDocumentUi)}."),
    };

    /// <summary>
    /// Generated conversion of a paged document result into the UI's generic paged container; how
    /// each item is converted is chosen by the generator.
    /// </summary>
    public static partial Dto.Common.TablePagedDataUi<Dto.Documentation.Documents.TeamChannelDocumentUi> ToTablePagedDataUiTeamChannelDocumentUi(this Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments.TeamChannelDocumentsPaged source);

    //
    // PASSWORDS
    //

    public static Dto.Documentation.DocRowAccessType ToDocRowAccessType(EnterpriseServer.Base.Documentation.Access.AccessStatus value) => value switch
    {
        EnterpriseServer.Base.Documentation.Access.AccessStatus.Granted => Dto.Documentation.DocRowAccessType.HasAccess,
        EnterpriseServer.Base.Documentation.Access.AccessStatus.RequestPending => Dto.Documentation.DocRowAccessType.RequestSent,
        _ => Dto.Documentation.DocRowAccessType.NoAccess,
    };

    /// <summary>
    /// Core copy for access items: AccessUserId becomes UserId and AccessUserFullName becomes
    /// UserName, all listed fields are skipped, and Period and StartDate are set by the wrapper
    /// below.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.Accessed))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.AccountId))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.Id))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.IsExpired))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.OrgId))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.PasswordAccessExpiration))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.PasswordId))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.SettedAccessAvailable))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.StartDate))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.ViewAvaialbleHours))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.AccessUserId), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocAccessItem.UserId))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.Access.AccessItem.AccessUserFullName), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocAccessItem.UserName))]
    private static partial Dto.Documentation.DocAccessItem ToDocAccessItemCore(EnterpriseServer.Base.Documentation.Access.AccessItem source);

    /// <summary>
    /// Wrapper that derives the access period and start date that the generated copy cannot.
    /// </summary>
    public static Dto.Documentation.DocAccessItem ToDocAccessItem(EnterpriseServer.Base.Documentation.Access.AccessItem source)
    {
        if (source is null)
            return null;

        var docAccesItem = ToDocAccessItemCore(source);
        // The hour count is cast to DocAccessPeriod by numeric value, so the enum's underlying
        // values must equal hour counts; e.g. 24 gives the member whose value is 24, and a null
        // count becomes (DocAccessPeriod)(-1).
        docAccesItem.Period = Safe(() => (Dto.Documentation.DocAccessPeriod)(source.ViewAvaialbleHours ?? -1));
        // StartDate comes from SettedAccessAvailable, not from the source's own StartDate, which
        // Core ignores; a null value becomes DateTime.MinValue.
        docAccesItem.StartDate = Safe(() => source.SettedAccessAvailable ?? DateTime.MinValue);
        return docAccesItem;
    }

    /// <summary>
    /// Core copy for password table rows: the stored Value, Username, Url, user and audit fields
    /// are not copied into the row, IsPrivate becomes IsAuthorizationRequired, and IsDisabled is
    /// set by the wrapper below.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.CreatedAt))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.DeletedAt))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.IsMfa))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.Url))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.User))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.UserId))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.Username))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.Value))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.Version))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.IsPrivate), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordRow.IsAuthorizationRequired))]
    private static partial Dto.Documentation.Passwords.DocPasswordRow ToDocPasswordRowCore(EnterpriseServer.Base.Documentation.Passwords.Password source);

    /// <summary>
    /// Default = true makes the generator use this wrapper for every Password to DocPasswordRow
    /// conversion it needs, such as inside collections, so the null guard and IsDisabled apply
    /// there too.
    /// </summary>
    [UserMapping(Default = true)]
    public static Dto.Documentation.Passwords.DocPasswordRow ToDocPasswordRow(EnterpriseServer.Base.Documentation.Passwords.Password source)
    {
        if (source is null)
            return null;

        var docPasswordRow = ToDocPasswordRowCore(source);
        // A row is disabled exactly when DeletedAt has a value; e.g. a null DeletedAt gives
        // IsDisabled false.
        docPasswordRow.IsDisabled = Safe(() => source.DeletedAt != null);
        return docPasswordRow;
    }

    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.Value), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordEditionModel.Password))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.IsPrivate), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordEditionModel.IsAuthorizationRequired))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.Passwords.Password.TagItemModels), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordEditionModel.Tags))]
    [UserMapping(Default = true)]
    public static partial Dto.Documentation.Passwords.DocPasswordEditionModel ToDocPasswordEditionModel(EnterpriseServer.Base.Documentation.Passwords.Password source);

    /// <summary>
    /// Generated copies of password history entries and password log entries into their UI models.
    /// </summary>
    public static partial Dto.Documentation.Passwords.DocPasswordHistory ToDocPasswordHistory(EnterpriseServer.Base.Documentation.Passwords.PasswordHistory source);
    public static partial Dto.Documentation.DocLog ToDocLog(EnterpriseServer.Base.Documentation.Passwords.PasswordsLog source);

    /// <summary>
    /// PasswordsReset is not carried into the UI view model.
    /// </summary>
    [MapperIgnoreSource(nameof(EnterpriseServer.Base.System.PasswordsListViewModel.PasswordsReset))]
    public static partial Dto.Documentation.Passwords.PasswordsListViewModelUi ToPasswordsListViewModelUi(this EnterpriseServer.Base.System.PasswordsListViewModel source);

    /// <summary>
    /// Generated copy of a single password access token row into a list view item.
    /// </summary>
    public static partial Dto.Documentation.Passwords.PasswordsListViewItem ToPasswordsListViewItem(EnterpriseServer.Base.System.PasswordsAccessTokenViewDbModel source);

    /// <summary>
    /// Generated copies for password manager buttons and share history entries.
    /// </summary>
    public static partial Dto.Documentation.Passwords.PasswordManagerButtonUi ToPasswordManagerButtonUi(this EnterpriseServer.Base.Documentation.Passwords.PasswordManagerButton source);

    public static partial Dto.Documentation.Passwords.PasswordShareHistoryUi ToPasswordShareHistoryUi(EnterpriseServer.Base.Documentation.Passwords.PasswordShareHistory source);


    //
    // TAGS
    //

    [MapEnumValue(EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.GalleryAlbum, Dto.Documentation.DocItemType.Gallery)]
    [MapEnumValue(EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.AssetManager, Dto.Documentation.DocItemType.Asset)]
    [MapperIgnoreSourceValue(EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.Asset)] // the same value as AssetManager
    public static partial Dto.Documentation.DocItemType ToDocItemType(EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType source);
    /// <summary>
    /// Users maps to OrgUser and Devices to Device explicitly; every other TagType member relies on
    /// Mapperly's default enum matching.
    /// </summary>
    [MapEnumValue(EnterpriseServer.Base.Documentation.Tags.TagType.Users, Dto.Documentation.DocTagType.OrgUser)]
    [MapEnumValue(EnterpriseServer.Base.Documentation.Tags.TagType.Devices, Dto.Documentation.DocTagType.Device)]
    public static partial Dto.Documentation.DocTagType ToDocTagType(EnterpriseServer.Base.Documentation.Tags.TagType source);
    /// <summary>
    /// Generated reverse conversion from the UI tag type, with no explicit value pairs.
    /// </summary>
    public static partial EnterpriseServer.Base.Documentation.Tags.TagType ToTagType(this Dto.Documentation.DocTagType source);
    /// <summary>
    /// Nullable overload: a null tag type becomes TagType.Remote, while any other value is
    /// unwrapped and passed to the non-nullable ToTagType.
    /// </summary>
    public static EnterpriseServer.Base.Documentation.Tags.TagType ToTagType(this Dto.Documentation.DocTagType? source)
        => source is not null ? ToTagType((Dto.Documentation.DocTagType)source) : EnterpriseServer.Base.Documentation.Tags.TagType.Remote;

    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem.TagTypeName), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocTag.Name))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem.TagTypeId), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocTag.Id))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem.TagType), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocTag.Type),
        Use = nameof(WebMapper.ToDocTagType))]
    public static partial Dto.Documentation.DocTag ToDocTag(EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem source);


    /// <summary>
    /// Reverse of the tagged item mapping: Name, Id and Type go back to TagTypeName, TagTypeId and
    /// TagType, with the enum conversion chosen by the generator.
    /// </summary>
    [MapProperty(source: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocTag.Type), target: nameof(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem.TagType))]
    [MapProperty(source: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocTag.Id), target: nameof(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem.TagTypeId))]
    [MapProperty(source: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocTag.Name), target: nameof(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem.TagTypeName))]
    public static partial TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem ToTaggedItem(TalleRex.Core.WebPortal.Dto.Documentation.DocTag source);

    /// <summary>
    /// Core copy for tag picker items: Text becomes Name, Id stays Id, Selected is dropped, and
    /// Type is set by the wrapper below.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Documentation.Tags.TagItemModel.Selected))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.Tags.TagItemModel.Text), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocTag.Name))]
    [MapProperty(source: nameof(TalleRex.EnterpriseServer.Base.Documentation.Tags.TagItemModel.Id), target: nameof(TalleRex.Core.WebPortal.Dto.Documentation.DocTag.Id))]
    private static partial Dto.Documentation.DocTag ToDocTagCore(EnterpriseServer.Base.Documentation.Tags.TagItemModel source);

    /// <summary>
    /// Default = true makes this the generator's choice for TagItemModel to DocTag, including for
    /// the Tags list of the password edit model.
    /// </summary>
    [UserMapping(Default = true)]
    public static Dto.Documentation.DocTag ToDocTag(EnterpriseServer.Base.Documentation.Tags.TagItemModel source)
    {
        if (source is null)
            return null;

        var docTag = ToDocTagCore(source);
        docTag.Type = Safe(() => ToDocTagType(source.TagType));
        return docTag;
    }
}
