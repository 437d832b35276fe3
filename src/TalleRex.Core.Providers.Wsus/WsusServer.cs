/*
 * Reconciles WSUS computer target groups with an Autopilot package and records every action in an
 * ExternalLog that is returned instead of thrown. SyncAutopilotComputerGroups is the entry point.
 * It refreshes packages, reads the groups and computers once, and keeps one child group per org
 * under a configured root group. For each org, SyncOrgComputerGroup keeps one child group per
 * setting and SyncFeatureUpdateGroup maintains a shared Feature Update group.
 * DistributeMachinesIntoOsGroups then places every computer into exactly one OS group. These
 * helpers work from the same snapshots, which are not refreshed after changes, and they share the
 * _purviewPackageMissing flag within one run.
 */
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.Wsus.Client;
using TalleRex.Core.Providers.Wsus.Console.Const;
using TalleRex.Core.Providers.Wsus.Console.Dto;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Wsus;
using System.Runtime.Versioning;

namespace TalleRex.Core.Providers.Wsus;

[SupportedOSPlatform("windows")]
public class WsusServer : HostingServiceProviderBase, IWsusServer
{
    private const string AutopilotOsComputerGroup = "OS";
    private const string FeatureUpdateGroup = "Feature Update Group";
    /// <summary>
    /// Every WSUS operation goes through this one client instance.
    /// </summary>
    private readonly IWsusClient _client = new WsusConsoleClient();
    /// <summary>
    /// Set when the Purview package approval reports the package as not found. Later groups in the
    /// same run then skip the approval. It is cleared at the start of each
    /// SyncAutopilotComputerGroups call.
    /// </summary>
    private bool _purviewPackageMissing;

    /// <summary>
    /// Name of the group under the WSUS root that holds one child group per org. The null-forgiving
    /// operators mean a missing settings dictionary throws rather than yielding null.
    /// </summary>
    private string AutopilotRootComputerGroup => ProviderSettings!["AutopilotRootComputerGroup"]!;

    /// <summary>
    /// Any failure while probing the client counts as "not installed"; the exception is logged, not
    /// rethrown.
    /// </summary>
    public override bool IsInstalled()
    {
        try
        {
            return _client.IsInstalled();
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            return false;
        }
    }

