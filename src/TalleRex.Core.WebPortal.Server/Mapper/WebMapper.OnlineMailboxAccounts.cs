/*
 * Maps Exchange Online mailbox data from the provider layer to web DTOs and back between table and
 * account shapes. The delegation conversion is written by hand: it runs the Mapperly-generated
 * core mapping first, then replaces the four permission lists. The folder-access lists read the
 * mailboxes the core mapping already filled in. Every other method here is a partial declaration
 * whose body Mapperly generates from its attributes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Loader;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using Riok.Mapperly.Abstractions;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Mapping configuration for Base-to-Dto conversions.
/// 
/// Use this class to:
/// - Map email delegation access results to response Dtos
/// - Convert Base mailbox items for API responses
/// </summary>
public static partial class WebMapper
{
    /// <summary>
    /// Returns null for a null source. A null permission list on the source becomes an empty array,
    /// not null, so callers can enumerate each list directly.
    /// </summary>
    public static ExchangeOnlineMailboxDelegationUi? ToExchangeOnlineMailboxDelegationUi(ExchangeOnlineMailboxDelegation? source)
    {
        if (source is null) return null;

        // This must run before the lists below are built, because the folder-access lookup reads
        // target.Mailboxes.
        var target = ToExchangeOnlineMailboxDelegationUiCore(source);
        // A send-as entry carries only a trustee string, so that one value fills Id, DisplayName
        // and PrimaryEmailAddress alike.
        target.SendAsUsers = Safe(() => source.SendAsUsers is null
            ? Array.Empty<ExchangeOnlineAccountUi>()
            : source.SendAsUsers.Select(x => new ExchangeOnlineAccountUi { Id = x.Trustee, DisplayName = x.Trustee, PrimaryEmailAddress = x.Trustee }).ToArray());

        // Full-access entries do the same with their User string.
        target.FullAccessUsers = Safe(() => source.FullAccessUsers is null
            ? Array.Empty<ExchangeOnlineAccountUi>()
            : source.FullAccessUsers.Select(x => new ExchangeOnlineAccountUi { Id = x.User, DisplayName = x.User, PrimaryEmailAddress = x.User }).ToArray());

        // Calendar and contacts entries go through the local function below. It takes the first
        // mailbox whose display name matches exactly, and leaves the email null if none matches or
        // Mailboxes is null. It parses rights ignoring case and falls back to None when the text
        // names no known value.
        target.CalendarAccessUsers = Safe(() => source.CalendarAccessUsers is null
            ? Array.Empty<ExchangeOnlineAccountUi>()
            : source.CalendarAccessUsers.Select(ToFolderAccessUserUi).ToArray());

        target.ContactsAccessUsers = Safe(() => source.ContactsAccessUsers is null
            ? Array.Empty<ExchangeOnlineAccountUi>()
            : source.ContactsAccessUsers.Select(ToFolderAccessUserUi).ToArray());

        return target;

        // A folder entry names its user by display name, as the mailbox list does, and its rights by role name.
        ExchangeOnlineAccountUi ToFolderAccessUserUi(ExchangeOnlineMailboxFolderAccessItem x) => new ExchangeOnlineAccountUi
        {
            Id = x.User,
            DisplayName = x.User,
            PrimaryEmailAddress = target.Mailboxes?.FirstOrDefault(m => m.DisplayName == x.User)?.PrimaryEmailAddress,
            PublicFolderPermission = Enum.TryParse(x.AccessRights, true, out PublicFolderPermissionType permission) ? permission : PublicFolderPermissionType.None
        };
    }

    /// <summary>
    /// The listed target properties are skipped by the generated code, so they keep their default
    /// values after mapping.
    /// </summary>
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.MailboxType))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.CreateRetentionArchive))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.IsShared))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.IsLicensed))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.IsInactiveMailbox))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.IsModerated))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.SharingPolicy))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.PoliciesText))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.StatusesText))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.AdminDisplayLabel))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxTableItem.SelectedByDefaultInGrid))]
    public static partial ExchangeOnlineMailboxTableItem? ToExchangeOnlineMailboxTableItem(ExchangeOnlineAccountUi? source);

    /// <summary>
    /// Default = true makes this the conversion Mapperly picks wherever it needs this pair of
    /// types. The single User value is copied into all three account fields.
    /// </summary>
    [UserMapping(Default = true)]
    [MapProperty(nameof(ExchangeOnlineMailboxSendOnBehalfItem.User), nameof(ExchangeOnlineAccountUi.Id))]
    [MapProperty(nameof(ExchangeOnlineMailboxSendOnBehalfItem.User), nameof(ExchangeOnlineAccountUi.PrimaryEmailAddress))]
    [MapProperty(nameof(ExchangeOnlineMailboxSendOnBehalfItem.User), nameof(ExchangeOnlineAccountUi.DisplayName))]
    public static partial ExchangeOnlineAccountUi? ToExchangeOnlineAccountUi(ExchangeOnlineMailboxSendOnBehalfItem? source);

    /// <summary>
    /// Id takes the primary email address; PermissionItems and SelectedByDefault stay unset.
    /// </summary>
    [MapperIgnoreTarget(nameof(ExchangeOnlineAccountUi.PermissionItems))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineAccountUi.SelectedByDefault))]
    [MapProperty(nameof(ExchangeOnlineMailboxTableItem.PrimaryEmailAddress), nameof(ExchangeOnlineAccountUi.Id))]
    public static partial ExchangeOnlineAccountUi? ToExchangeOnlineAccountUi(this ExchangeOnlineMailboxTableItem? source);

    /// <summary>
    /// As with the table item above, Id is taken from the primary email address.
    /// </summary>
    [MapProperty(nameof(ExchangeOnlineMailboxTableItemUi.PrimaryEmailAddress), nameof(ExchangeOnlineAccountUi.Id))]
    public static partial ExchangeOnlineAccountUi? ToExchangeOnlineAccountUi(ExchangeOnlineMailboxTableItemUi? source);
}
