/*
 * Converts agent-reported device records and directory-managed mobile device records into the UI
 * objects the portal returns. MapDevice reads OS and board details out of the agent's JSON info
 * string through ParseInfo. MapMobileDevice reduces free-text platform and ownership values to a
 * small fixed vocabulary through NormalizePlatform and NormalizeOwnership. The class holds no
 * state. Text fields that are missing or cannot be parsed come out as empty strings, except the
 * ScreenConnectId value, which can stay null.
 */
using System;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Core.WebDavPortal.Dto.Devices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json;

namespace TalleRex.Core.WebDavPortal.Server.Mapper;

internal static class DevicesMapper
{
    /// <summary>
    /// canRemoteAccess is copied through unchanged; nothing about the device record affects it.
    /// </summary>
    public static ManagedDeviceUi MapDevice(DeviceInfo d, bool canRemoteAccess)
    {
        if (d is null)
            throw new System.ArgumentNullException(nameof(d));

        // The heartbeat is relabelled as local time without shifting the clock value, so the
        // attached offset is this server's local offset.
        var lastSeen = new DateTimeOffset(
            DateTime.SpecifyKind(d.LastHeartbeat, DateTimeKind.Local));

        // Online status is judged from the raw heartbeat, not from lastSeen.
        bool  online = DeviceStatusHelper.IsDeviceOnline(d.LastHeartbeat);
        var (os, osVersion, manufacturer, model, screenConnectId) = ParseInfo(d.Info);

        // A non-empty FriendlyName wins over Name, and with both missing the name is an empty
        // string.
        return new ManagedDeviceUi
        {
            Id                  = d.Guid.ToString(),
            Name                = string.IsNullOrEmpty(d.FriendlyName) ? d.Name ?? "" : d.FriendlyName,
            Type                = d.DeviceType.ToString(),
            Os                  = os,
            OsVersion           = osVersion,
            Manufacturer        = manufacturer,
            Model               = model,
            Online              = online,
            LastOnline          = lastSeen,
            ScreenConnectId     = screenConnectId,
            CanRemoteAccess    = canRemoteAccess,
        };
    }

    /// <summary>
    /// Id falls back from DeviceId to ObjectId and then to an empty string.
    /// </summary>
    public static MobileDeviceUi MapMobileDevice(ManagedDeviceInfo d)
    {
        if (d is null)
            throw new System.ArgumentNullException(nameof(d));

        string platform = NormalizePlatform(d.OperatingSystem);

        // The normalized platform fills both Platform and Model. The three states of IsCompliant
        // map to compliant, nonCompliant and unknown.
        return new MobileDeviceUi
        {
            Id             = d.DeviceId ?? d.ObjectId ?? "",
            Name           = d.DisplayName ?? "",
            Platform       = platform,
            OsVersion      = d.Version ?? "",
            Model          = platform,
            LastSync       = d.Activity,
            EnrollmentDate = d.Registered,
            ComplianceState = d.IsCompliant switch
            {
                true  => "compliant",
                false => "nonCompliant",
                null  => "unknown",
            },
            Owner          = NormalizeOwnership(d.Ownership),
        };
    }

    /// <summary>
    /// Matching is a case-insensitive substring search. The iPad test runs before the iOS test, so
    /// "iOS (iPad)" yields iPadOS. An unrecognised value such as "Windows" comes back unchanged, in
    /// its original casing.
    /// </summary>
    private static string NormalizePlatform(string? os)
    {
        if (string.IsNullOrEmpty(os)) return "";
        string o = os.ToLowerInvariant();
        if (o.Contains("ipad"))    return "iPadOS";
        if (o.Contains("ios"))     return "iOS";
        if (o.Contains("android")) return "Android";
        return os;
    }

    /// <summary>
    /// "BYOD" maps to personal and "CorporateOwned" to company. Personal is tested first, so a
    /// value containing both wins as personal, and unknown values pass through as given.
    /// </summary>
    private static string NormalizeOwnership(string? ownership)
    {
        if (string.IsNullOrEmpty(ownership)) return "";
        string o = ownership.ToLowerInvariant();
        if (o.Contains("personal") || o.Contains("byod")) return "personal";
        if (o.Contains("company")  || o.Contains("corp"))  return "company";
        return ownership;
    }

    private static (string os, string osVersion, string manufacturer, string model, string? screenConnectId) ParseInfo(string info)
    {
        if (string.IsNullOrEmpty(info))
            return ("", "", "", "", null);

        // Invalid JSON makes DeserializeObject throw, which is caught here. Invalid JSON, a JSON
        // null, or a missing SystemInfo yields the empty result.
        AgentInfo? agentInfo;
        try
        {
            agentInfo = JsonConvert.DeserializeObject<AgentInfo>(info);
        }
        catch (JsonException)
        {
            return ("", "", "", "", null);
        }
        var sysInfo   = agentInfo?.SystemInfo;
        if (sysInfo is null)
            return ("", "", "", "", null);

        string os           = sysInfo.OS?.Caption                                              ?? "";
        // DisplayVersion is used when it is non-empty, otherwise Version. The second branch can
        // dereference OS directly, because a null OS would have selected the first branch.
        string osVersion    = string.IsNullOrEmpty(sysInfo.OS?.DisplayVersion)
                                ? sysInfo.OS?.Version ?? ""
                                : sysInfo.OS.DisplayVersion;
        string manufacturer = sysInfo.Motherboard?.Manufacturer                                ?? "";
        // Model is preferred over Product in the same way, so a board that reports only Product
        // still gets a model string.
        string model        = string.IsNullOrEmpty(sysInfo.Motherboard?.Model)
                                ? sysInfo.Motherboard?.Product ?? ""
                                : sysInfo.Motherboard.Model;

        return (os, osVersion, manufacturer, model, sysInfo.ScreenConnectID);
    }
}