    /// <summary>
    /// Makes the children of one org group match org.Settings by case-insensitive name. It then
    /// moves each listed computer into its setting's group and approves the Purview package per
    /// group. The groups list is mutated in place so that later steps see deletions and creations.
    /// For example, settings {A,B} and groups {A,C} delete C, create B and leave {A,B}.
    /// </summary>
    private void SyncOrgComputerGroup(ExternalLog log,
        WsusAutopilotOrg org, Guid orgId,
        List<ComputerTargetGroup> groups, ComputerTarget[] computers
    )
    {
        log.Info($"SyncOrgComputerGroup orgName: {org.Name}, orgId: {orgId}, " +
                 $"groups: {string.Join(",", groups.Select(x => x.Name))}");

        // ToArray copies the selection so that groups.Remove inside the loop does not modify the
        // sequence being enumerated. A group stays in the list if its deletion fails.
        foreach (ComputerTargetGroup orgGroup in groups
                     .Where(x => org.Settings.All(setting => !setting.Name.EqualsCI(x.Name))).ToArray())
        {
            try
            {
                log.Info($"DeleteComputerTargetGroup({orgGroup.Id})");
                _client.DeleteComputerTargetGroup(orgGroup.Id);
                groups.Remove(orgGroup);
            }
            catch (Exception e)
            {
                log.Error($"DeleteComputerTargetGroup({orgGroup.Id}): {e}");
            }
        }

        // Runs after deletions, so only names still missing are created. A failed creation leaves
        // that setting without a group, and the lookup below then skips it.
        foreach (var set in org.Settings.Where(x => groups.All(group => !group.Name.EqualsCI(x.Name))))
        {
            try
            {
                log.Info($"CreateComputerTargetGroup('{set.Name}', {orgId})");
                var newGroup = new ComputerTargetGroup
                {
                    Id = _client.CreateComputerTargetGroup(set.Name, orgId),
                    Name = set.Name,
                    ParentId = orgId
                };
                groups.Add(newGroup);
            }
            catch (Exception e)
            {
                log.Error($"CreateComputerTargetGroup('{set.Name}', {orgId}): {e}");
            }
        }

        foreach (var toUpdate in org.Settings)
        {
            var targetGroup = groups.FirstOrDefault(x => x.Name.EqualsCI(toUpdate.Name));
            if (targetGroup is null)
            {
                log.Error("Can't find Target Group by name " + toUpdate.Name);
                continue;
            }

            foreach (var comp in toUpdate.Computers)
            {
                // The query is lazy and is re-evaluated by each Count and First below. Names are
                // compared case-insensitively against the fully qualified domain name.
                var filteredComputers = computers.Where(x => x.FullDomainName!.EqualsCI(comp));
                log.Info($"Found {filteredComputers.Count()} computers named {comp}.");
                // Zero matches or an ambiguous name both skip the computer rather than guessing.
                if (filteredComputers.Count() != 1)
                {
                    log.Warning($"Found {filteredComputers.Count()} computers named {comp}. Expected 1.");
                    continue;
                }

                var computer = filteredComputers.First();

                // ComputerTargetGroupIds comes from the snapshot taken before this run's changes,
                // so a computer listed under two settings can be added and removed repeatedly
                // within one pass.
                if (!computer.ComputerTargetGroupIds.Contains(targetGroup.Id))
                {
                    try
                    {
                        log.Info($"AddComputerTargetToGroup({targetGroup.Id} {computer.Id})");
                        _client.AddComputerTargetToGroup(targetGroup.Id, computer.Id);
                    }
                    catch (Exception e)
                    {
                        log.Error($"AddComputerTargetToGroup({targetGroup.Id} {computer.Id}): {e}");
                    }
                }

                // Removes the computer from every other group of this org, so it ends up in only
                // one setting group per org. Groups outside this org's list, such as OS or feature
                // groups, are left alone.
                foreach (var groupId in computer.ComputerTargetGroupIds.Where(x =>
                             x != targetGroup.Id && groups.Any(group => group.Id == x)))
                {
                    try
                    {
                        log.Info($"RemoveComputerTargetToGroup({targetGroup.Id} {computer.Id})");
                        _client.RemoveComputerTargetFromGroup(groupId, computer.Id);
                    }
                    catch (Exception e)
                    {
                        log.Error($"RemoveComputerTargetToGroup({targetGroup.Id} {computer.Id}): {e}");
                    }
                }
            }

            // The approval is attempted once per setting group. After one not-found result, the
            // remaining groups and orgs in this run skip it.
            if (!_purviewPackageMissing)
            {
                try
                {
                    log.Info($"ApproveUpdateForInstall('{TalleRexPackages.PurviewInfoProtection}', " +
                             $"{targetGroup.Id}, {toUpdate.InstallPurviewInfoProtection})");
                    _client.ApproveUpdateForInstall(TalleRexPackages.PurviewInfoProtection,
                        targetGroup.Id, toUpdate.InstallPurviewInfoProtection);
                }
                catch (WsusConsoleClientException e) when (e.SourceType?.EndsWith(
                    "WsusObjectNotFoundException", StringComparison.Ordinal) ?? false)
                {
                    // The not-found case is recognised by the server-side exception type name
                    // carried in SourceType.
                    _purviewPackageMissing = true;
                    log.Warning($"The Purview Information Protection package " +
                                $"('{TalleRexPackages.PurviewInfoProtection}') is not published on this " +
                                "WSUS server; its approval is skipped for every group.");
                }
                catch (Exception e)
                {
                    log.Error($"ApproveUpdateForInstall('{TalleRexPackages.PurviewInfoProtection}', " +
                              $"{targetGroup.Id}, {toUpdate.InstallPurviewInfoProtection}): {e}");
                }
            }
        }
    }

