/*
 * Converts between server-side domain and provider types and the web portal's UI models. It covers
 * domain widgets, service health, role access, key-value pairs, user settings, countries and
 * states, IP addresses, member types, and SharePoint Online sites, lists, permissions and
 * shortcuts. Most members are partial declarations whose bodies Mapperly generates at build time.
 * Marking them as default user mappings lets Mapperly choose them for that type pair wherever
 * another generated mapping in this partial class needs one. The hand-written methods translate
 * enums case by case, flatten user settings into pairs, or post-process a country's postal pattern
 * after the generated step.
 */
using System.Diagnostics.CodeAnalysis;
using Riok.Mapperly.Abstractions;
using TalleRex.Base;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.SharePointOnline;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using TalleRex.Providers.Base.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using Country = TalleRex.EnterpriseServer.Base.RegionalData.Country;
using State = TalleRex.EnterpriseServer.Base.RegionalData.State;
using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

#pragma warning disable CA1861

public static partial class WebMapper
{
    #region DomainsWidgetInfo

    /// <summary>
    /// Body generated by Mapperly, with a null source giving a null result as the nullable
    /// signature allows.
    /// </summary>
    [UserMapping(Default = true)]
    public static partial DomainsWidgetInfo? ToDomainsWidgetInfo(DomainsWidgetInfoUi? source);

    #endregion

    #region ServiceHealth

    [UserMapping(Default = true)]
    public static partial ServiceHealthUi? ToServiceHealthUi(ServiceHealth? source);

    [UserMapping(Default = true)]
    public static partial ServiceHealthIssueUi? ToServiceHealthIssueUi(ServiceHealthIssue? source);

    #endregion

    #region RoleAccessType

    /// <summary>
    /// Translates each named access level explicitly rather than relying on matching numeric values
    /// between the two enums.
    /// </summary>
    [UserMapping(Default = true)]
    public static RoleAccessTypeUi ToRoleAccessTypeUi(RoleAccessType value)
    {
        // Any value outside the five listed cases, such as an arbitrary cast integer, falls to
        // default(RoleAccessTypeUi), the zero value of that enum.
        return value switch
        {
            RoleAccessType.None => RoleAccessTypeUi.None,
            RoleAccessType.View => RoleAccessTypeUi.View,
            RoleAccessType.Edit => RoleAccessTypeUi.Edit,
            RoleAccessType.Add => RoleAccessTypeUi.Add,
            RoleAccessType.All => RoleAccessTypeUi.All,
            _ => default
        };
    }

    /// <summary>
    /// Lets a raw stored integer be read as an access level by casting it to RoleAccessType and
    /// reusing the switch above. For example, 99 matches no named case and becomes
    /// default(RoleAccessTypeUi).
    /// </summary>
    public static RoleAccessTypeUi ToRoleAccessTypeUi(this int source)
    {
        RoleAccessTypeUi Construct(int value)
        {
            return ToRoleAccessTypeUi((RoleAccessType)value);
        }

        var result = Construct(source);

        return result;
    }

    #endregion

    #region KeyValue

    [UserMapping(Default = true)]
    public static partial KeyValueUi? ToKeyValueUi(KeyValue? source);

    [UserMapping(Default = true)]
    public static partial KeyValue? ToKeyValue(KeyValueUi? source);

    #endregion

    #region IntKeyValue

    [UserMapping(Default = true)]
    public static partial IntKeyValueUi? ToIntKeyValueUi(IntKeyValue? source);

    [UserMapping(Default = true)]
    public static partial IntKeyValue? ToIntKeyValue(IntKeyValueUi? source);

    #endregion

    #region UserSettings

    /// <summary>
    /// Flattens settings into UI key-value pairs, taking element 0 of each entry as the key and
    /// element 1 as the value.
    /// </summary>
    public static KeyValueUi[] ToKeyValueUiArray(this UserSettings? source)
    {
        KeyValueUi[] Construct(UserSettings src)
        {
            var dest = new List<KeyValueUi>();

            // A null settings array yields an empty result rather than null, so callers can always
            // enumerate.
            if (src.SettingsArray != null)
            {
                foreach (var value in src.SettingsArray)
                {
                    // A missing value becomes an empty string, but the key is copied as is.
                    dest.Add(new KeyValueUi
                    {
                        Key = value[0],
                        Value = value[1] ?? string.Empty
                    });
                }
            }

            return dest.ToArray();
        }

        // A null settings object also maps to an empty array, never null.
        if (source is null)
            return [];

        var result = Construct(source);
        return result;
    }

    [UserMapping(Default = true)]
    private static partial void FillUserSettingsTypeCore(KeyValueUi[] source, UserSettings target);

    /// <summary>
    /// Rebuilds a settings object by writing each pair through the UserSettings indexer. It then
    /// runs the generated fill mapping on the same instance.
    /// </summary>
    public static UserSettings? ToUserSettings(this KeyValueUi[]? source)
    {
        UserSettings Construct(KeyValueUi[] src)
        {
            var dest = new UserSettings();

            // Pairs are written in array order, so the order of entries decides what the indexer
            // receives last for a repeated key.
            foreach (var value in src)
                dest[value.Key] = value.Value;

            return dest;
        }

        // Unlike the reverse direction, a null input gives null here, not an empty object.
        if (source is null)
            return null;

        var result = Construct(source);

        // The generated fill step runs after the indexer writes, so anything it maps onto the
        // target is applied last.
        FillUserSettingsTypeCore(source, result);
        return result;
    }

    #endregion

    #region Country

