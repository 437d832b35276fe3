using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments;
using TalleRex.Providers.Base.Intune.Base;
using TalleRex.Providers.Base.Intune.Assignments;

namespace TalleRex.Core.Providers.MicrosoftOnline.Intune.Helpers;

/// <summary>
/// Static helpers for converting Intune API enum values and strings to/from typed values.
/// All mapping is centralised here so consuming assemblies stay free of individual switch statements.
/// </summary>
public static class IntuneApiExtensions
{
    /// <summary>
    /// Built once on first use by scanning every loaded assembly for concrete IIntuneAppConfig
    /// types, so config types in assemblies loaded after the first lookup are never mapped.
    /// </summary>
    private static readonly Lazy<Dictionary<string, (IntuneAppOs Os, IntuneAppType Type)>> OdataTypeMap = new(() =>
    {
        // Keys compare case-insensitively, so OData type strings that differ only in letter case
        // resolve to the same entry.
        var map = new Dictionary<string, (IntuneAppOs Os, IntuneAppType Type)>(StringComparer.OrdinalIgnoreCase);
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type[] types;
            // If some types fail to load, the scan keeps the ones that did load rather than
            // skipping the whole assembly.
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray()!; }

            // Sorting by type name makes the first-registered winner deterministic when two
            // configs report the same OData type.
            foreach (var type in types.OrderBy(t => t.Name))
            {
                if (type == null || type.IsAbstract || type.IsInterface) continue;
                if (!typeof(TalleRex.Providers.Base.Intune.Configs.IIntuneAppConfig).IsAssignableFrom(type)) continue;
                try
                {
                    // Each candidate must have a public parameterless constructor; types that
                    // cannot be created or whose properties throw are skipped silently by the
                    // catch below.
                    var instance = Activator.CreateInstance(type) as TalleRex.Providers.Base.Intune.Configs.IIntuneAppConfig;
                    if (instance == null) continue;
                    var odataType = instance.ODataType;
                    // The first type to claim an OData string keeps it; later duplicates and empty
                    // strings are ignored.
                    if (!string.IsNullOrEmpty(odataType) && !map.ContainsKey(odataType))
                        map[odataType] = (instance.Os, instance.Type);
                }
                catch { }
            }
        }
        return map;
    });

    /// <summary>
    /// Maps an Intune OData platform type string to <see cref="IntuneAppOs"/>.
    /// </summary>
    public static IntuneAppOs ToOs(this string? intuneType)
    {
        // Null, empty or whitespace input maps to None without touching the lazy map.
        if (string.IsNullOrWhiteSpace(intuneType)) return IntuneAppOs.None;
        return OdataTypeMap.Value.TryGetValue(intuneType, out var result) ? result.Os : IntuneAppOs.None;
    }

    /// <summary>
    /// Maps an Intune OData type string to <see cref="IntuneAppType"/>.
    /// </summary>
    public static IntuneAppType ToAppType(this string? intuneType)
    {
        if (string.IsNullOrWhiteSpace(intuneType)) return IntuneAppType.None;
        return OdataTypeMap.Value.TryGetValue(intuneType, out var result) ? result.Type : IntuneAppType.None;
    }

    /// <summary>
    /// Returns the standard Win32 app return-code set (success, soft/hard reboot, install in progress).
    /// </summary>
    public static List<ReturnCode> GetReturnCodes() =>
    [
        new() { Code = 0,    Type = ReturnCodeType.Success },
        new() { Code = 1707, Type = ReturnCodeType.Success },
        new() { Code = 3010, Type = ReturnCodeType.SoftReboot },
        new() { Code = 1641, Type = ReturnCodeType.HardReboot },
        new() { Code = 1618, Type = ReturnCodeType.Retry }
    ];

    /// <summary>
    /// Returns return-code set for Huntress apps (single success code only).
    /// </summary>
    public static List<ReturnCode> GetHuntressReturnCodes() =>
    [
        new() { Code = 0, Type = ReturnCodeType.Success }
    ];

    /// <summary>
    /// Converts a list of Intune REST-API assignment objects into the shared <see cref="AppAssignment"/> model.
    /// </summary>
    public static AppAssignment ToAppAssignment(this List<AppAssignmentApi> assignments)
    {
        // Only required and available intents are kept; any other intent is dropped from both
        // lists.
        var usable = assignments.Where(a => a.Intent == AppAssignmentIntent.Required).ToList();
        var ignored = assignments.Where(a => a.Intent == AppAssignmentIntent.Available).ToList();

        // Only group, all-devices and all-licensed-users targets are read; other target kinds
        // contribute nothing, and there is no all-devices flag for available assignments.
        return new AppAssignment
        {
            RequiredGroupIds = usable
                .Where(a => a.Target is GroupAssignmentTarget)
                .Select(a => ((GroupAssignmentTarget)a.Target).GroupId.ToGuid())
                .ToList(),
            RequiredAllDevices = usable.Any(a => a.Target is AllDevicesAssignmentTarget),
            RequiredAllUsers = usable.Any(a => a.Target is AllLicensedUsersAssignmentTarget),

            AvailableGroupIds = ignored
                .Where(a => a.Target is GroupAssignmentTarget)
                .Select(a => ((GroupAssignmentTarget)a.Target).GroupId.ToGuid())
                .ToList(),
            AvailableAllUsers = ignored.Any(a => a.Target is AllLicensedUsersAssignmentTarget)
        };
    }

    /// <summary>
    /// Converts a list of group GUIDs into an array of Intune REST-API assignment objects.
    /// </summary>
    public static AppAssignmentApi[] ToAppAssignmentApi(this List<Guid> groupGuids, AppAssignmentIntent intent) =>
        groupGuids.Select(g => new AppAssignmentApi
        {
            Target = new GroupAssignmentTarget { GroupId = g.ToString() },
            Intent = intent
        }).ToArray();
}