    /// <summary>
    /// Order matters here. The package refresh runs first and its console log seeds the result log.
    /// Org groups are reconciled before computers are fetched, and per-org syncing runs before OS
    /// distribution. Any exception escaping the steps ends the sync, is logged, and still yields a
    /// result.
    /// </summary>
    public SyncAutopilotComputerGroupsResult SyncAutopilotComputerGroups(WsusAutopilotComputerGroups package)
    {
        // Reset per run so that a package published since the previous run is approved again.
        _purviewPackageMissing = false;
        var consoleLog = _client.UpdateTalleRexPackages();

        // Copies the console log records so that the refresh output and this sync's messages
        // appear in one log.
        var log = new ExternalLog
        {
            Records = consoleLog.Log.Records.Select(x => new ExternalLogRecord
            {
                Date = x.Date,
                Level = x.Level,
                Message = x.Message
            }).ToList()
        };

        try
        {
            // Checked inside the try so that a missing setting ends up as a logged error in the
            // result.
            if (string.IsNullOrEmpty(AutopilotRootComputerGroup))
            {
                throw new InvalidOperationException(nameof(AutopilotRootComputerGroup) + " is null");
            }

            var groups = _client.GetComputerTargetGroups();
            log.Info($"Groups: {groups.Length}");

            // The WSUS hierarchy root is the only group without a parent. First throws if none
            // exists, which aborts the sync through the outer catch.
            var root = groups.First(x => !x.ParentId.HasValue);

            var agentRoot = groups.FirstOrDefault(x => x.ParentId == root.Id
                                                       && x.Name.EqualsCI(AutopilotRootComputerGroup));
            if (agentRoot == null)
            {
                log.Info($"CreateComputerTargetGroup({AutopilotRootComputerGroup})");
                agentRoot = new ComputerTargetGroup
                {
                    Id = _client.CreateComputerTargetGroup(AutopilotRootComputerGroup, root.ParentId),
                    Name = AutopilotRootComputerGroup,
                    ParentId = root.Id
                };
            }

            // Org groups are the direct children of the Autopilot root; a newly created root has
            // none in the snapshot.
            var orgGroups = groups.Where(x => x.ParentId == agentRoot.Id).ToList();

            // Deletes org groups whose name matches no org in the package, using the same
            // copy-then-remove pattern as the setting groups.
            foreach (var orgGroup in orgGroups
                         .Where(x => package.Orgs.All(org => !org.Name.EqualsCI(x.Name)))
                         .ToArray())
            {
                try
                {
                    log.Info($"DeleteComputerTargetGroup({orgGroup.Id})");
                    _client.DeleteComputerTargetGroup(orgGroup.Id);
                    orgGroups.Remove(orgGroup);
                }
                catch (Exception e)
                {
                    log.Error($"DeleteComputerTargetGroup({orgGroup.Id}): {e}");
                }
            }

            foreach (var org in package.Orgs.Where(x => orgGroups.All(group => !group.Name.EqualsCI(x.Name))))
            {
                try
                {
                    log.Info($"CreateComputerTargetGroup('{org.Name}', {agentRoot.Id})");
                    var newGroup = new ComputerTargetGroup
                    {
                        Id = _client.CreateComputerTargetGroup(org.Name, agentRoot.Id),
                        Name = org.Name,
                        ParentId = agentRoot.Id
                    };
                    orgGroups.Add(newGroup);
                }
                catch (Exception e)
                {
                    log.Error($"CreateComputerTargetGroup('{org.Name}', {agentRoot.Id}): {e}");
                }
            }

            var computers = _client.GetComputerTargets();

            // Computed once and shared by every org, because the Feature Update group is a single
            // group for all of them.
            var featureUpdateGroup = CreateFeatureUpdateGroup(log, groups);
            foreach (var org in package.Orgs)
            {
                // First throws if this org's group could not be created above, and the outer catch
                // then stops the remaining orgs and the OS distribution.
                var group = orgGroups.First(x => x.Name.EqualsCI(org.Name));

                // Child groups are taken from the snapshot read before any creation, so an org
                // group created in this run starts with an empty list.
                var usualOrgGroup = groups
                    .Where(x => x.ParentId == group.Id)
                    .ToList();

                SyncOrgComputerGroup(log, org, group.Id, usualOrgGroup, computers);
                SyncFeatureUpdateGroup(log, computers, featureUpdateGroup, org);
            }

            // Runs over all computers, not only those listed in the package.
            DistributeMachinesIntoOsGroups(log, groups, computers);
        }
        catch (Exception ex)
        {
            log.Error(ex.ToString());
        }

        // The URL from the package refresh is returned even when the sync itself failed.
        return new SyncAutopilotComputerGroupsResult
        {
            Log = log,
            PurviewInfoProtectionUrl = consoleLog.PurviewInfoProtectionUrl
        };
    }

