using Newtonsoft.Json;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// What GetDefenderDevicePackages (.RecoveryVaultsDefender) merges into the Defender devices: the devices an outside collector
/// reports, the Windows version table, and the collector's critical levels.
/// </summary>
public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    /// <summary>The provider setting naming the JSON file (an array of devices) that the collector writes.</summary>
    public const string ExternalMdeMachinesFileSetting = "ExternalMdeMachinesFile";

    /// <summary>
    /// The devices of the collector's file by device id (compared without regard to case; a later entry of
    /// the same id wins). No file configured or none written yet: none.
    /// </summary>
    private Dictionary<string, ExternalMdeMachine> LoadExternalMdeMachines(ISet<string> mdeMachineIds)
    {
        var machines = new Dictionary<string, ExternalMdeMachine>(StringComparer.OrdinalIgnoreCase);
        var path = ProviderSettings[ExternalMdeMachinesFileSetting];
        if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
        {
            return machines;
        }

        foreach (var machine in JsonConvert.DeserializeObject<ExternalMdeMachine[]>(File.ReadAllText(path)) ?? [])
        {
            if (!string.IsNullOrWhiteSpace(machine?.Id))
            {
                machines[machine.Id] = machine;
            }
        }

        Log.WriteInfo($"LoadExternalMdeMachines: {machines.Count} device(s) from the collector, {machines.Keys.Count(mdeMachineIds.Contains)} of them known to MDE.");
        return machines;
    }

    /// <summary>The version table shipped beside the provider's assembly (Data/OperatingSystemVersions.csv).</summary>
    private static OperatingSystemVersions LoadOperatingSystemVersions()
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Data", OperatingSystemVersions.FileName);
        if (!File.Exists(path))
        {
            path = Path.Combine(Path.GetDirectoryName(typeof(MicrosoftOnlineServices).Assembly.Location) ?? string.Empty, "Data", OperatingSystemVersions.FileName);
        }

        return OperatingSystemVersions.Parse(File.ReadAllText(path));
    }

    /// <summary>
    /// Gives each Defender device the critical level the collector reported for it (a device the collector
    /// places in another organization keeps none), and tags it as outdated while the version table says its
    /// build is, dropping a stale tag otherwise.
    /// </summary>
    internal static void ApplyExternalMachinesCriticalLevels(DefenderDevicePackageCollection collection,
        OperatingSystemVersions operatingSystemVersions, IReadOnlyDictionary<string, ExternalMdeMachine> externalMachines, string organizationId)
    {
        var today = DateTime.UtcNow;
        foreach (var details in collection.Packages.Select(p => p.MachineDetails).Where(d => d != null))
        {
            if (details.Id != null && externalMachines.TryGetValue(details.Id, out var external)
                && (string.IsNullOrEmpty(external.OrganizationId) || string.Equals(external.OrganizationId, organizationId, StringComparison.OrdinalIgnoreCase)))
            {
                details.CriticalLevel = external.CriticalLevel;
            }

            var tags = (details.MachineTags ?? [])
                .Where(t => !string.Equals(t, OperatingSystemVersions.OutdatedOperatingSystemMachineTag, StringComparison.OrdinalIgnoreCase))
                .ToList();
            if (operatingSystemVersions?.IsOutdated(details.OsPlatform, details.OsBuildId, today) == true)
            {
                tags.Add(OperatingSystemVersions.OutdatedOperatingSystemMachineTag);
            }
            details.MachineTags = tags.ToArray();
        }
    }
}