    /// <summary>
    /// The generated core skips PostalCodePattern so the public wrapper can set it itself.
    /// </summary>
    [MapperIgnoreSource(nameof(Country.PostalCodePattern))]
    [UserMapping(Default = true)]
    private static partial CountryUi? ToCountryUiCore(Country? source);

    /// <summary>
    /// Wraps the generated country mapping and then fills PostalCodePattern by hand.
    /// </summary>
    public static CountryUi? ToCountryUi(Country? source)
    {
        if (source == null)
            return null;

        var result = ToCountryUiCore(source);

        // A stored literal "NULL", in any letter case, becomes a real null; for example "null"
        // yields null, while any other pattern is passed through unchanged.
        result.PostalCodePattern = Safe(() =>
            source.PostalCodePattern.Equals("NULL", StringComparison.OrdinalIgnoreCase) ? null : source.PostalCodePattern);
        return result;
    }

    #endregion

    #region State

    [UserMapping(Default = true)]
    public static partial StateUi? ToStateUi(State? source);

    #endregion

    #region IPAddressInfo

    [UserMapping(Default = true)]
    public static partial IPAddressInfoUi? ToIPAddressInfoUi(this IPAddressInfo? source);

    /// <summary>
    /// The pool id and external IP feed the edit model's Pool and AddressFrom, whose names differ
    /// from the source. Other members are matched by name.
    /// </summary>
    [MapProperty(nameof(IPAddressInfo.PoolId), nameof(IpAddressEditModel.Pool))]
    [MapProperty(nameof(IPAddressInfo.ExternalIP), nameof(IpAddressEditModel.AddressFrom))]
    [UserMapping(Default = true)]
    public static partial IpAddressEditModel? ToIpAddressEditModel(this IPAddressInfo? source);

    #endregion

    #region MemberType

    /// <summary>
    /// SecurityGroup and User are mapped by name, and any other value is cast across by its
    /// underlying number.
    /// </summary>
    public static MemberTypeUi ToMemberTypeUi(MemberType src)
    {
        return src switch
        {
            MemberType.SecurityGroup => MemberTypeUi.SecurityGroup,
            MemberType.User => MemberTypeUi.User,
            _ => (MemberTypeUi)src,
        };
    }

    /// <summary>
    /// The reverse direction goes through the shared MapEnum helper instead of a switch.
    /// </summary>
    public static MemberType ToMemberType(MemberTypeUi src)
    {
        return MapEnum<MemberType>(src);
    }

    #endregion

    #region SharePointOnlineSiteCollection

    [UserMapping(Default = true)]
    public static partial SharePointOnlineSiteUi? ToSharePointOnlineSiteUi(this SharePointOnlineSiteCollection? source);

    [UserMapping(Default = true)]
    public static partial SharePointOnlineSiteCollection? ToSharePointOnlineSiteCollection(this SharePointOnlineSiteUi? source);

    #endregion

    #region SiteList

    [UserMapping(Default = true)]
    public static partial SharePointOnlineSiteConent? ToSharePointOnlineSiteConent(SiteList? source);

    [UserMapping(Default = true)]
    public static partial SiteList? ToSiteList(SharePointOnlineSiteConent? source);

    #endregion

    #region LibraryUserPermission

    /// <summary>
    /// ShortcutSyncStatus is mapped explicitly by name in both directions of this pair.
    /// </summary>
    [MapProperty(nameof(LibraryUserPermission.ShortcutSyncStatus), nameof(LibraryUserPermissionUi.ShortcutSyncStatus))]
    [UserMapping(Default = true)]
    public static partial LibraryUserPermissionUi? ToLibraryUserPermissionUi(LibraryUserPermission? source);

    [MapProperty(nameof(LibraryUserPermissionUi.ShortcutSyncStatus), nameof(LibraryUserPermission.ShortcutSyncStatus))]
    [UserMapping(Default = true)]
    public static partial LibraryUserPermission? ToLibraryUserPermission(LibraryUserPermissionUi? source);

    /// <summary>
    /// Non-nullable signatures, so these role definition mappings expect a non-null source.
    /// </summary>
    [UserMapping(Default = true)]
    public static partial RoleDefinitionUi ToRoleDefinitionUi(this RoleDefinition source);

    [UserMapping(Default = true)]
    public static partial RoleDefinition ToRoleDefinition(this RoleDefinitionUi source);

    #endregion

    #region SharepointOnlineOneDriveShortcut

    [UserMapping(Default = true)]
    public static partial SharepointOnlineOneDriveShortcutUi? ToSharepointOnlineOneDriveShortcutUi(SharepointOnlineOneDriveShortcut? source);

    #endregion


    #region SiteListPermission

    /// <summary>
    /// Permission is named explicitly for both directions of the list permission mapping.
    /// </summary>
    [MapProperty(nameof(SiteListPermission.Permission), nameof(SiteListPermissionUi.Permission))]
    [UserMapping(Default = true)]
    public static partial SiteListPermissionUi? ToSiteListPermissionUi(SiteListPermission? source);

    [MapProperty(nameof(SiteListPermissionUi.Permission), nameof(SiteListPermission.Permission))]
    [UserMapping(Default = true)]
    public static partial SiteListPermission? ToSiteListPermission(this SiteListPermissionUi? source);

    /// <summary>
    /// Generated both ways between the list-of-site model and its UI form.
    /// </summary>
    [UserMapping(Default = true)]
    public static partial SiteListOfSiteUi? ToSiteListOfSiteUi(SiteListOfSite? source);

    [UserMapping(Default = true)]
    public static partial SiteListOfSite? ToSiteListOfSite(SiteListOfSiteUi? source);

    #endregion
}