    /// <summary>
    /// For each listed computer, adds it to or removes it from the shared Feature Update group
    /// depending on whether its OS appears in the setting's OsForFeatureUpdateGroup. A null list
    /// counts as "not included", so such computers are removed if present.
    /// </summary>
    private void SyncFeatureUpdateGroup(
        ExternalLog log,
        ComputerTarget[] computers,
        ComputerTargetGroup featureUpdateGroup,
        WsusAutopilotOrg org)
    {
        log.Info("SyncOrgOsGroups orgName: " + org.Name + ", featureUpdateGroup: " + featureUpdateGroup.Name);
        foreach (var set in org.Settings)
        {
            foreach (var comp in set.Computers)
            {
                var selectedComputers = computers.Where(x => x.FullDomainName!.EqualsCI(comp));
                log.Info($"Found {selectedComputers.Count()} computers named {comp}.");
                if (selectedComputers.Count() != 1)
                {
                    log.Warning($"Found {selectedComputers.Count()} computers named {comp}. Expected 1.");
                    continue;
                }

                var comp1 = selectedComputers.First();

                // The OS group is derived from the reported OS description; an unrecognised
                // description skips the computer.
                var os = new WsusOsGroupService().GetOsGroup(comp1.OSDescription);
                if (os == null)
                {
                    log.Warning("Can't define a group for the comp " + comp1.FullDomainName + ", " +
                                comp1.OSDescription);
                    continue;
                }

                // Each call makes at most one change: it adds the computer when the OS is included
                // and it is absent, and removes it when the OS is excluded and it is present.
                if (set.OsForFeatureUpdateGroup?.Contains(os.Value) == true
                    && !comp1.ComputerTargetGroupIds.Contains(featureUpdateGroup.Id))
                {
                    log.Info($"AddComputerTargetToGroup({featureUpdateGroup.Id} {comp1.Id})");
                    try
                    {
                        _client.AddComputerTargetToGroup(featureUpdateGroup.Id, comp1.Id);
                    }
                    catch (Exception e)
                    {
                        log.Error($"AddComputerTargetToGroup({featureUpdateGroup.Id} {comp1.Id}): {e}");
                    }
                }
                else if (set.OsForFeatureUpdateGroup?.Contains(os.Value) != true
                         && comp1.ComputerTargetGroupIds.Contains(featureUpdateGroup.Id))
                {
                    log.Info($"RemoveComputerTargetToGroup({featureUpdateGroup.Id} {comp1.Id})");
                    try
                    {
                        _client.RemoveComputerTargetFromGroup(featureUpdateGroup.Id, comp1.Id);
                    }
                    catch (Exception e)
                    {
                        log.Error($"RemoveComputerTargetToGroup({featureUpdateGroup.Id} {comp1.Id}): {e}");
                    }
                }
            }
        }

        log.Info("SyncOrgOsGroups orgName: " + org.Name + " end");
    }

