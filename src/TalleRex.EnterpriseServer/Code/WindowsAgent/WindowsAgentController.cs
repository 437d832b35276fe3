using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// Devices of organizations and their Windows agent. A device is a Device row of an organization's service item
/// (ItemID), with its last report in DeviceInfo and its users in DeviceUsers. The agent reaches it through the
/// WebDavPortal server's agent API, whose own authentication stands for the device (no panel user is signed in there);
/// the portal's pages reach a device through the owner of its organization's space, as organizations are reached.
/// </summary>
public partial class WindowsAgentController : IWindowsAgentController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    /// <summary>Answered by RegisterDevice when the device's organization has been deleted.</summary>
    public const int ErrorOrganizationDeleted = -3704;
    public const int ErrorDeviceNotFound = -3701;
    public const int ErrorInvalidDevice = -3702;
    public const int ErrorAccessDenied = -55;

    /// <summary>A device is online while its last heartbeat is younger than this.</summary>
    internal static readonly TimeSpan OnlineWindow = TimeSpan.FromMinutes(10);

    public WindowsAgentController(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    /// <summary>Another service of the request, taken when a member needs it (mail, system settings).</summary>
    private T Service<T>() where T : notnull => (T)(_services.GetService(typeof(T))
        ?? throw new InvalidOperationException($"{typeof(T).Name} is not registered."));

    /// <summary>
    /// The schema made from the model holds the entities' plain string columns as NOT NULL; a new row gets "" where
    /// the agent told nothing.
    /// </summary>
    private static T Blank<T>(T row) where T : class
    {
        foreach (var p in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite && p.GetValue(row) == null))
            p.SetValue(row, "");
        return row;
    }

    private IQueryable<DeviceEntity> Devices(bool deleted = false) => _db.Device.Where(d => d.Deleted == deleted);

    private DeviceEntity? FindDevice(Guid guid, int? orgItemId) =>
        _db.Device.Where(d => d.Guid == guid && (orgItemId == null || d.ItemID == orgItemId))
            .OrderBy(d => d.Deleted).ThenByDescending(d => d.LastHeartbeat).FirstOrDefault();

    /// <summary>Whether the signed-in user reaches the organization item through the owner of its space.</summary>
    private bool CanAccessOrgItem(int? itemId)
    {
        if (itemId is not int id)
            return _security.IsAdministrator;
        var owner = (from i in _db.ServiceItems
                     join p in _db.Packages on i.PackageID equals p.PackageID
                     where i.ItemID == id
                     select (int?)p.UserID).FirstOrDefault();
        return owner is int userId && _security.CanAccessUser(_db, userId);
    }

    private void CheckOrgItemAccess(int? itemId)
    {
        if (!CanAccessOrgItem(itemId))
            throw new UnauthorizedAccessException($"The signed-in user may not access the devices of organization {itemId}.");
    }

    /// <summary>A device that the signed-in user may reach, or an exception.</summary>
    private DeviceEntity AccessibleDevice(int deviceId)
    {
        var device = _db.Device.FirstOrDefault(d => d.ID == deviceId)
            ?? throw new ArgumentException($"Device {deviceId} doesn't exist.", nameof(deviceId));
        CheckOrgItemAccess(device.ItemID);
        return device;
    }

    private DeviceInfoLite ToLite(DeviceEntity d) => new()
    {
        Id = d.ID,
        Guid = d.Guid,
        ItemId = d.ItemID ?? 0,
        Name = d.Name,
        IsRemoteAd = d.IsRemoteAd == true,
        IsApiKeySet = !string.IsNullOrEmpty(d.ApiKey),
        OrganizationLocationId = d.OrganizationLocationId ?? 0,
        DisableIpBasedLocation = d.DisableIpBasedLocation,
    };

    /// <summary>The device's row for the pages; the report (Info) only where asked, as it is large.</summary>
    private IQueryable<DeviceInfo> DeviceRows(IQueryable<DeviceEntity> devices, bool withInfo) =>
        from d in devices
        select new DeviceInfo
        {
            ID = d.ID,
            Guid = d.Guid,
            Name = d.Name,
            FriendlyName = d.FriendlyName,
            ItemID = d.ItemID ?? 0,
            PackageId = d.ServiceItem.PackageID ?? 0,
            SettingId = d.SettingId ?? 0,
            SettingName = d.Setting.Name,
            DeviceType = (DeviceType)d.DeviceType,
            LastHeartbeat = d.LastHeartbeat,
            IoTName = d.IoTName,
            IoTEnabled = d.IoTName != null && d.IoTName != "",
            ExcludeFromIntuneCompliance = d.ExcludeFromIntuneCompliance,
            ExclusionReason = d.ExclusionReason,
            OrganizationLocationId = d.OrganizationLocationId,
            DisableIpBasedLocation = d.DisableIpBasedLocation,
            IsRemoteAd = d.IsRemoteAd == true,
            Deleted = d.Deleted,
            AssetId = d.AssetId,
            AzureAdMigrationStatusDescription = d.AzureAdMigrationStatusDescription,
            PrimaryUserPrincipalName = d.PrimaryUserPrincipalName,
            Info = withInfo ? d.DeviceInfo.Info : null,
            AgentVersion = d.DeviceInfo.AgentVersion,
            OperatingSystem = d.DeviceInfo.OsCaption,
            ScreenConnectId = d.DeviceInfo.ScreenConnectId,
            AzureAdJoined = d.DeviceInfo != null && d.DeviceInfo.AzureAdJoined,
            WindowsAutopilotState = d.DeviceInfo.WindowsAutopilotState,
            DexScoreOverall = d.DeviceInfo.DexScoreOverall ?? 0,
            CloudUpdateTransitionError = d.DeviceInfo.CloudUpdateTransitionError,
            CurrentUser = d.DeviceUsers.OrderByDescending(u => u.LastHeartbeat).Select(u => u.Name).FirstOrDefault(),
            UserName = d.DeviceUsers.OrderByDescending(u => u.LastHeartbeat).Select(u => u.Name).FirstOrDefault(),
            AntivirusStatus = d.DeviceUsers.OrderByDescending(u => u.LastHeartbeat).Select(u => u.AntivirusStatus).FirstOrDefault(),
        };
}
