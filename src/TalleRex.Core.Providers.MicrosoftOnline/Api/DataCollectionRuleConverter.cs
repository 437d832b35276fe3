using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Converts between the portal's form of a data collection rule (standard counter sets, event
/// levels per log, custom lines) and the rule's Resource Manager properties (counter specifiers,
/// XPath queries, one Log Analytics destination).
/// </summary>
public static class DataCollectionRuleConverter
{
    internal const string PerfStream = "Microsoft-Perf";
    internal const string EventStream = "Microsoft-Event";
    internal const string SecurityEventStream = "Microsoft-SecurityEvent";
    internal const string DestinationName = "la-workspace";

    /// <summary>Security audit success and failure events.</summary>
    internal const string SecurityQuery = "Security!*[System[(band(Keywords,13510798882111488))]]";

    internal static readonly string[] CpuCounters =
    [
        @"\Processor Information(_Total)\% Processor Time", @"\Processor Information(_Total)\% Privileged Time",
        @"\Processor Information(_Total)\% User Time"
    ];
    internal static readonly string[] MemoryCounters =
    [
        @"\Memory\Available Bytes", @"\Memory\% Committed Bytes In Use", @"\Memory\Committed Bytes", @"\Memory\Pages/sec"
    ];
    internal static readonly string[] DiskCounters =
    [
        @"\LogicalDisk(_Total)\% Free Space", @"\LogicalDisk(_Total)\% Disk Time", @"\LogicalDisk(_Total)\Disk Bytes/sec",
        @"\LogicalDisk(_Total)\Avg. Disk Queue Length"
    ];
    internal static readonly string[] NetworkCounters =
    [
        @"\Network Interface(*)\Bytes Total/sec", @"\Network Interface(*)\Bytes Sent/sec", @"\Network Interface(*)\Bytes Received/sec"
    ];
    internal static readonly string[] SystemCounters = [@"\System\Processes", @"\System\System Up Time", @"\System\Context Switches/sec"];
    internal static readonly string[] ProcessCounters = [@"\Process(_Total)\Thread Count", @"\Process(_Total)\Handle Count", @"\Process(_Total)\Working Set"];

    private static readonly Regex LevelQuery = new(@"^(Application|System)!\*\[System\[\((Level=\d+(?: or Level=\d+)*)\)\]\]$", RegexOptions.Compiled);

    public static DataCollectionRuleModel ToModel(DataCollectionRule rule)
    {
        var dataSources = rule.Properties?["dataSources"] as JObject;

        var counters = (dataSources?["performanceCounters"] as JArray ?? [])
            .SelectMany(source => source["counterSpecifiers"]?.Values<string>() ?? []).ToList();
        var frequency = (dataSources?["performanceCounters"] as JArray ?? []).Select(source => (int?)source["samplingFrequencyInSeconds"]).FirstOrDefault(f => f.HasValue);

        var eventSources = (dataSources?["windowsEventLogs"] as JArray ?? []).ToList();
        var queries = eventSources.SelectMany(source => source["xPathQueries"]?.Values<string>() ?? []).ToList();
        var securitySource = eventSources.FirstOrDefault(source => (source["xPathQueries"]?.Values<string>() ?? []).Contains(SecurityQuery));

        var application = Array.Empty<int>();
        var system = Array.Empty<int>();
        var custom = new List<string>();
        foreach (var query in queries.Where(q => q != SecurityQuery))
        {
            var match = LevelQuery.Match(query);
            if (!match.Success)
            {
                custom.Add(query);
                continue;
            }

            var levels = Regex.Matches(match.Groups[2].Value, @"\d+").Select(m => int.Parse(m.Value)).ToArray();
            if (match.Groups[1].Value == "Application") application = levels; else system = levels;
        }

        // A standard set counts only when all its counters are there; counters of a partial set
        // stay as custom lines, so that saving the rule again keeps them.
        var included = new[] { CpuCounters, MemoryCounters, DiskCounters, NetworkCounters, SystemCounters, ProcessCounters }
            .Where(set => set.All(counters.Contains)).SelectMany(set => set);
        return new DataCollectionRuleModel
        {
            Id = rule.Id,
            Name = rule.Name,
            PerformanceCounters = counters.Count == 0 ? null : new PerformanceCountersModel
            {
                SamplingFrequencyInSeconds = frequency ?? 0,
                IncludeCpuData = CpuCounters.All(counters.Contains),
                IncludeMemoryData = MemoryCounters.All(counters.Contains),
                IncludeDiskData = DiskCounters.All(counters.Contains),
                IncludeNetworkData = NetworkCounters.All(counters.Contains),
                IncludeSystemData = SystemCounters.All(counters.Contains),
                IncludeProcessData = ProcessCounters.All(counters.Contains),
                Custom = counters.Except(included).ToArray()
            },
            EventLogs = queries.Count == 0 ? null : new EventLogsModel
            {
                ApplicationEventsLogsLevels = application,
                SystemEventsLogsLevels = system,
                IncludeSecurityEvents = securitySource != null,
                UseEventTableForSecurityEvents = securitySource != null &&
                    (securitySource["streams"]?.Values<string>() ?? []).Contains(EventStream),
                Custom = custom.ToArray()
            }
        };
    }

