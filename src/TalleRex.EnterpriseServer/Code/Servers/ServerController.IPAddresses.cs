using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// IP addresses (and phone numbers, kept in the same pools) of the servers, the addresses that spaces hold and the
/// locations of their organizations, comments on external addresses seen but not allotted, and IP geolocation.
/// An address is held by at most one space; a space below a reseller's space takes its addresses from that space,
/// a space below the administrator from the server's free pool.
/// </summary>
public partial class ServerController
{
    /// <summary>A range larger than this is refused: it is almost always a mistyped end address.</summary>
    private const int MaxIpAddressesInRange = 1024;

    private const string IpLocationsResourceGroup = "Hosted Organizations";

    private static readonly HttpClient AzureMapsHttp = new() { Timeout = TimeSpan.FromSeconds(20) };

    #region Server pools

    public List<IPAddressInfo> GetIPAddresses(IPAddressPool pool, int serverId) =>
        IpSortRows(ToIPAddressInfos(IpPoolAddresses(pool, serverId)), null).ToList();

    public Task<int> GetIPAddressesCountByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var packageIds = _db.Packages.Where(p => p.UserID == userId).Select(p => p.PackageID).ToList();
        return Task.FromResult(_db.PackageIPAddresses.Count(a => packageIds.Contains(a.PackageID)));
    }

    public IPAddressesPaged GetIPAddressesPaged(IPAddressPool pool, int serverId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var rows = IpFilterRows(ToIPAddressInfos(IpPoolAddresses(pool, serverId)), filterColumn, filterValue).ToList();
        return new IPAddressesPaged { Count = rows.Count, Items = IpPage(IpSortRows(rows, sortColumn), startRow, maximumRows).ToArray() };
    }

    public IntResult AddIPAddress(IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        AddPoolAddress(pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments, phone: false);

    public IPAddressInfo GetIPAddress(int addressId)
    {
        var address = _db.IPAddresses.FirstOrDefault(a => a.AddressID == addressId);
        return address == null ? null! : ToIPAddressInfos(new List<IPAddressesEntity> { address }).FirstOrDefault()!;
    }

    public ResultObject AddIPAddressesRange(IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        AddPoolRange(pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments, phone: false);

    public ResultObject UpdateIPAddress(int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        UpdatePoolAddress(addressId, pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments, phone: false);

    public ResultObject UpdateIPAddresses(int[] addresses, IPAddressPool pool, int serverId, string subnetMask, string defaultGateway, string comments) =>
        UpdatePoolAddresses(addresses, pool, serverId, subnetMask, defaultGateway, comments);

    public ResultObject DeleteIPAddress(int addressId) => DeletePoolAddresses(new[] { addressId });

    public ResultObject DeleteIPAddresses(int[] addresses) => DeletePoolAddresses(addresses);

    public IntResult AddPhoneNumber(IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        AddPoolAddress(pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments, phone: true);

    public ResultObject AddPhoneNumbersRange(IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        AddPoolRange(pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments, phone: true);

    public ResultObject UpdatePhoneNumber(int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) =>
        UpdatePoolAddress(addressId, pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments, phone: true);

    public ResultObject UpdatePhoneNumbers(int[] addresses, IPAddressPool pool, int serverId, string subnetMask, string defaultGateway, string comments) =>
        UpdatePoolAddresses(addresses, pool, serverId, subnetMask, defaultGateway, comments);

    public ResultObject DeletePhoneNumber(int addressId) => DeletePoolAddresses(new[] { addressId });

    public ResultObject DeletePhoneNumbers(int[] addresses) => DeletePoolAddresses(addresses);

    public byte[] GenerateIPAddressesReportExcel(int serverId)
    {
        RequireIpAdministrator();
        var held = _db.PackageIPAddresses.Select(p => p.AddressID).ToList();
        var rows = ToIPAddressInfos(_db.IPAddresses.Where(a => (serverId <= 0 || a.ServerID == serverId) && held.Contains(a.AddressID)).ToList());
        string[] header = ["External IP", "Internal IP", "Server", "Space", "User", "Item", "Location", "Comments"];
        return Log.AuditLogController.Xlsx("IP addresses", header, IpSortRows(rows, null).Select(r => new object[]
            { r.ExternalIP, r.InternalIP, r.ServerName, r.PackageName, r.Username, r.ItemName, r.LocationName, r.Comments }));
    }

    public byte[] GenerateSystemIPAddressesReportExcel(int serverId)
    {
        RequireIpAdministrator();
        var rows = ToIPAddressInfos(_db.IPAddresses.Where(a => serverId <= 0 || a.ServerID == serverId).ToList());
        string[] header = ["External IP", "Internal IP", "Subnet mask", "Default gateway", "Pool", "Server", "Space", "User", "Item", "Comments"];
        return Log.AuditLogController.Xlsx("System IP addresses", header, IpSortRows(rows, null).Select(r => new object[]
            { r.ExternalIP, r.InternalIP, r.SubnetMask, r.DefaultGateway, ((IPAddressPool)r.PoolId).ToString(), r.ServerName, r.PackageName, r.Username, r.ItemName, r.Comments }));
    }

    #endregion

    #region Spaces

    public List<IPAddressInfo> GetUnallottedIPAddresses(int packageId, string groupName, IPAddressPool pool, int orgId)
    {
        var package = ReadIpSpace(packageId);
        if (package == null)
            return new List<IPAddressInfo>();
        var addresses = IpAllotmentSource(package, groupName, pool).Select(s => s.Address).ToList();
        if (orgId > 0)
        {
            // The space's own addresses that no organization uses yet can be given to this one.
            var own = _db.PackageIPAddresses.Where(p => p.PackageID == packageId && p.OrgID == null && p.ItemID == null).Select(p => p.AddressID).ToList();
            addresses.AddRange(_db.IPAddresses.Where(a => own.Contains(a.AddressID) && a.PoolID == (int)pool).ToList());
        }
        return IpSortRows(ToIPAddressInfos(addresses), null).ToList();
    }

    public PackageIPAddressesPaged GetPackageIPAddresses(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive) =>
        PagedPackageIpAddresses(packageId, orgId, pool, null, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive, false);

    public PackageIPAddressesPaged GetLocationPackageIPAddresses(int packageId, int orgId, IPAddressPool pool, int locationId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive) =>
        PagedPackageIpAddresses(packageId, orgId, pool, locationId > 0 ? locationId : 0, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive, false);

    public int GetPackageIPAddressesCount(int packageId, int orgId, IPAddressPool pool) =>
        PackageIpAddressRows(packageId, orgId, pool, null, false).Count;

    public int GetLocationPackageIPAddressesCount(int packageId, int orgId, IPAddressPool pool, int locationId) =>
        PackageIpAddressRows(packageId, orgId, pool, locationId > 0 ? locationId : 0, false).Count;

    public PackageIPAddress GetPackageIPAddress(int packageAddressId)
    {
        var row = _db.PackageIPAddresses.FirstOrDefault(p => p.PackageAddressID == packageAddressId);
        if (row == null || ReadIpSpace(row.PackageID) == null)
            return null!;
        return ToPackageIPAddresses(new List<PackageIPAddressesEntity> { row }, false).FirstOrDefault()!;
    }

    public List<PackageIPAddress> GetPackageUnassignedIPAddresses(int packageId, int orgId, IPAddressPool pool) =>
        ToPackageIPAddresses(PackageIpAddressRows(packageId, orgId, pool, null, false).Where(r => r.ItemID == null).ToList(), false)
            .OrderBy(a => a.ExternalIP, IpAddressComparer.Instance).ToList();

    public ResultObject AllocatePackageIPAddresses(int packageId, int orgId, string groupName, IPAddressPool pool, bool allocateRandom, int addressesNumber, int[] addressId)
    {
        var result = new ResultObject { IsSuccess = true };
        var package = IpSpaceFor(packageId, result);
        if (package == null || !IpOrganizationInSpace(packageId, orgId, result))
            return result;

        var source = IpAllotmentSource(package, groupName, pool);
        List<(IPAddressesEntity Address, PackageIPAddressesEntity? Held)> chosen;
        if (allocateRandom)
        {
            if (addressesNumber <= 0 || addressesNumber > source.Count)
            {
                result.AddError("IP_ADDRESSES_NOT_ENOUGH_FREE");
                return result;
            }
            chosen = source.OrderBy(_ => Random.Shared.Next()).Take(addressesNumber).ToList();
        }
        else
        {
            var ids = (addressId ?? Array.Empty<int>()).Where(id => id > 0).Distinct().ToList();
            chosen = source.Where(s => ids.Contains(s.Address.AddressID)).ToList();
            if (ids.Count == 0 || chosen.Count != ids.Count)
            {
                result.AddError(ids.Count == 0 ? "IP_ADDRESSES_NONE_SELECTED" : "IP_ADDRESSES_NOT_AVAILABLE");
                return result;
            }
        }

        if (!WithinIpQuota(package, groupName, pool, chosen.Count, result))
            return result;
        AllotIpAddresses(package, chosen, orgId, null);
        return result;
    }

    public ResultObject AllocateLocationPackageIPAddresses(int packageId, int orgId, string groupName, IPAddressPool pool, int[] addressId, int locationId)
    {
        var result = new ResultObject { IsSuccess = true };
        var package = IpSpaceFor(packageId, result);
        if (package == null || !IpOrganizationInSpace(packageId, orgId, result) || !IpLocationInOrganization(orgId, locationId, result))
            return result;

        var ids = (addressId ?? Array.Empty<int>()).Where(id => id > 0).Distinct().ToList();
        var own = _db.PackageIPAddresses.Where(p => p.PackageID == packageId && ids.Contains(p.AddressID)).ToList();
        var source = IpAllotmentSource(package, string.IsNullOrEmpty(groupName) ? IpLocationsResourceGroup : groupName, pool)
            .Where(s => ids.Contains(s.Address.AddressID) && own.All(o => o.AddressID != s.Address.AddressID)).ToList();
        if (ids.Count == 0 || own.Count + source.Count != ids.Count)
        {
            result.AddError(ids.Count == 0 ? "IP_ADDRESSES_NONE_SELECTED" : "IP_ADDRESSES_NOT_AVAILABLE");
            return result;
        }

        foreach (var row in own)
        {
            row.OrgID = orgId > 0 ? orgId : row.OrgID;
            row.LocationId = locationId > 0 ? locationId : null;
        }
        AllotIpAddresses(package, source, orgId, locationId);
        return result;
    }

    /// <summary>
    /// What an address list can sync with the outside is its geolocation: the stored data of each address is
    /// refreshed where the lookup is configured and due.
    /// </summary>
    public void SyncIpAddresses(int[] addressId)
    {
        var ids = (addressId ?? Array.Empty<int>()).ToList();
        var addresses = _db.IPAddresses.Where(a => ids.Contains(a.AddressID)).ToList();
        foreach (var address in addresses)
        {
            var held = _db.PackageIPAddresses.FirstOrDefault(p => p.AddressID == address.AddressID);
            if (held == null ? !_security.IsAdministrator : ReadIpSpace(held.PackageID) == null)
                continue;
            CheckAndUpdateIpGeolocationDataFromApi(address.ExternalIP, 0, held?.OrgID ?? 0, true);
        }
    }

    public ResultObject AllocateMaximumPackageIPAddresses(int packageId, string groupName, IPAddressPool pool)
    {
        var result = new ResultObject { IsSuccess = true };
        var package = IpSpaceFor(packageId, result);
        if (package == null)
            return result;
        var source = IpAllotmentSource(package, groupName, pool);
        var room = IpQuotaRoom(package, groupName, pool);
        var chosen = source.OrderBy(s => s.Address.ExternalIP, IpAddressComparer.Instance).Take(room < 0 ? source.Count : room).ToList();
        if (chosen.Count == 0)
        {
            result.AddError(source.Count == 0 ? "IP_ADDRESSES_NOT_ENOUGH_FREE" : "IP_ADDRESSES_QUOTA_EXCEEDED");
            return result;
        }
        AllotIpAddresses(package, chosen, 0, null);
        return result;
    }

    /// <summary>Takes the space's addresses (package address ids) back; an address that an item uses stays.</summary>
    public ResultObject DeallocatePackageIPAddresses(int packageId, int[] addressId) =>
        DeallocateIpAddresses(packageId, addressId, remove: true, keepUsedByItems: true);

    #endregion

    #region Customer and location addresses

    public int[] AddCustomerIPAddressesRange(int packageId, int orgId, IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments)
    {
        var package = RequireIpSpace(packageId);
        RequireIpOrganizationInSpace(packageId, orgId);
        if (serverId > 0 && !_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator adds addresses to a server's pool.");
        return AddIpAddressesToSpace(package, orgId, null, pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments);
    }

    public int[] AddLocationIPAddresses(int packageId, int orgId, int locationId, string startIP, string endIP, string natIP, string subnetMask, string defaultGateway, string comments)
    {
        var package = RequireIpSpace(packageId);
        RequireIpOrganizationInSpace(packageId, orgId);
        var check = new ResultObject { IsSuccess = true };
        if (!IpLocationInOrganization(orgId, locationId, check))
            throw new UnauthorizedAccessException(check.ErrorCodes[0]);
        return AddIpAddressesToSpace(package, orgId, locationId, IPAddressPool.HostedEnterpriseStorage, 0, startIP, endIP, natIP, subnetMask, defaultGateway, comments);
    }

    public ResultObject UpdateLocationIPAddress(int packageId, int orgId, int addressId, string externalIP, string natIP, string subnetMask, string defaultGateway, string comments)
    {
        var result = new ResultObject { IsSuccess = true };
        var address = HeldIpAddress(packageId, orgId, addressId, result);
        if (address == null)
            return result;
        var ip = externalIP?.Trim();
        if (!IsIpAddressText(ip) || !IsOptionalIpAddressText(natIP))
        {
            result.AddError("IP_ADDRESS_INVALID");
            return result;
        }
        if (OrganizationIpAddresses(packageId, orgId).Any(a => a.AddressID != addressId && a.ExternalIP == ip))
        {
            result.AddError("LOCATION_IP_ADDRESS_ALREADY_EXISTS");
            return result;
        }
        address.ExternalIP = ip!;
        SetIpDetails(address, natIP, subnetMask, defaultGateway, comments);
        _db.SaveChanges();
        return result;
    }

    /// <summary>Deletes the space's location addresses (address ids) and their allotments; a server's address only leaves the space.</summary>
    public ResultObject DeleteLocationIPAddresses(int packageId, int orgId, int[] addressIds)
    {
        var result = new ResultObject { IsSuccess = true };
        if (IpSpaceFor(packageId, result) == null || !IpOrganizationInSpace(packageId, orgId, result))
            return result;
        var ids = (addressIds ?? Array.Empty<int>()).ToList();
        var rows = _db.PackageIPAddresses.Where(p => p.PackageID == packageId && ids.Contains(p.AddressID) && (orgId <= 0 || p.OrgID == orgId)).ToList();
        if (rows.Count != ids.Distinct().Count())
        {
            result.AddError("IP_ADDRESSES_NOT_IN_SPACE");
            return result;
        }
        var held = rows.Select(r => r.AddressID).ToList();
        _db.PackageIPAddresses.RemoveRange(rows);
        _db.IPAddresses.RemoveRange(_db.IPAddresses.Where(a => held.Contains(a.AddressID) && a.ServerID == null));
        _db.SaveChanges();
        return result;
    }

    public ResultObject UpdateCustomerIPAddress(int packageId, int orgId, int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments)
    {
        var result = new ResultObject { IsSuccess = true };
        var address = HeldIpAddress(packageId, orgId, addressId, result);
        if (address == null)
            return result;
        var ip = externalIP?.Trim();
        if (!IsIpAddressText(ip) || !IsOptionalIpAddressText(internalIP))
        {
            result.AddError("IP_ADDRESS_INVALID");
            return result;
        }
        // The pool and server of an address are the administrator's to change.
        var newPool = _security.IsAdministrator ? (int)pool : address.PoolID;
        int? newServer = _security.IsAdministrator ? (serverId > 0 ? serverId : null) : address.ServerID;
        if (IpDuplicate(ip!, newPool, newServer, addressId))
        {
            result.AddError("IP_ADDRESS_ALREADY_EXISTS");
            return result;
        }
        address.ExternalIP = ip!;
        address.PoolID = newPool;
        address.ServerID = newServer;
        SetIpDetails(address, internalIP, subnetMask, defaultGateway, comments);
        _db.SaveChanges();
        return result;
    }

    public PackageIPAddressesPaged GetAllLocationsIPAddresses(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive, int locationId, bool includeGeolocationData) =>
        PagedPackageIpAddresses(packageId, orgId, pool, locationId > 0 ? locationId : null, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive, includeGeolocationData);

    public PackageIPAddress GetLocationIPAddressByExternalIP(int packageId, int orgId, string externalIP)
    {
        var ip = externalIP?.Trim();
        if (string.IsNullOrEmpty(ip) || ReadIpSpace(packageId) == null)
            return null!;
        var ids = OrganizationIpAddresses(packageId, orgId).Where(a => a.ExternalIP == ip).Select(a => a.AddressID).ToList();
        var rows = _db.PackageIPAddresses.Where(p => p.PackageID == packageId && ids.Contains(p.AddressID)).ToList();
        return ToPackageIPAddresses(rows, false).FirstOrDefault()!;
    }

    public IPAddressesPaged GetAllLocationsIPAddressesFormattedToGeneral(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive, int locationId)
    {
        var rows = PackageIpAddressRows(packageId, orgId, pool, locationId > 0 ? locationId : null, recursive);
        var infos = IpFilterRows(ToIPAddressInfos(IpAddressesOf(rows)), filterColumn, filterValue).ToList();
        return new IPAddressesPaged { Count = infos.Count, Items = IpPage(IpSortRows(infos, sortColumn), startRow, maximumRows).ToArray() };
    }

    /// <summary>
    /// Takes addresses (package address ids) off their location; with <paramref name="remove"/> they also leave the
    /// space.
    /// </summary>
    public ResultObject DeallocateLocationPackageIPAddresses(int packageId, int[] packageIPAddresses, bool remove) =>
        DeallocateIpAddresses(packageId, packageIPAddresses, remove, keepUsedByItems: false);

    public byte[] GenerateLocationsIPAddressesReportExcel(int itemId)
    {
        var packageId = RequireIpItem(itemId);
        var rows = _db.PackageIPAddresses.Where(p => p.PackageID == packageId && p.OrgID == itemId).ToList();
        var addresses = ToPackageIPAddresses(rows, true).OrderBy(a => a.LocationName).ThenBy(a => a.ExternalIP, IpAddressComparer.Instance);
        string[] header = ["Location", "External IP", "NAT IP", "Subnet mask", "Default gateway", "Country", "City", "Comments"];
        return Log.AuditLogController.Xlsx("Locations IP addresses", header, addresses.Select(a => new object[]
            { a.LocationName, a.ExternalIP, a.InternalIP, a.SubnetMask, a.DefaultGateway, a.GeolocationData?.LocationCountry!, a.GeolocationData?.LocationCity!, a.Comments }));
    }

    #endregion

    #region Unallocated address comments

    /// <summary>
    /// The external addresses that the organization's devices report and no location holds, with the comment kept
    /// for each; addresses that only a comment remembers show as deleted when no live device reports them.
    /// </summary>
    public List<LocationsIPAddressesDeviceInfo> GetUnallocatedIPAddressesCommentsWithDevicesInfo(int itemId, bool includeNotAssociatedDeviceIps)
    {
        var packageId = RequireIpItem(itemId);
        var located = OrganizationIpAddresses(packageId, itemId).Select(a => a.ExternalIP).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var devices = (from d in _db.Device
                       join i in _db.DeviceInfo on d.ID equals i.Id
                       where d.ItemID == itemId && i.ExternalIp != null && i.ExternalIp != ""
                       select new { Name = d.FriendlyName ?? d.Name, d.LastHeartbeat, d.Deleted, i.ExternalIp }).ToList();
        var byIp = devices.GroupBy(d => d.ExternalIp.Trim(), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);
        var comments = _db.UnallocatedIPAddressComment.Where(c => c.ItemID == itemId).ToList();

        var result = new List<LocationsIPAddressesDeviceInfo>();
        foreach (var comment in comments.Where(c => !string.IsNullOrEmpty(c.ExternalIP) && !located.Contains(c.ExternalIP!.Trim())))
        {
            var seen = byIp.GetValueOrDefault(comment.ExternalIP!.Trim()) ?? new();
            result.Add(new LocationsIPAddressesDeviceInfo
            {
                CommentId = comment.ID,
                ExternalIP = comment.ExternalIP,
                Comments = comment.Comments,
                LastHeartbeat = seen.Count > 0 ? seen.Max(d => d.LastHeartbeat) : comment.LastSeen,
                AssociatedDevices = seen.Where(d => !d.Deleted).Select(d => d.Name).ToList(),
                IsDeleted = seen.All(d => d.Deleted),
            });
        }
        if (includeNotAssociatedDeviceIps)
        {
            var commented = result.Select(r => r.ExternalIP.Trim()).ToHashSet(StringComparer.OrdinalIgnoreCase);
            foreach (var (ip, seen) in byIp.Where(p => !located.Contains(p.Key) && !commented.Contains(p.Key) && p.Value.Any(d => !d.Deleted)))
                result.Add(new LocationsIPAddressesDeviceInfo
                {
                    ExternalIP = ip,
                    LastHeartbeat = seen.Max(d => d.LastHeartbeat),
                    AssociatedDevices = seen.Where(d => !d.Deleted).Select(d => d.Name).ToList(),
                });
        }
        return result.OrderBy(r => r.ExternalIP, IpAddressComparer.Instance).ToList();
    }

    public List<UnallocatedIPAddressComment> GetUnallocatedIPAddressesComments(int itemId)
    {
        RequireIpItem(itemId);
        return _db.UnallocatedIPAddressComment.Where(c => c.ItemID == itemId).ToList().Select(ToIpComment).ToList();
    }

    /// <summary>The comment by its id, or, with no id, the one kept for the external address.</summary>
    public UnallocatedIPAddressComment GetUnallocatedIPAddressesComment(int itemId, int id, string externalIP)
    {
        RequireIpItem(itemId);
        var ip = externalIP?.Trim();
        var comment = id > 0
            ? _db.UnallocatedIPAddressComment.FirstOrDefault(c => c.ItemID == itemId && c.ID == id)
            : _db.UnallocatedIPAddressComment.Where(c => c.ItemID == itemId && c.ExternalIP == ip).OrderByDescending(c => c.ID).FirstOrDefault();
        return comment == null ? null! : ToIpComment(comment);
    }

    public void AddUnallocatedIPAddressComment(UnallocatedIPAddressComment data)
    {
        ArgumentNullException.ThrowIfNull(data);
        RequireIpItem(data.ItemID);
        var ip = data.ExternalIP?.Trim();
        if (!IsIpAddressText(ip))
            throw new ArgumentException($"'{data.ExternalIP}' is not an IP address.", nameof(data));
        _db.UnallocatedIPAddressComment.Add(new UnallocatedIPAddressCommentEntity
        {
            ItemID = data.ItemID, ExternalIP = ip, Comments = data.Comments, LastSeen = data.LastSeen, CreatedDate = DateTime.UtcNow,
        });
        _db.SaveChanges();
    }

    public void UpdateUnallocatedIPAddressComment(int itemId, int id, string comments, DateTime? lastSeen)
    {
        var comment = RequireIpComment(itemId, id);
        comment.Comments = comments;
        comment.LastSeen = lastSeen;
        _db.SaveChanges();
    }

    public void UpdateUnallocatedIPAddressCommentLastSeen(int itemId, int id, DateTime? lastSeen)
    {
        RequireIpComment(itemId, id).LastSeen = lastSeen;
        _db.SaveChanges();
    }

    #endregion

    #region Geolocation

    /// <summary>The stored geolocation of the address, looked up first where the lookup is configured and due.</summary>
    public IpGeolocationDataDbModel GetIpGeolocation(string externalIp)
    {
        CheckAndUpdateIpGeolocationDataFromApi(externalIp, 0, 0, true);
        return GetIpGeolocationDataFromDb(externalIp);
    }

    public IpGeolocationDataDbModel GetIpGeolocationDataFromDb(string externalIp)
    {
        var ip = externalIp?.Trim();
        if (string.IsNullOrEmpty(ip))
            return null!;
        var row = _db.IpGeolocationData.Where(g => g.ExternalIp == ip)
            .OrderByDescending(g => g.WhoisLastRefreshedDate).ThenByDescending(g => g.Id).FirstOrDefault();
        return row == null ? null! : ToIpGeolocation(row);
    }

    public List<IpGeolocationDataDbModel> GetIpGeolocationDataByIds(List<int> ids)
    {
        var wanted = ids ?? new List<int>();
        return _db.IpGeolocationData.Where(g => wanted.Contains(g.Id)).OrderBy(g => g.Id).ToList().Select(ToIpGeolocation).ToList();
    }

    /// <summary>On when the IP geolocation policy enables the lookup and holds its API key.</summary>
    public bool CheckIfIpGeolocationAPIEnabled()
    {
        var policy = IpGeolocationPolicy();
        return bool.TryParse(policy.GetValueOrDefault(UserSettings.IP_GEOLOCATION_POLICY_ENABLE_API), out var enabled) && enabled
            && !string.IsNullOrWhiteSpace(policy.GetValueOrDefault(UserSettings.IP_GEOLOCATION_POLICY_API_KEY));
    }

    /// <summary>
    /// A one-hour account SAS token of the policy's Azure Maps account, asked of Azure Resource Manager with the
    /// policy's app registration; the error says what is missing or what Azure answered.
    /// </summary>
    public AzureMapsSasToken GetAzureMapsSasToken()
    {
        var policy = IpGeolocationPolicy();
        string Get(string name) => policy.GetValueOrDefault(name)?.Trim() ?? string.Empty;
        var tenant = Get(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_TENANT_ID);
        var clientId = Get(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_ID);
        var secret = Get(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_SECRET);
        var subscription = Get(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SUBSCRIPTION_ID);
        var group = Get(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_RESOURCE_GROUP);
        var account = Get(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_ACCOUNT_NAME);
        var principal = Get(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_MANAGED_IDENTITY_PRINCIPAL_ID);
        if (new[] { tenant, clientId, secret, subscription, group, account, principal }.Any(string.IsNullOrEmpty))
            return new AzureMapsSasToken { Error = "The IP geolocation policy does not name an Azure Maps account and the app that may sign its tokens." };

        try
        {
            using var tokenResponse = AzureMapsHttp.PostAsync($"https://login.microsoftonline.com/{Uri.EscapeDataString(tenant)}/oauth2/v2.0/token",
                new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["client_id"] = clientId, ["client_secret"] = secret, ["grant_type"] = "client_credentials",
                    ["scope"] = "https://management.azure.com/.default",
                })).GetAwaiter().GetResult();
            var tokenJson = JsonNode.Parse(tokenResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            var accessToken = tokenJson?["access_token"]?.GetValue<string>();
            if (!tokenResponse.IsSuccessStatusCode || string.IsNullOrEmpty(accessToken))
                return new AzureMapsSasToken { Error = tokenJson?["error_description"]?.GetValue<string>() ?? $"Sign-in to Azure failed ({(int)tokenResponse.StatusCode})." };

            var expires = DateTime.UtcNow.AddHours(1);
            var body = new JsonObject
            {
                ["signingKey"] = "primaryKey", ["principalId"] = principal, ["maxRatePerSecond"] = 500,
                ["start"] = DateTime.UtcNow.AddMinutes(-5).ToString("o", CultureInfo.InvariantCulture),
                ["expiry"] = expires.ToString("o", CultureInfo.InvariantCulture),
            };
            using var request = new HttpRequestMessage(HttpMethod.Post,
                $"https://management.azure.com/subscriptions/{Uri.EscapeDataString(subscription)}/resourceGroups/{Uri.EscapeDataString(group)}/providers/Microsoft.Maps/accounts/{Uri.EscapeDataString(account)}/listSas?api-version=2023-06-01")
            {
                Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json"),
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            using var sasResponse = AzureMapsHttp.SendAsync(request).GetAwaiter().GetResult();
            var sasJson = JsonNode.Parse(sasResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            var sas = sasJson?["accountSasToken"]?.GetValue<string>();
            return sasResponse.IsSuccessStatusCode && !string.IsNullOrEmpty(sas)
                ? new AzureMapsSasToken { Token = sas, ExpiresOn = expires }
                : new AzureMapsSasToken { Error = sasJson?["error"]?["message"]?.GetValue<string>() ?? $"Azure Maps refused the token ({(int)sasResponse.StatusCode})." };
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException or InvalidOperationException)
        {
            return new AzureMapsSasToken { Error = ex.Message };
        }
    }

    /// <summary>
    /// Keeps the stored geolocation of a public address fresh: nothing is due while a row younger than the refresh
    /// period exists (the policy's period when none is given; zero keeps a row for good). The policy names an API
    /// key but no lookup service, so a due lookup leaves what the database holds.
    /// </summary>
    public void CheckAndUpdateIpGeolocationDataFromApi(string ipAddress, int numberOfDaysBetweenIpGeolocationDataRefresh, int orgId, bool includeCheckIfApiEnabled)
    {
        var ip = ipAddress?.Trim();
        if (!IPAddress.TryParse(ip, out var parsed) || !IsPublicIp(parsed))
            return;
        if (includeCheckIfApiEnabled && !CheckIfIpGeolocationAPIEnabled())
            return;
        var days = numberOfDaysBetweenIpGeolocationDataRefresh > 0 ? numberOfDaysBetweenIpGeolocationDataRefresh
            : int.TryParse(IpGeolocationPolicy().GetValueOrDefault(UserSettings.IP_GEOLOCATION_POLICY_NUMBER_OF_DAYS_BETWEEN_IP_REFRESH), out var policyDays)
                ? policyDays : UserSettings.IpGeolocationPolicy_NumberOfDaysBetweenIpRefreshDefaultValue;
        var stored = _db.IpGeolocationData.Where(g => g.ExternalIp == ip).OrderByDescending(g => g.WhoisLastRefreshedDate).FirstOrDefault();
        if (stored != null && (days <= 0 || stored.WhoisLastRefreshedDate >= DateTime.UtcNow.AddDays(-days)))
            return;
        if (stored != null && orgId > 0 && stored.ItemId == 0)
        {
            // A row kept for no organization is claimed by the first organization that reports the address.
            stored.ItemId = orgId;
            _db.SaveChanges();
        }
    }

    #endregion

    #region Pool helpers

    private void RequireIpAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator manages the servers' IP addresses.");
    }

    /// <summary>
    /// The pool is the administrator's; a signed-in user may only add a location's external address (no server,
    /// the locations' pool), which the location pages add before allotting it to the user's space.
    /// </summary>
    private bool MayAddToIpPool(IPAddressPool pool, int serverId) =>
        _security.IsAdministrator || (_security.IsAuthenticated && serverId <= 0 && pool == IPAddressPool.HostedEnterpriseStorage);

    private List<IPAddressesEntity> IpPoolAddresses(IPAddressPool pool, int serverId)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to read IP addresses.");
        return _db.IPAddresses.Where(a => a.PoolID == (int)pool && (serverId <= 0 || a.ServerID == serverId)).ToList();
    }

    private IntResult AddPoolAddress(IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments, bool phone)
    {
        var result = new IntResult { IsSuccess = true };
        if (!MayAddToIpPool(pool, serverId))
        {
            result.AddError("IP_ADDRESSES_ACCESS_DENIED");
            return result;
        }
        var value = externalIP?.Trim();
        if (!(phone ? IsPhoneNumberText(value) : IsIpAddressText(value)) || (!phone && !IsOptionalIpAddressText(internalIP)))
        {
            result.AddError(phone ? "PHONE_NUMBER_INVALID" : "IP_ADDRESS_INVALID");
            return result;
        }
        if (!IpServerExists(serverId))
        {
            result.AddError("SERVER_NOT_FOUND");
            return result;
        }
        if (IpDuplicate(value!, (int)pool, serverId > 0 ? serverId : null, 0))
        {
            result.AddError(phone ? "PHONE_NUMBER_ALREADY_EXISTS" : "IP_ADDRESS_ALREADY_EXISTS");
            return result;
        }
        var address = NewIpAddress(pool, serverId, value!, internalIP, subnetMask, defaultGateway, comments);
        _db.SaveChanges();
        result.Value = address.AddressID;
        return result;
    }

    private ResultObject AddPoolRange(IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments, bool phone)
    {
        var result = new ResultObject { IsSuccess = true };
        if (!MayAddToIpPool(pool, serverId))
            result.AddError("IP_ADDRESSES_ACCESS_DENIED");
        else if (!IpServerExists(serverId))
            result.AddError("SERVER_NOT_FOUND");
        else
            AddPoolRangeRows(pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments, phone, result);
        return result;
    }

    /// <summary>Adds the addresses of the range that the pool lacks and answers them; the ones it holds are named as info.</summary>
    private List<IPAddressesEntity> AddPoolRangeRows(IPAddressPool pool, int serverId, string start, string end, string internalStart, string subnetMask, string defaultGateway, string comments, bool phone, ResultObject result)
    {
        var error = phone ? ExpandPhoneNumberRange(start, end, out var values) : ExpandIpAddressRange(start, end, out values);
        List<string>? internals = null;
        if (error == null && !string.IsNullOrWhiteSpace(internalStart) && !phone)
        {
            error = ExpandIpAddressRange(internalStart, null, out var first) ?? (first.Count == 1 ? null : "IP_ADDRESS_INVALID");
            if (error == null)
                error = ExpandIpAddressRange(first[0], IpOffset(first[0], values.Count - 1), out internals);
        }
        if (error != null)
        {
            result.AddError(error);
            return new();
        }

        int? server = serverId > 0 ? serverId : null;
        var existing = _db.IPAddresses.Where(a => a.PoolID == (int)pool && a.ServerID == server && values.Contains(a.ExternalIP)).Select(a => a.ExternalIP).ToHashSet();
        var added = new List<IPAddressesEntity>();
        for (var i = 0; i < values.Count; i++)
        {
            if (existing.Contains(values[i]))
                result.InfoMessages.Add($"{values[i]} is in the pool already.");
            else
                added.Add(NewIpAddress(pool, serverId, values[i], internals?[i], subnetMask, defaultGateway, comments));
        }
        if (added.Count == 0)
            result.AddError(phone ? "PHONE_NUMBERS_ALREADY_EXIST" : "IP_ADDRESSES_ALREADY_EXIST");
        _db.SaveChanges();
        return added;
    }

    private IPAddressesEntity NewIpAddress(IPAddressPool pool, int serverId, string externalIP, string? internalIP, string? subnetMask, string? defaultGateway, string? comments)
    {
        var address = new IPAddressesEntity { ExternalIP = externalIP, PoolID = (int)pool, ServerID = serverId > 0 ? serverId : null };
        SetIpDetails(address, internalIP, subnetMask, defaultGateway, comments);
        _db.IPAddresses.Add(address);
        return address;
    }

    private static void SetIpDetails(IPAddressesEntity address, string? internalIP, string? subnetMask, string? defaultGateway, string? comments)
    {
        address.InternalIP = IpBlank(internalIP);
        address.SubnetMask = IpBlank(subnetMask);
        address.DefaultGateway = IpBlank(defaultGateway);
        address.Comments = string.IsNullOrWhiteSpace(comments) ? null : comments.Trim();
    }

    private ResultObject UpdatePoolAddress(int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments, bool phone)
    {
        var result = new ResultObject { IsSuccess = true };
        var address = _db.IPAddresses.FirstOrDefault(a => a.AddressID == addressId);
        var value = externalIP?.Trim();
        if (!_security.IsAdministrator)
            result.AddError("IP_ADDRESSES_ACCESS_DENIED");
        else if (address == null)
            result.AddError(phone ? "PHONE_NUMBER_NOT_FOUND" : "IP_ADDRESS_NOT_FOUND");
        else if (!(phone ? IsPhoneNumberText(value) : IsIpAddressText(value)) || (!phone && !IsOptionalIpAddressText(internalIP)))
            result.AddError(phone ? "PHONE_NUMBER_INVALID" : "IP_ADDRESS_INVALID");
        else if (!IpServerExists(serverId))
            result.AddError("SERVER_NOT_FOUND");
        else if (IpDuplicate(value!, (int)pool, serverId > 0 ? serverId : null, addressId))
            result.AddError(phone ? "PHONE_NUMBER_ALREADY_EXISTS" : "IP_ADDRESS_ALREADY_EXISTS");
        else
        {
            address.ExternalIP = value!;
            address.PoolID = (int)pool;
            address.ServerID = serverId > 0 ? serverId : null;
            SetIpDetails(address, internalIP, subnetMask, defaultGateway, comments);
            _db.SaveChanges();
        }
        return result;
    }

    private ResultObject UpdatePoolAddresses(int[] addresses, IPAddressPool pool, int serverId, string subnetMask, string defaultGateway, string comments)
    {
        var result = new ResultObject { IsSuccess = true };
        var ids = (addresses ?? Array.Empty<int>()).Distinct().ToList();
        var rows = _db.IPAddresses.Where(a => ids.Contains(a.AddressID)).ToList();
        if (!_security.IsAdministrator)
            result.AddError("IP_ADDRESSES_ACCESS_DENIED");
        else if (ids.Count == 0 || rows.Count != ids.Count)
            result.AddError("IP_ADDRESS_NOT_FOUND");
        else if (!IpServerExists(serverId))
            result.AddError("SERVER_NOT_FOUND");
        else if (rows.Any(r => IpDuplicate(r.ExternalIP, (int)pool, serverId > 0 ? serverId : null, r.AddressID)))
            result.AddError("IP_ADDRESS_ALREADY_EXISTS");
        else
        {
            foreach (var row in rows)
            {
                row.PoolID = (int)pool;
                row.ServerID = serverId > 0 ? serverId : null;
                SetIpDetails(row, row.InternalIP, subnetMask, defaultGateway, comments);
            }
            _db.SaveChanges();
        }
        return result;
    }

    /// <summary>Deletes addresses with their allotments; one that an item uses is refused and the others go.</summary>
    private ResultObject DeletePoolAddresses(int[] addresses)
    {
        var result = new ResultObject { IsSuccess = true };
        if (!_security.IsAdministrator)
        {
            result.AddError("IP_ADDRESSES_ACCESS_DENIED");
            return result;
        }
        var ids = (addresses ?? Array.Empty<int>()).Distinct().ToList();
        var used = _db.PackageIPAddresses.Where(p => ids.Contains(p.AddressID) && p.ItemID != null).Select(p => p.AddressID).ToHashSet();
        var rows = _db.IPAddresses.Where(a => ids.Contains(a.AddressID)).ToList();
        if (rows.Count != ids.Count)
            result.AddError("IP_ADDRESS_NOT_FOUND");
        foreach (var row in rows.Where(r => used.Contains(r.AddressID)))
            result.AddError($"IP_ADDRESS_USED_BY_ITEM: {row.ExternalIP}");
        var free = rows.Where(r => !used.Contains(r.AddressID)).Select(r => r.AddressID).ToList();
        _db.PackageIPAddresses.RemoveRange(_db.PackageIPAddresses.Where(p => free.Contains(p.AddressID)));
        _db.IPAddresses.RemoveRange(rows.Where(r => free.Contains(r.AddressID)));
        _db.SaveChanges();
        return result;
    }

    private bool IpServerExists(int serverId) => serverId <= 0 || _db.Servers.Any(s => s.ServerID == serverId);

    private bool IpDuplicate(string externalIP, int poolId, int? serverId, int exceptAddressId) =>
        _db.IPAddresses.Any(a => a.ExternalIP == externalIP && a.PoolID == poolId && a.ServerID == serverId && a.AddressID != exceptAddressId);

    /// <summary>
    /// The list rows of the addresses: server, holding space and its owner, item and location. A user other than the
    /// administrator sees the free addresses and those of the spaces it reaches, not the others' allotments.
    /// </summary>
    private List<IPAddressInfo> ToIPAddressInfos(List<IPAddressesEntity> addresses)
    {
        var ids = addresses.Select(a => a.AddressID).ToList();
        var held = _db.PackageIPAddresses.Where(p => ids.Contains(p.AddressID)).ToList().GroupBy(p => p.AddressID).ToDictionary(g => g.Key, g => g.First());
        var packageIds = held.Values.Select(h => h.PackageID).Distinct().ToList();
        var packages = _db.Packages.Where(p => packageIds.Contains(p.PackageID)).Select(p => new { p.PackageID, p.PackageName, p.UserID }).ToDictionary(p => p.PackageID);
        var userIds = packages.Values.Select(p => p.UserID).Distinct().ToList();
        var users = _db.Users.Where(u => userIds.Contains(u.UserID)).Select(u => new { u.UserID, u.Username }).ToDictionary(u => u.UserID, u => u.Username);
        var reachable = userIds.Where(u => _security.IsAdministrator || _security.CanAccessUser(_db, u)).ToHashSet();
        var serverIds = addresses.Where(a => a.ServerID != null).Select(a => a.ServerID!.Value).Distinct().ToList();
        var servers = _db.Servers.Where(s => serverIds.Contains(s.ServerID)).ToDictionary(s => s.ServerID, s => s.ServerName);
        var itemIds = held.Values.Where(h => h.ItemID != null).Select(h => h.ItemID!.Value).Distinct().ToList();
        var items = _db.ServiceItems.Where(i => itemIds.Contains(i.ItemID)).ToDictionary(i => i.ItemID, i => i.ItemName);
        var locationIds = held.Values.Where(h => h.LocationId != null).Select(h => h.LocationId!.Value).Distinct().ToList();
        var locations = _db.OrganizationLocations.Where(l => locationIds.Contains(l.ID)).ToDictionary(l => l.ID, l => l.LocationName);

        var result = new List<IPAddressInfo>();
        foreach (var a in addresses)
        {
            var info = new IPAddressInfo
            {
                AddressId = a.AddressID, ServerId = a.ServerID ?? 0, ServerName = a.ServerID is int s ? servers.GetValueOrDefault(s)! : null!,
                ExternalIP = a.ExternalIP, InternalIP = a.InternalIP!, SubnetMask = a.SubnetMask!, DefaultGateway = a.DefaultGateway!,
                Comments = a.Comments!, PoolId = a.PoolID,
            };
            if (held.TryGetValue(a.AddressID, out var h) && packages.TryGetValue(h.PackageID, out var package))
            {
                if (!reachable.Contains(package.UserID))
                    continue;
                info.PackageId = package.PackageID;
                info.PackageName = package.PackageName!;
                info.Username = users.GetValueOrDefault(package.UserID)!;
                info.ItemId = h.ItemID ?? 0;
                info.ItemName = h.ItemID is int i ? items.GetValueOrDefault(i)! : null!;
                info.LocationId = h.LocationId ?? 0;
                info.LocationName = h.LocationId is int l ? locations.GetValueOrDefault(l)! : null!;
            }
            result.Add(info);
        }
        return result;
    }

    #endregion

    #region Space helpers

    /// <summary>The space, null when there is none; throws where the caller may not reach its owner.</summary>
    private PackageInfo? ReadIpSpace(int packageId) => packageId > 0 ? _packages.GetPackage(packageId) : null;

    private PackageInfo RequireIpSpace(int packageId) =>
        ReadIpSpace(packageId) ?? throw new ArgumentException($"There is no space {packageId}.", nameof(packageId));

    /// <summary>The space for a change, or null with the refusal in the result.</summary>
    private PackageInfo? IpSpaceFor(int packageId, ResultObject result)
    {
        try
        {
            var package = ReadIpSpace(packageId);
            if (package == null)
                result.AddError("PACKAGE_NOT_FOUND");
            return package;
        }
        catch (UnauthorizedAccessException)
        {
            result.AddError("PACKAGE_ACCESS_DENIED");
            return null;
        }
    }

    private bool IpOrganizationInSpace(int packageId, int orgId, ResultObject result)
    {
        if (orgId <= 0 || _db.ServiceItems.Any(i => i.ItemID == orgId && i.PackageID == packageId))
            return true;
        result.AddError("ORGANIZATION_NOT_IN_SPACE");
        return false;
    }

    private void RequireIpOrganizationInSpace(int packageId, int orgId)
    {
        var check = new ResultObject { IsSuccess = true };
        if (!IpOrganizationInSpace(packageId, orgId, check))
            throw new UnauthorizedAccessException(check.ErrorCodes[0]);
    }

    private bool IpLocationInOrganization(int orgId, int locationId, ResultObject result)
    {
        if (locationId <= 0 || _db.OrganizationLocations.Any(l => l.ID == locationId && (orgId <= 0 || l.ItemID == orgId)))
            return true;
        result.AddError("LOCATION_NOT_IN_ORGANIZATION");
        return false;
    }

    /// <summary>The space of an item (an organization), checked for access; an item of no space is the administrator's.</summary>
    private int RequireIpItem(int itemId)
    {
        var packageId = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault();
        if (packageId is int id && ReadIpSpace(id) != null)
            return id;
        RequireIpAdministrator();
        return 0;
    }

    private UnallocatedIPAddressCommentEntity RequireIpComment(int itemId, int id)
    {
        RequireIpItem(itemId);
        return _db.UnallocatedIPAddressComment.FirstOrDefault(c => c.ItemID == itemId && c.ID == id)
            ?? throw new ArgumentException($"Item {itemId} has no comment {id}.", nameof(id));
    }

    /// <summary>
    /// Where the space's new addresses come from: a space below a reseller's space takes the addresses that space
    /// holds and no item uses; a top space, or one below the administrator, the free addresses of the pool on the
    /// server of the space's service for the group (or its own server), with the pool's serverless ones.
    /// </summary>
    private List<(IPAddressesEntity Address, PackageIPAddressesEntity? Held)> IpAllotmentSource(PackageInfo package, string groupName, IPAddressPool pool)
    {
        var holder = IpParentHolder(package);
        if (holder != null)
        {
            var rows = _db.PackageIPAddresses.Where(p => p.PackageID == holder.Value && p.ItemID == null && p.LocationId == null).ToList();
            var ids = rows.Select(r => r.AddressID).ToList();
            var addresses = _db.IPAddresses.Where(a => ids.Contains(a.AddressID) && a.PoolID == (int)pool).ToList();
            return addresses.Select(a => (a, (PackageIPAddressesEntity?)rows.First(r => r.AddressID == a.AddressID))).ToList();
        }

        var serviceId = string.IsNullOrEmpty(groupName) ? 0 : _packages.GetPackageServiceId(package.PackageId, groupName);
        var serverId = serviceId > 0 ? _db.Services.Where(s => s.ServiceID == serviceId).Select(s => s.ServerID).FirstOrDefault() : package.ServerId;
        var taken = _db.PackageIPAddresses.Select(p => p.AddressID);
        return _db.IPAddresses
            .Where(a => a.PoolID == (int)pool && (serverId <= 0 || a.ServerID == serverId || a.ServerID == null) && !taken.Contains(a.AddressID))
            .ToList().Select(a => (a, (PackageIPAddressesEntity?)null)).ToList();
    }

    /// <summary>The parent space that hands addresses down: one whose owner is not an administrator.</summary>
    private int? IpParentHolder(PackageInfo package)
    {
        if (package.ParentPackageId is not int parentId)
            return null;
        var ownerRole = (from p in _db.Packages
                         join u in _db.Users on p.UserID equals u.UserID
                         where p.PackageID == parentId
                         select (int?)u.RoleID).FirstOrDefault();
        return ownerRole == null || ownerRole == (int)UserRole.Administrator ? null : parentId;
    }

    private void AllotIpAddresses(PackageInfo package, List<(IPAddressesEntity Address, PackageIPAddressesEntity? Held)> chosen, int orgId, int? locationId)
    {
        foreach (var (address, held) in chosen)
        {
            var row = held ?? _db.PackageIPAddresses.Add(new PackageIPAddressesEntity { AddressID = address.AddressID }).Entity;
            row.PackageID = package.PackageId;
            row.ItemID = null;
            row.IsPrimary = false;
            row.OrgID = orgId > 0 ? orgId : null;
            row.LocationId = locationId > 0 ? locationId : null;
        }
        _db.SaveChanges();
    }

    /// <summary>
    /// How many more addresses the group's quota lets the space hold (-1: no limit); a group with no address quota
    /// has no limit. The space's own allotments of the pool count as used.
    /// </summary>
    private int IpQuotaRoom(PackageInfo package, string groupName, IPAddressPool pool)
    {
        var quotaName = string.Equals(groupName, "Web", StringComparison.OrdinalIgnoreCase) ? "Web.IPAddresses"
            : string.Equals(groupName, "VPS", StringComparison.OrdinalIgnoreCase) ? "VPS2016.ExternalIPAddressesNumber" : null;
        var quota = quotaName == null ? null : _packages.GetPackageQuota(package.PackageId, quotaName);
        if (quota == null || quota.QuotaAllocatedValue == -1)
            return -1;
        var ids = _db.PackageIPAddresses.Where(p => p.PackageID == package.PackageId).Select(p => p.AddressID).ToList();
        var used = _db.IPAddresses.Count(a => ids.Contains(a.AddressID) && a.PoolID == (int)pool);
        return Math.Max(0, quota.QuotaAllocatedValue - used);
    }

    private bool WithinIpQuota(PackageInfo package, string groupName, IPAddressPool pool, int count, ResultObject result)
    {
        var room = IpQuotaRoom(package, groupName, pool);
        if (room < 0 || count <= room)
            return true;
        result.AddError("IP_ADDRESSES_QUOTA_EXCEEDED");
        return false;
    }

    /// <summary>The addresses that the space (and with <paramref name="recursive"/> its nested spaces) holds, checked for access.</summary>
    private List<PackageIPAddressesEntity> PackageIpAddressRows(int packageId, int orgId, IPAddressPool pool, int? locationId, bool recursive)
    {
        if (ReadIpSpace(packageId) == null)
            return new();
        var packageIds = recursive ? IpSpaceTree(packageId) : new List<int> { packageId };
        var query = _db.PackageIPAddresses.Where(p => packageIds.Contains(p.PackageID));
        if (orgId > 0)
            query = query.Where(p => p.OrgID == orgId);
        if (locationId is int location)
            query = location > 0 ? query.Where(p => p.LocationId == location) : query.Where(p => p.LocationId == null);
        var poolIds = _db.IPAddresses.Where(a => a.PoolID == (int)pool).Select(a => a.AddressID);
        return query.Where(p => poolIds.Contains(p.AddressID)).ToList();
    }

    private List<int> IpSpaceTree(int packageId)
    {
        var all = _db.Packages.Select(p => new { p.PackageID, p.ParentPackageID }).ToList();
        var result = new List<int> { packageId };
        for (var i = 0; i < result.Count; i++)
            result.AddRange(all.Where(p => p.ParentPackageID == result[i] && !result.Contains(p.PackageID)).Select(p => p.PackageID));
        return result;
    }

    private PackageIPAddressesPaged PagedPackageIpAddresses(int packageId, int orgId, IPAddressPool pool, int? locationId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive, bool geolocation)
    {
        var rows = IpFilterRows(ToPackageIPAddresses(PackageIpAddressRows(packageId, orgId, pool, locationId, recursive), geolocation), filterColumn, filterValue).ToList();
        return new PackageIPAddressesPaged { Count = rows.Count, Items = IpPage(IpSortRows(rows, sortColumn), startRow, maximumRows).ToArray() };
    }

    private List<IPAddressesEntity> IpAddressesOf(List<PackageIPAddressesEntity> rows)
    {
        var ids = rows.Select(r => r.AddressID).ToList();
        return _db.IPAddresses.Where(a => ids.Contains(a.AddressID)).ToList();
    }

    private List<PackageIPAddress> ToPackageIPAddresses(List<PackageIPAddressesEntity> rows, bool geolocation)
    {
        var addresses = IpAddressesOf(rows).ToDictionary(a => a.AddressID);
        var itemIds = rows.Where(r => r.ItemID != null).Select(r => r.ItemID!.Value).Distinct().ToList();
        var itemTypes = _db.ServiceItems.Where(i => itemIds.Contains(i.ItemID)).ToDictionary(i => i.ItemID, i => i.ItemTypeID ?? 0);
        var locationIds = rows.Where(r => r.LocationId != null).Select(r => r.LocationId!.Value).Distinct().ToList();
        var locations = _db.OrganizationLocations.Where(l => locationIds.Contains(l.ID)).ToDictionary(l => l.ID, l => l.LocationName);
        return rows.Where(r => addresses.ContainsKey(r.AddressID)).Select(r =>
        {
            var a = addresses[r.AddressID];
            return new PackageIPAddress
            {
                PackageAddressID = r.PackageAddressID, AddressID = a.AddressID, ExternalIP = a.ExternalIP, InternalIP = a.InternalIP!,
                SubnetMask = a.SubnetMask!, DefaultGateway = a.DefaultGateway!, Comments = a.Comments!,
                LocationId = r.LocationId ?? 0, LocationName = r.LocationId is int l ? locations.GetValueOrDefault(l)! : null!,
                Default = r.IsPrimary, ItemTypeId = r.ItemID is int i ? itemTypes.GetValueOrDefault(i) : 0, NumberOfUsed = r.ItemID != null ? 1 : 0,
                GeolocationData = geolocation ? GetIpGeolocationDataFromDb(a.ExternalIP) : null,
            };
        }).ToList();
    }

    /// <summary>The addresses that the organization's allotments of the space name (all the space's when no organization is given).</summary>
    private List<IPAddressesEntity> OrganizationIpAddresses(int packageId, int orgId)
    {
        var ids = _db.PackageIPAddresses.Where(p => p.PackageID == packageId && (orgId <= 0 || p.OrgID == orgId)).Select(p => p.AddressID).ToList();
        return _db.IPAddresses.Where(a => ids.Contains(a.AddressID)).ToList();
    }

    /// <summary>The address, when the space (and the organization, when given) holds it; else null with the refusal.</summary>
    private IPAddressesEntity? HeldIpAddress(int packageId, int orgId, int addressId, ResultObject result)
    {
        if (IpSpaceFor(packageId, result) == null || !IpOrganizationInSpace(packageId, orgId, result))
            return null;
        if (!_db.PackageIPAddresses.Any(p => p.PackageID == packageId && p.AddressID == addressId && (orgId <= 0 || p.OrgID == orgId)))
        {
            result.AddError("IP_ADDRESSES_NOT_IN_SPACE");
            return null;
        }
        return _db.IPAddresses.First(a => a.AddressID == addressId);
    }

    /// <summary>
    /// Adds a range to the pool (or takes the pool's free ones that match) and allots it to the space; answers the
    /// addresses allotted, none when the space held them all already.
    /// </summary>
    private int[] AddIpAddressesToSpace(PackageInfo package, int orgId, int? locationId, IPAddressPool pool, int serverId, string start, string? end, string? internalIP, string? subnetMask, string? defaultGateway, string? comments)
    {
        var error = ExpandIpAddressRange(start, end, out var values);
        if (error != null)
            throw new ArgumentException(error, nameof(start));
        if (!IsOptionalIpAddressText(internalIP))
            throw new ArgumentException("IP_ADDRESS_INVALID", nameof(internalIP));

        var inSpace = OrganizationIpAddresses(package.PackageId, orgId).Select(a => a.ExternalIP).ToHashSet();
        int? server = serverId > 0 ? serverId : null;
        var taken = _db.PackageIPAddresses.Select(p => p.AddressID);
        var free = _db.IPAddresses.Where(a => a.PoolID == (int)pool && a.ServerID == server && values.Contains(a.ExternalIP) && !taken.Contains(a.AddressID)).ToList();
        var held = _db.IPAddresses.Where(a => a.PoolID == (int)pool && a.ServerID == server && values.Contains(a.ExternalIP) && taken.Contains(a.AddressID)).Select(a => a.ExternalIP).ToHashSet();

        var chosen = new List<(IPAddressesEntity, PackageIPAddressesEntity?)>();
        foreach (var value in values.Where(v => !inSpace.Contains(v) && !held.Contains(v)))
        {
            var address = free.FirstOrDefault(a => a.ExternalIP == value);
            if (address == null)
                address = NewIpAddress(pool, serverId, value, values.Count == 1 ? internalIP : null, subnetMask, defaultGateway, comments);
            else if (values.Count == 1)
                SetIpDetails(address, internalIP, subnetMask, defaultGateway, comments);
            chosen.Add((address, null));
        }
        _db.SaveChanges();
        AllotIpAddresses(package, chosen, orgId, locationId);
        return chosen.Select(c => c.Item1.AddressID).ToArray();
    }

    private ResultObject DeallocateIpAddresses(int packageId, int[] packageAddressIds, bool remove, bool keepUsedByItems)
    {
        var result = new ResultObject { IsSuccess = true };
        var package = IpSpaceFor(packageId, result);
        if (package == null)
            return result;
        var ids = (packageAddressIds ?? Array.Empty<int>()).Distinct().ToList();
        var rows = _db.PackageIPAddresses.Where(p => p.PackageID == packageId && ids.Contains(p.PackageAddressID)).ToList();
        if (ids.Count == 0 || rows.Count != ids.Count)
        {
            result.AddError("IP_ADDRESSES_NOT_IN_SPACE");
            return result;
        }
        if (keepUsedByItems && rows.Any(r => r.ItemID != null))
        {
            result.AddError("IP_ADDRESS_USED_BY_ITEM");
            return result;
        }
        var holder = IpParentHolder(package);
        foreach (var row in rows)
        {
            row.LocationId = null;
            if (!remove)
                continue;
            if (holder is int parentId)
            {
                // Back to the reseller's space that handed it down.
                row.PackageID = parentId;
                row.ItemID = null;
                row.OrgID = null;
                row.IsPrimary = false;
            }
            else
                _db.PackageIPAddresses.Remove(row);
        }
        _db.SaveChanges();
        return result;
    }

    #endregion

    #region Address text

    private static string? IpBlank(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();

    private static bool IsIpAddressText(string? value) => !string.IsNullOrEmpty(value) && !value.Contains('/') && IPAddress.TryParse(value, out _)
        && (value.Contains(':') || value.Count(c => c == '.') == 3);

    private static bool IsOptionalIpAddressText(string? value) => string.IsNullOrWhiteSpace(value) || IsIpAddressText(value.Trim());

    private static bool IsPhoneNumberText(string? value) =>
        !string.IsNullOrEmpty(value) && value.TrimStart('+').Length is > 0 and <= 20 && value.TrimStart('+').All(char.IsAsciiDigit);

    private static bool IsPublicIp(IPAddress address)
    {
        if (IPAddress.IsLoopback(address) || address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6Any))
            return false;
        if (address.AddressFamily == AddressFamily.InterNetworkV6)
            return !address.IsIPv6LinkLocal && !address.IsIPv6SiteLocal && !address.IsIPv6UniqueLocal && !address.IsIPv6Multicast;
        var b = address.GetAddressBytes();
        return !(b[0] == 10 || (b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168)
            || (b[0] == 169 && b[1] == 254) || (b[0] == 100 && b[1] >= 64 && b[1] <= 127) || b[0] >= 224);
    }

    /// <summary>
    /// The addresses from start to end, or of a CIDR block given as the start (an IPv4 block over two addresses
    /// without its network and broadcast addresses); null, or the error code.
    /// </summary>
    private static string? ExpandIpAddressRange(string? start, string? end, out List<string> values)
    {
        values = new();
        start = start?.Trim();
        end = IpBlank(end);
        BigInteger first, last;
        AddressFamily family;
        if (start != null && start.Contains('/'))
        {
            var parts = start.Split('/');
            if (end != null || parts.Length != 2 || !IsIpAddressText(parts[0]) || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var prefix))
                return "IP_ADDRESS_RANGE_INVALID";
            var network = IPAddress.Parse(parts[0]);
            family = network.AddressFamily;
            var bits = family == AddressFamily.InterNetwork ? 32 : 128;
            if (prefix > bits || bits - prefix > 20)
                return prefix > bits ? "IP_ADDRESS_RANGE_INVALID" : "IP_ADDRESS_RANGE_TOO_LARGE";
            var size = BigInteger.One << (bits - prefix);
            first = IpToNumber(network) / size * size;
            last = first + size - 1;
            if (family == AddressFamily.InterNetwork && bits - prefix >= 2)
            {
                first += 1;
                last -= 1;
            }
        }
        else
        {
            if (!IsIpAddressText(start) || (end != null && !IsIpAddressText(end)))
                return "IP_ADDRESS_INVALID";
            var from = IPAddress.Parse(start!);
            var to = end == null ? from : IPAddress.Parse(end);
            family = from.AddressFamily;
            if (to.AddressFamily != family)
                return "IP_ADDRESS_RANGE_INVALID";
            first = IpToNumber(from);
            last = IpToNumber(to);
            if (last < first)
                return "IP_ADDRESS_RANGE_INVALID";
        }
        if (last - first + 1 > MaxIpAddressesInRange)
            return "IP_ADDRESS_RANGE_TOO_LARGE";
        for (var n = first; n <= last; n++)
            values.Add(IpFromNumber(n, family).ToString());
        return null;
    }

    /// <summary>The numbers from start to end, keeping the start's '+' and its width.</summary>
    private static string? ExpandPhoneNumberRange(string? start, string? end, out List<string> values)
    {
        values = new();
        start = start?.Trim();
        end = IpBlank(end);
        if (!IsPhoneNumberText(start) || (end != null && !IsPhoneNumberText(end)))
            return "PHONE_NUMBER_INVALID";
        var plus = start!.StartsWith('+') ? "+" : "";
        var digits = start.TrimStart('+');
        var first = BigInteger.Parse(digits, CultureInfo.InvariantCulture);
        var last = end == null ? first : BigInteger.Parse(end.TrimStart('+'), CultureInfo.InvariantCulture);
        if (last < first)
            return "PHONE_NUMBER_RANGE_INVALID";
        if (last - first + 1 > MaxIpAddressesInRange)
            return "PHONE_NUMBER_RANGE_TOO_LARGE";
        for (var n = first; n <= last; n++)
            values.Add(plus + n.ToString(CultureInfo.InvariantCulture).PadLeft(digits.Length, '0'));
        return null;
    }

    private static string IpOffset(string address, int offset)
    {
        var ip = IPAddress.Parse(address);
        return IpFromNumber(IpToNumber(ip) + offset, ip.AddressFamily).ToString();
    }

    private static BigInteger IpToNumber(IPAddress address) => new(address.GetAddressBytes(), isUnsigned: true, isBigEndian: true);

    private static IPAddress IpFromNumber(BigInteger number, AddressFamily family)
    {
        var length = family == AddressFamily.InterNetwork ? 4 : 16;
        var bytes = number.ToByteArray(isUnsigned: true, isBigEndian: true);
        var padded = new byte[length];
        Array.Copy(bytes, Math.Max(0, bytes.Length - length), padded, Math.Max(0, length - bytes.Length), Math.Min(length, bytes.Length));
        return new IPAddress(padded);
    }

    /// <summary>Orders addresses by their numbers (IPv4 before IPv6), other text after them as text.</summary>
    private sealed class IpAddressComparer : IComparer<object?>, IComparer<string?>
    {
        public static readonly IpAddressComparer Instance = new();

        public int Compare(string? x, string? y) => Compare((object?)x, y);

        public int Compare(object? x, object? y)
        {
            var a = x as string;
            var b = y as string;
            if (a != null && b != null && IPAddress.TryParse(a, out var ia) && IPAddress.TryParse(b, out var ib))
            {
                var family = ia.AddressFamily.CompareTo(ib.AddressFamily);
                return family != 0 ? family : IpToNumber(ia).CompareTo(IpToNumber(ib));
            }
            if (x is IComparable cx && y != null && x.GetType() == y.GetType())
                return cx.CompareTo(y);
            return string.Compare(x?.ToString(), y?.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Filters on one named property, or on all when none is named, SQL LIKE style ('%' and '*'), case-insensitively.</summary>
    private static IEnumerable<T> IpFilterRows<T>(IEnumerable<T> rows, string? column, string? value)
    {
        var pattern = (value ?? "").Replace("*", "%").Trim().Trim('%');
        if (string.IsNullOrEmpty(pattern))
            return rows;
        var props = typeof(T).GetProperties().Where(p => (p.PropertyType == typeof(string) || p.PropertyType.IsPrimitive)
            && (string.IsNullOrEmpty(column) || string.Equals(p.Name, column, StringComparison.OrdinalIgnoreCase))).ToList();
        var parts = pattern.Split('%', StringSplitOptions.RemoveEmptyEntries);
        return rows.Where(r => props.Any(p =>
        {
            var text = p.GetValue(r)?.ToString();
            var at = 0;
            foreach (var part in parts)
            {
                var i = text?.IndexOf(part, at, StringComparison.OrdinalIgnoreCase) ?? -1;
                if (i < 0)
                    return false;
                at = i + part.Length;
            }
            return true;
        }));
    }

    /// <summary>Orders by "Column" or "Column DESC", addresses as numbers; no column (or an unknown one) orders by external address.</summary>
    private static IEnumerable<T> IpSortRows<T>(IEnumerable<T> rows, string? sortColumn)
    {
        var parts = (sortColumn ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var prop = parts.Length == 0 ? null : typeof(T).GetProperties().FirstOrDefault(p => string.Equals(p.Name, parts[0], StringComparison.OrdinalIgnoreCase));
        prop ??= typeof(T).GetProperty("ExternalIP");
        if (prop == null)
            return rows;
        var desc = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
        return desc ? rows.OrderByDescending(r => prop.GetValue(r), IpAddressComparer.Instance) : rows.OrderBy(r => prop.GetValue(r), IpAddressComparer.Instance);
    }

    private static IEnumerable<T> IpPage<T>(IEnumerable<T> rows, int startRow, int maximumRows) =>
        rows.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue);

    #endregion

    #region Geolocation helpers

    /// <summary>
    /// The IP geolocation policy (a user setting of the system policies): the nearest one up the signed-in user's
    /// owner chain, else the top administrator's.
    /// </summary>
    private Dictionary<string, string?> IpGeolocationPolicy()
    {
        var chain = new List<int>();
        int? current = _security.IsAuthenticated ? (_security.EffectiveUserId > 0 ? _security.EffectiveUserId : _security.UserId) : null;
        for (var depth = 0; current is int id && depth < 64 && !chain.Contains(id); depth++)
        {
            chain.Add(id);
            current = _db.Users.Where(u => u.UserID == id).Select(u => u.OwnerID).FirstOrDefault();
        }
        chain.AddRange(_db.Users.Where(u => u.OwnerID == null && u.RoleID == (int)UserRole.Administrator).OrderBy(u => u.UserID).Select(u => u.UserID).ToList());
        var rows = _db.UserSettings.Where(s => chain.Contains(s.UserID) && s.SettingsName == UserSettings.IP_GEOLOCATION_POLICY).ToList();
        var owner = chain.FirstOrDefault(id => rows.Any(r => r.UserID == id));
        return rows.Where(r => r.UserID == owner).GroupBy(r => r.PropertyName).ToDictionary(g => g.Key, g => g.First().PropertyValue);
    }

    private static IpGeolocationDataDbModel ToIpGeolocation(IpGeolocationDataEntity row)
    {
        var exists = row.LocationLatitude != null && row.LocationLongitude != null;
        return new IpGeolocationDataDbModel
        {
            LocationLatitude = row.LocationLatitude ?? 0, LocationLongitude = row.LocationLongitude ?? 0, LocationExists = exists,
            LocationCountry = row.LocationCountry, LocationRegion = row.LocationRegion, LocationCity = row.LocationCity,
            LocationPostalCode = row.LocationPostalCode, LocationTimezone = row.LocationTimezone,
            AsAsn = row.AsAsn, AsName = row.AsName, AsRoute = row.AsRoute, AsDomain = row.AsDomain, AsType = row.AsType,
            Isp = row.Isp, ConnectionType = row.ConnectionType, Domains = row.Domains,
            LocationFullText = string.Join(", ", new[] { row.LocationCity, row.LocationRegion, row.LocationPostalCode, row.LocationCountry }.Where(s => !string.IsNullOrWhiteSpace(s))),
        };
    }

    private static UnallocatedIPAddressComment ToIpComment(UnallocatedIPAddressCommentEntity c) => new()
    {
        ID = c.ID, ItemID = c.ItemID, ExternalIP = c.ExternalIP!, Comments = c.Comments!, LastSeen = c.LastSeen, CreatedDate = c.CreatedDate,
    };

    #endregion
}