    /// <summary>
    /// Finds the Feature Update group by case-insensitive name anywhere in the snapshot, or creates
    /// it with no parent. Only the Id and Name of a new group are filled in.
    /// </summary>
    private ComputerTargetGroup CreateFeatureUpdateGroup(
        ExternalLog log,
        ComputerTargetGroup[] groups)
    {
        var targetGroup = Array.Find(groups, g => g.Name.EqualsCI(FeatureUpdateGroup));
        if (targetGroup == null)
        {
            log.Info("CreateAgentOsGroups: CreateComputerTargetGroup(Feature Update Group)");
            targetGroup = new ComputerTargetGroup
            {
                Id = _client.CreateComputerTargetGroup(FeatureUpdateGroup, null),
                Name = FeatureUpdateGroup
            };
        }

        return targetGroup;
    }

    /// <summary>
    /// Ensures every known OS group exists, then leaves each computer in exactly the group matching
    /// its OS description. Client calls here are not wrapped individually, so the first failure
    /// stops the whole distribution and is logged once.
    /// </summary>
    private void DistributeMachinesIntoOsGroups(
        ExternalLog log,
        ComputerTargetGroup[] groups,
        ComputerTarget[] computers)
    {
        try
        {
            log.Info("DistributeMachinesIntoOsGroups: start");

            var osGroups = new WsusOsGroupService().GetAllOsGroupNames();

            // Maps each OS group name to its id so that membership can be tested by id; lookups
            // use the name returned by the service.
            var groupMap = new Dictionary<string, Guid>();
            foreach (var group in osGroups)
            {
                // Missing OS groups are created at the top level, like the Feature Update group.
                var groupId = Array.Find(groups, g => g.Name.EqualsCI(group))?.Id;
                if (groupId == null)
                {
                    log.Info("DistributeMachinesIntoOsGroups: add group " + group);
                    groupId = _client.CreateComputerTargetGroup(group, null);
                }

                groupMap.Add(group, groupId.Value);
            }

            foreach (var comp in computers)
            {
                // The name comes from the same service as the map keys, so the indexer below
                // expects to find it. A name absent from the map would throw and end the
                // distribution.
                var group = new WsusOsGroupService().GetOsGroupName(comp.OSDescription);
                if (group == null)
                {
                    log.Warning("DistributeMachinesIntoOsGroups: can't define a group for the comp " +
                                comp.FullDomainName + ", " + comp.OSDescription);
                    continue;
                }

                var groupId = groupMap[group];

                // Only memberships in other OS groups are removed; org, setting and feature groups
                // are not touched.
                foreach (var toDel in comp.ComputerTargetGroupIds.Where(x =>
                             groupMap.Any(y => y.Value == x) && x != groupId))
                {
                    log.Info("DistributeMachinesIntoOsGroups: remove comp " + comp.FullDomainName + " from group " +
                             groupMap.First(y => y.Value == toDel).Key);
                    _client.RemoveComputerTargetFromGroup(toDel, comp.Id);
                }

                // Membership is checked against the snapshot, so a computer already in its OS
                // group causes no call.
                if (!comp.ComputerTargetGroupIds.Contains(groupId))
                {
                    log.Info("DistributeMachinesIntoOsGroups: add comp " + comp.FullDomainName +
                             " to group " + group);
                    _client.AddComputerTargetToGroup(groupId, comp.Id);
                }
            }
        }
        catch (Exception e)
        {
            // One error entry covers whatever step failed; computers not yet processed keep their
            // current groups.
            log.Error($"DistributeMachinesIntoOsGroups: {e}");
        }
    }
}