    /// <summary>
    /// The rule's properties for a create or update: the counters and queries the model names,
    /// all sent to the one Log Analytics workspace. Security events go to the SecurityEvent table
    /// unless UseEventTableForSecurityEvents asks for the Event table.
    /// </summary>
    public static JObject ToProperties(DataCollectionRuleModel model, string workspaceResourceId)
    {
        var perf = model.PerformanceCounters;
        var counters = new List<string>();
        if (perf != null)
        {
            if (perf.IncludeCpuData) counters.AddRange(CpuCounters);
            if (perf.IncludeMemoryData) counters.AddRange(MemoryCounters);
            if (perf.IncludeDiskData) counters.AddRange(DiskCounters);
            if (perf.IncludeNetworkData) counters.AddRange(NetworkCounters);
            if (perf.IncludeSystemData) counters.AddRange(SystemCounters);
            if (perf.IncludeProcessData) counters.AddRange(ProcessCounters);
            counters.AddRange((perf.Custom ?? []).Where(c => !string.IsNullOrWhiteSpace(c)));
        }

        var logs = model.EventLogs;
        var queries = new List<string>();
        if (logs != null)
        {
            if (logs.ApplicationEventsLogsLevels?.Length > 0) queries.Add(LevelsQuery("Application", logs.ApplicationEventsLogsLevels));
            if (logs.SystemEventsLogsLevels?.Length > 0) queries.Add(LevelsQuery("System", logs.SystemEventsLogsLevels));
            queries.AddRange((logs.Custom ?? []).Where(q => !string.IsNullOrWhiteSpace(q)));
        }

        var securityStream = logs?.UseEventTableForSecurityEvents == true ? EventStream : SecurityEventStream;
        var performanceCounters = new JArray();
        var eventLogs = new JArray();
        var streams = new List<string>();

        if (counters.Count > 0)
        {
            performanceCounters.Add(new JObject
            {
                ["name"] = "perfCounterDataSource",
                ["streams"] = new JArray(PerfStream),
                ["samplingFrequencyInSeconds"] = perf!.SamplingFrequencyInSeconds,
                ["counterSpecifiers"] = new JArray(counters.Distinct().ToArray())
            });
            streams.Add(PerfStream);
        }

        if (queries.Count > 0)
        {
            eventLogs.Add(new JObject { ["name"] = "eventLogsDataSource", ["streams"] = new JArray(EventStream), ["xPathQueries"] = new JArray(queries.ToArray()) });
            streams.Add(EventStream);
        }

        if (logs?.IncludeSecurityEvents == true)
        {
            eventLogs.Add(new JObject { ["name"] = "securityEventsDataSource", ["streams"] = new JArray(securityStream), ["xPathQueries"] = new JArray(SecurityQuery) });
            streams.Add(securityStream);
        }

        return new JObject
        {
            ["dataSources"] = new JObject { ["performanceCounters"] = performanceCounters, ["windowsEventLogs"] = eventLogs },
            ["destinations"] = new JObject
            {
                ["logAnalytics"] = new JArray(new JObject { ["name"] = DestinationName, ["workspaceResourceId"] = workspaceResourceId })
            },
            ["dataFlows"] = new JArray(new JObject
            {
                ["streams"] = new JArray(streams.Distinct().ToArray()),
                ["destinations"] = new JArray(DestinationName)
            })
        };
    }

    private static string LevelsQuery(string log, IEnumerable<int> levels)
    {
        return $"{log}!*[System[({string.Join(" or ", levels.Distinct().Select(l => "Level=" + l))})]]";
    }
}
