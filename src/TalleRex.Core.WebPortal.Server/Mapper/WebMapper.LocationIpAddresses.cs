/*
 * Converts IP address records between the enterprise server's models and the web portal's UI and
 * row DTOs, and pairs Exchange, Exchange Online and user-deletion types with their portal
 * counterparts. Riok.Mapperly generates the bodies of the partial methods at build time, using the
 * MapProperty attributes to join properties whose names differ and matching the rest by name. Two
 * device-info and row conversions are written by hand: each first calls a private generated core
 * that skips some targets, then fills those targets itself. Callers use only the public methods.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Virtualization;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
/// <summary>
/// Maps a UI address back to the package address model: Id becomes AddressID, IpAddress becomes
/// ExternalIP, NatAddress becomes InternalIP and GatewayAddress becomes DefaultGateway. An overload
/// of the same name takes a LocationIpAddressRow, so a bare null argument would not compile without
/// a cast.
/// </summary>
[MapProperty(nameof(LocationIpAddressUi.PackageAddressId), nameof(PackageIPAddress.PackageAddressID))]
[MapProperty(nameof(LocationIpAddressUi.Id), nameof(PackageIPAddress.AddressID))]
[MapProperty(nameof(LocationIpAddressUi.IpAddress), nameof(PackageIPAddress.ExternalIP))]
[MapProperty(nameof(LocationIpAddressUi.NatAddress), nameof(PackageIPAddress.InternalIP))]
[MapProperty(nameof(LocationIpAddressUi.GatewayAddress), nameof(PackageIPAddress.DefaultGateway))]
public static partial global::TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress? ToPackageIPAddress(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressUi? source);

/// <summary>
/// Reverse of ToIPAddressInfo. It reads a server IPAddressInfo into the UI shape, renaming
/// AddressId to Id, ExternalIP to IpAddress, InternalIP to NatAddress and DefaultGateway to
/// GatewayAddress.
/// </summary>
[MapProperty(nameof(IPAddressInfo.AddressId), nameof(LocationIpAddressUi.Id))]
[MapProperty(nameof(IPAddressInfo.ExternalIP), nameof(LocationIpAddressUi.IpAddress))]
[MapProperty(nameof(IPAddressInfo.InternalIP), nameof(LocationIpAddressUi.NatAddress))]
[MapProperty(nameof(IPAddressInfo.DefaultGateway), nameof(LocationIpAddressUi.GatewayAddress))]
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressUi? ToLocationIpAddressUi(global::TalleRex.EnterpriseServer.Base.Servers.IPAddressInfo? source);

/// <summary>
/// Same property pairs as ToLocationIpAddressUi, in the other direction. If a rename is added to
/// one of the two methods, it has to be added to the other as well to keep round trips symmetric.
/// </summary>
[MapProperty(nameof(LocationIpAddressUi.Id), nameof(IPAddressInfo.AddressId))]
[MapProperty(nameof(LocationIpAddressUi.IpAddress), nameof(IPAddressInfo.ExternalIP))]
[MapProperty(nameof(LocationIpAddressUi.NatAddress), nameof(IPAddressInfo.InternalIP))]
[MapProperty(nameof(LocationIpAddressUi.GatewayAddress), nameof(IPAddressInfo.DefaultGateway))]
public static partial global::TalleRex.EnterpriseServer.Base.Servers.IPAddressInfo? ToIPAddressInfo(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressUi? source);

/// <summary>
/// The only differences between the comment types are in the casing of the ID, ItemID and
/// ExternalIP names, so those three are paired explicitly.
/// </summary>
[MapProperty(nameof(UnallocatedIPAddressComment.ID), nameof(UnallocatedIPAddressCommentUi.Id))]
[MapProperty(nameof(UnallocatedIPAddressComment.ItemID), nameof(UnallocatedIPAddressCommentUi.ItemId))]
[MapProperty(nameof(UnallocatedIPAddressComment.ExternalIP), nameof(UnallocatedIPAddressCommentUi.ExternalIp))]
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.UnallocatedIPAddressCommentUi? ToUnallocatedIPAddressCommentUi(global::TalleRex.EnterpriseServer.Base.Servers.UnallocatedIPAddressComment? source);

/// <summary>
/// Mirror of the mapping above, turning the UI casing back into the server casing.
/// </summary>
[MapProperty(nameof(UnallocatedIPAddressCommentUi.Id), nameof(UnallocatedIPAddressComment.ID))]
[MapProperty(nameof(UnallocatedIPAddressCommentUi.ItemId), nameof(UnallocatedIPAddressComment.ItemID))]
[MapProperty(nameof(UnallocatedIPAddressCommentUi.ExternalIp), nameof(UnallocatedIPAddressComment.ExternalIP))]
public static partial global::TalleRex.EnterpriseServer.Base.Servers.UnallocatedIPAddressComment? ToUnallocatedIPAddressComment(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.UnallocatedIPAddressCommentUi? source);

/// <summary>
/// Generated half of the device-info conversion. LastSeen and AssociatedDevices are excluded here
/// because they are formatted by hand in ToLocationsIPAddressesDeviceInfoUi.
/// </summary>
[MapProperty(nameof(LocationsIPAddressesDeviceInfo.ExternalIP), nameof(LocationsIPAddressesDeviceInfoUi.ExternalIp))]
[MapperIgnoreTarget(nameof(LocationsIPAddressesDeviceInfoUi.LastSeen))]
[MapperIgnoreTarget(nameof(LocationsIPAddressesDeviceInfoUi.AssociatedDevices))]
private static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationsIPAddressesDeviceInfoUi? ToLocationsIPAddressesDeviceInfoUiCore(global::TalleRex.EnterpriseServer.Base.Servers.LocationsIPAddressesDeviceInfo? source);

/// <summary>
/// Builds the UI device info by running the generated core and then filling the two display strings
/// that the core leaves unset.
/// </summary>
public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationsIPAddressesDeviceInfoUi? ToLocationsIPAddressesDeviceInfoUi(global::TalleRex.EnterpriseServer.Base.Servers.LocationsIPAddressesDeviceInfo? source)
{
    // A null source returns null before the core or the formatting lambdas run.
    if (source is null) return default;
    var target = ToLocationsIPAddressesDeviceInfoUiCore(source);
    var deviceInfo = source;
    // If LastHeartbeat has a value, it is formatted with the "G" pattern (short date plus long
    // time in the current culture). If it has none, the result is an empty string. The expression
    // is passed to Safe as a lambda.
    target.LastSeen = Safe(() => deviceInfo.LastHeartbeat.HasValue
        ? deviceInfo.LastHeartbeat.Value.ToString("G")
        : string.Empty);
    // Joins the device entries with a comma and a space, so two entries "a" and "b" give "a, b". A
    // null collection gives an empty string.
    target.AssociatedDevices = Safe(() => deviceInfo.AssociatedDevices != null
        ? string.Join(", ", deviceInfo.AssociatedDevices)
        : string.Empty);
    return target;
}

/// <summary>
/// The dotted path reads LocationFullText from the nested GeolocationData object and flattens it
/// onto the row's LocationFullText.
/// </summary>
[MapProperty(nameof(PackageIPAddress.AddressID), nameof(LocationIpAddressRow.AddressId))]
[MapProperty(nameof(PackageIPAddress.PackageAddressID), nameof(LocationIpAddressRow.PackageAddressId))]
[MapProperty(nameof(PackageIPAddress.ExternalIP), nameof(LocationIpAddressRow.ExternalIp))]
[MapProperty(nameof(PackageIPAddress.InternalIP), nameof(LocationIpAddressRow.InternalIp))]
[MapProperty("GeolocationData.LocationFullText", nameof(LocationIpAddressRow.LocationFullText))]
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressRow? ToLocationIpAddressRow(global::TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress? source);

/// <summary>
/// Generated half of the row-to-address conversion. GeolocationData is excluded so that the public
/// wrapper can assign it.
/// </summary>
[MapProperty(nameof(LocationIpAddressRow.PackageAddressId), nameof(PackageIPAddress.PackageAddressID))]
[MapProperty(nameof(LocationIpAddressRow.AddressId), nameof(PackageIPAddress.AddressID))]
[MapProperty(nameof(LocationIpAddressRow.ExternalIp), nameof(PackageIPAddress.ExternalIP))]
[MapProperty(nameof(LocationIpAddressRow.InternalIp), nameof(PackageIPAddress.InternalIP))]
[MapperIgnoreTarget(nameof(PackageIPAddress.GeolocationData))]
private static partial global::TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress? ToPackageIPAddressCore(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressRow? source);

/// <summary>
/// Overload that takes a grid row. It maps the IDs and IPs through the core, then gives the result
/// a new, empty IpGeolocationDataDbModel instead of building GeolocationData from the row.
/// </summary>
public static global::TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress? ToPackageIPAddress(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressRow? source)
{
    if (source is null) return default;
    var target = ToPackageIPAddressCore(source);
    target.GeolocationData = Safe(() => new IpGeolocationDataDbModel());
    return target;
}

/// <summary>
/// Copies ExternalIp and AddressId into the allocation DTO through the StringAsIs conversion
/// instead of a direct assignment.
/// </summary>
[MapProperty(nameof(IpAddressDdlModelUi.ExternalIp), nameof(LocationIpAddressAllocationUi.ExternalIp), Use = nameof(StringAsIs))]
[MapProperty(nameof(IpAddressDdlModelUi.AddressId), nameof(LocationIpAddressAllocationUi.AddressId), Use = nameof(StringAsIs))]
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressAllocationUi? ToLocationIpAddressAllocationUi(global::TalleRex.Core.WebPortal.Dto.Shared.IpAddressDdlModelUi? source);

/// <summary>
/// This method has no attributes, so Mapperly pairs properties by name only, and the StringAsIs
/// conversion used in the other direction is not applied here.
/// </summary>
public static partial global::TalleRex.Core.WebPortal.Dto.Shared.IpAddressDdlModelUi? ToIpAddressDdlModelUi(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressAllocationUi? source);

/// <summary>
/// Declared as an extension method, so it can also be called as
/// emailAddress.ToExchangeEmailAddressUi(). The reverse method below is not an extension method.
/// </summary>
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi? ToExchangeEmailAddressUi(this global::TalleRex.Providers.Base.HostedSolution.ExchangeEmailAddress? source);

public static partial global::TalleRex.Providers.Base.HostedSolution.ExchangeEmailAddress? ToExchangeEmailAddress(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ExchangeEmailAddressUi? source);

/// <summary>
/// Exchange Online distribution-group settings are mapped purely by matching property names.
/// Renaming a property on either side will leave it unmapped.
/// </summary>
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EODistributionGroupGeneralSettings? ToEODistributionGroupGeneralSettings(global::TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineDistributionGroupGeneralSettings? source);

public static partial global::TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineDistributionGroupGeneralSettings? ToExchangeOnlineDistributionGroupGeneralSettings(global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EODistributionGroupGeneralSettings? source);

/// <summary>
/// Converts the portal's user-deletion request into the scheduler's task data model by name
/// matching, and ToOrgUserDeletionModel converts it back.
/// </summary>
public static partial global::TalleRex.EnterpriseServer.Base.Scheduling.Models.DeleteUserTaskExecuteDataModel? ToDeleteUserTaskExecuteDataModel(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser.OrgUserDeletionModel? source);

public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser.OrgUserDeletionModel? ToOrgUserDeletionModel(global::TalleRex.EnterpriseServer.Base.Scheduling.Models.DeleteUserTaskExecuteDataModel? source);

/// <summary>
/// Mail forwarding has separate pairs for Exchange Online and on-premises Exchange. Each pair maps
/// in both directions by property name.
/// </summary>
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser.ExchangeOnlineMailForwardingModel? ToExchangeOnlineMailForwardingModel(global::TalleRex.Providers.Base.HostedSolution.ExchangeOnlineMailForwarding? source);

public static partial global::TalleRex.Providers.Base.HostedSolution.ExchangeOnlineMailForwarding? ToExchangeOnlineMailForwarding(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser.ExchangeOnlineMailForwardingModel? source);

public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser.ExchangeMailForwardingModel? ToExchangeMailForwardingModel(global::TalleRex.Providers.Base.HostedSolution.ExchangeMailForwarding? source);

public static partial global::TalleRex.Providers.Base.HostedSolution.ExchangeMailForwarding? ToExchangeMailForwarding(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser.ExchangeMailForwardingModel? source);

/// <summary>
/// The mail-flow, permissions and general-settings types of Exchange Online distribution groups
/// each have a pair of name-matched mappings, one for each direction.
/// </summary>
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EOMailFlowUi? ToEOMailFlowUi(global::TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineDistributionGroupMailFlow? source);

public static partial global::TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups.ExchangeOnlineDistributionGroupMailFlow? ToExchangeOnlineDistributionGroupMailFlow(global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EOMailFlowUi? source);

/// <summary>
/// Permissions map between the portal DTO and ExchangeOnlineDistributionGroupPermissions, which
/// belongs to the ExchangeOnlineServices namespace rather than its DistributionGroups
/// sub-namespace.
/// </summary>
public static partial global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EODistributionGroupPermissions? ToEODistributionGroupPermissions(global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupPermissions? source);

public static partial global::TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupPermissions? ToExchangeOnlineDistributionGroupPermissions(global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups.EODistributionGroupPermissions? source);
}
