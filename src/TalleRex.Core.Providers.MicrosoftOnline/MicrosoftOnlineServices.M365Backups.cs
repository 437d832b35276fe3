using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
{
    #region Microsoft 365 Backup

    /// <summary>
    /// Creates a new service delivery policy for one Microsoft 365 Backup workload, seeded with the first resources to protect.
    /// </summary>
    /// <remarks>
    /// The new policy is inactive: it backs up nothing until it is activated.
    /// </remarks>
    /// <param name="o365Settings">Credentials for the tenant being managed.</param>
    /// <param name="workloadName">Workload to protect, matched case-insensitively against the known workload names.</param>
    /// <param name="displayName">Policy name shown in the portal.</param>
    /// <param name="resourceIds">Seed resources to protect.</param>
    public async Task<M365BackupPolicyChangeResult> CreateM365BackupPolicy(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string displayName,
        string[] resourceIds)
    {
        var result = new M365BackupPolicyChangeResult { Workload = workloadName, DisplayName = displayName };
        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);
            var seeds = resourceIds ?? Array.Empty<string>();

            result.Log.Info($"Creating {workload.Name} protection policy '{displayName}' with {seeds.Length} " +
                            "seed resource(s).");

            var policy = await api.CreateProtectionPolicyAsync(workload, displayName, seeds);
            if (policy == null)
            {
                result.ErrorMessage = "Graph accepted the request but returned no policy.";
                result.Log.Error(result.ErrorMessage);
                return result;
            }

            result.PolicyId = policy.Id;
            // Graph's display name is preferred. The requested name is used only when the response
            // omits it.
            result.DisplayName = policy.DisplayName ?? displayName;
            result.Status = policy.Status;

            result.Log.Info($"Created policy {policy.Id} with status '{policy.Status}'.");
            // A new policy is inactive and protects nothing until ActivateM365BackupPolicy is
            // called on it.
            result.Log.Warning("A new policy is created inactive and backs up nothing until it is activated.");
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Policy creation failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Edits what an existing service delivery policy protects.
    /// </summary>
    /// <param name="o365Settings">Credentials for the tenant being managed.</param>
    /// <param name="workloadName">Workload the policy belongs to.</param>
    /// <param name="policyId">Id of the policy to edit.</param>
    /// <param name="addResourceIds">Resources to start protecting.</param>
    /// <param name="removeUnitIds">Protection unit ids to stop protecting - unit ids, not resource ids.</param>
    public async Task<M365BackupPolicyChangeResult> UpdateM365BackupPolicyUnits(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId,
        string[] addResourceIds,
        string[] removeUnitIds)
    {
        var result = new M365BackupPolicyChangeResult { Workload = workloadName, PolicyId = policyId };
        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);
            var toAdd = addResourceIds ?? Array.Empty<string>();
            var toRemove = removeUnitIds ?? Array.Empty<string>();

            // With both lists empty nothing is sent to Graph. The result carries no error and no
            // unit changes, only a warning in the log.
            if (toAdd.Length == 0 && toRemove.Length == 0)
            {
                result.Log.Warning("No units to add or remove; nothing was sent to Graph.");
                return result;
            }

            result.Log.Info($"Updating {workload.Name} policy {policyId}: adding {toAdd.Length}, " +
                            $"removing {toRemove.Length}, in batches of {SearchBatchSize}.");

            // One entry comes back per unit change, covering both additions and removals. The
            // removals must be protection unit ids; resource ids are not accepted there.
            var changes = await api.UpdatePolicyProtectionUnitsAsync(workload, policyId, toAdd, toRemove);
            foreach (var change in changes)
                result.UnitChanges.Add(MapUnitChange(change));

            // Re-read the policy so the reported status is current.
            ApplyPolicyStatus(result, await ResolvePolicyStatus(api, workload, policyId));

            // Graph reports rejected units inside a successful response, so FailedUnitCount is the
            // only signal that part of the edit failed. ErrorMessage stays null on this path, and
            // callers that check only ErrorMessage will see success.
            if (result.FailedUnitCount > 0)
            {
                // Rejected units arrive inside a successful response; never report this path as succeeded.
                result.Log.Error($"{result.FailedUnitCount} of {result.UnitChanges.Count} unit change(s) were " +
                                "rejected by Graph inside a successful response:");
                foreach (var change in result.UnitChanges.Where(u => !u.Succeeded))
                    result.Log.Error($"  {change}");
            }
            else
            {
                result.Log.Info($"All {result.UnitChanges.Count} unit change(s) were accepted.");
            }
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Unit update failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Protects many resources on a policy in one asynchronous job.
    /// </summary>
    /// <remarks>
    /// Accepts up to 50 000 resources per job. Returns as soon as the job is queued: the units
    /// themselves may still be pending when this returns. Poll
    /// <see cref="GetM365BackupBulkJobStatus(OrganizationO365Settings, string, string, string)"/>
    /// before reporting the units as protected.
    /// </remarks>
    /// <param name="o365Settings">Credentials for the tenant being managed.</param>
    /// <param name="workloadName">Workload the policy belongs to.</param>
    /// <param name="policyId">Id of the policy to protect units on.</param>
    /// <param name="displayName">Job name; a dated default is used when blank.</param>
    /// <param name="resourceIds">Resources to protect.</param>
    public async Task<M365BackupPolicyChangeResult> BulkProtectM365BackupUnits(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId,
        string displayName,
        string[] resourceIds)
    {
        var result = new M365BackupPolicyChangeResult { Workload = workloadName, PolicyId = policyId };
        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            // Blank ids are dropped and the rest are trimmed before Distinct, so " a" and "a"
            // count as one resource. The 50 000 limit below is checked against this cleaned count,
            // not the raw input length.
            var resources = (resourceIds ?? Array.Empty<string>())
                .Where(id => !string.IsNullOrWhiteSpace(id))
                .Select(id => id.Trim())
                .Distinct()
                .ToList();

            if (resources.Count == 0)
            {
                result.Log.Warning("No resources supplied; no bulk job was created.");
                return result;
            }
            // The limit is 50 000 resources per bulk addition job. A larger request is refused as
            // a whole rather than split here, and no job is created.
            if (resources.Count > 50000)
            {
                result.ErrorMessage = $"{resources.Count} resources exceeds the 50000 " +
                                      "per bulk addition job. Split the request into several jobs.";
                result.Log.Error(result.ErrorMessage);
                return result;
            }

            // A default job name keeps runs identifiable.
            var jobName = string.IsNullOrWhiteSpace(displayName)
                ? $"TalleRex bulk protect {DateTime.UtcNow:yyyy-MM-dd HH:mm} UTC"
                : displayName;

            result.Log.Info($"Queuing bulk addition job '{jobName}' for {resources.Count} {workload.Name} resource(s) " +
                            $"on policy {policyId}.");

            var job = await api.CreateProtectionUnitsBulkAdditionJobAsync(workload, policyId, jobName, resources);
            if (job == null)
            {
                result.ErrorMessage = "Graph accepted the request but returned no bulk addition job.";
                result.Log.Error(result.ErrorMessage);
                return result;
            }

            result.BulkAdditionJobId = job.Id;
            result.BulkAdditionJobStatus = job.Status;

            result.Log.Info($"Bulk addition job {job.Id} created with status '{job.Status}'.");
            // A job that is not finished has only been queued. Callers must poll
            // GetM365BackupBulkJobStatus before they report these units as protected.
            if (!job.IsFinished)
            {
                result.Log.Warning("The job is asynchronous - 'active' means queued, not applied. Re-read it with " +
                                   "GetM365BackupBulkJobStatus before reporting these units as protected.");
            }
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Bulk protection failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Reads the status of a bulk addition job started with BulkProtectM365BackupUnits.
    /// </summary>
    public async Task<M365BackupPolicyChangeResult> GetM365BackupBulkJobStatus(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId,
        string jobId)
    {
        var result = new M365BackupPolicyChangeResult { Workload = workloadName, PolicyId = policyId, BulkAdditionJobId = jobId };
        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            var job = await api.GetBulkAdditionJobAsync(workload, policyId, jobId);
            // A null job is treated as not found. BulkAdditionJobStatus then stays unset.
            if (job == null)
            {
                result.ErrorMessage = "Bulk addition job " + jobId + " was not found.";
                result.Log.Error(result.ErrorMessage);
                return result;
            }

            result.BulkAdditionJobStatus = job.Status;
            result.DisplayName = job.DisplayName;

            result.Log.Info($"Bulk addition job {job.Id} is '{job.Status}'.");
            // A job can carry an error and still be returned normally. That error is written to
            // the log only and does not set ErrorMessage.
            if (job.Error != null)
            {
                result.Log.Error("Job reported error " + job.Error.Code + ": " + job.Error.Message);
            }
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Could not read bulk addition job: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Adds an inclusion rule so that everything matching the expression is protected on a policy.
    /// </summary>
    /// <remarks>
    /// The rule reaches 'completed' once it has finished matching.
    /// </remarks>
    /// <param name="o365Settings">Credentials for the tenant being managed.</param>
    /// <param name="workloadName">Workload the policy belongs to.</param>
    /// <param name="policyId">Id of the policy.</param>
    /// <param name="expression">Rule expression; must not be blank.</param>
    public async Task<M365BackupRuleResult> CreateM365BackupInclusionRule(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId,
        string expression)
    {
        var result = new M365BackupRuleResult { Workload = workloadName, PolicyId = policyId, Expression = expression };
        try
        {
            // The expression is checked before the workload is resolved or a client is created, so
            // a blank expression never reaches Graph.
            if (string.IsNullOrWhiteSpace(expression))
            {
                result.ErrorMessage = "An inclusion rule needs an expression.";
                result.Log.Error(result.ErrorMessage);
                return result;
            }

            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            result.Log.Info($"Creating {workload.Name} inclusion rule on policy {policyId}: {expression}");

            var rule = await api.CreateInclusionRuleAsync(workload, policyId, expression);
            if (rule == null)
            {
                result.ErrorMessage = "Graph accepted the request but returned no rule.";
                result.Log.Error(result.ErrorMessage);
                return result;
            }

            result.RuleId = rule.Id;
            result.Status = rule.Status;

            result.Log.Info($"Created rule {rule.Id} with status '{rule.Status}'.");
            // HasBeenApplied is false until the rule reaches 'completed'. Matching runs
            // asynchronously, so a freshly created rule is normally still applying.
            if (!result.HasBeenApplied)
            {
                result.Log.Info("The rule reaches 'completed' once it has finished matching; until then it is still applying.");
            }
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Inclusion rule creation failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Changes what an existing inclusion rule matches; a non-empty expression is required.
    /// </summary>
    public async Task<M365BackupRuleResult> UpdateM365BackupInclusionRule(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId,
        string ruleId,
        string expression)
    {
        var result = new M365BackupRuleResult { Workload = workloadName, PolicyId = policyId };
        // This check sits outside the try block. It only sets the result and never throws, so a
        // blank expression still yields a result with an error, not an exception.
        if (string.IsNullOrWhiteSpace(expression))
        {
            result.ErrorMessage = "A rule expression is required.";
            result.Log.Error(result.ErrorMessage);
            return result;
        }

        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            result.Log.Info($"Updating {workload.Name} inclusion rule {ruleId} on policy {policyId}.");

            var rule = await api.UpdateInclusionRuleAsync(workload, policyId, ruleId, expression);
            // When Graph returns no body, the requested id and expression are echoed back. Status
            // stays null in that case, so the log line shows an empty status.
            result.RuleId = rule?.Id ?? ruleId;
            result.Status = rule?.Status;
            result.Expression = rule?.Expression ?? expression;

            result.Log.Info($"Rule {result.RuleId} now matches: {result.Expression} (status {result.Status}).");
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Updating the inclusion rule failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Deletes an inclusion rule.
    /// </summary>
    /// <param name="workloadName">Workload the policy belongs to.</param>
    /// <param name="policyId">Id of the policy.</param>
    /// <param name="ruleId">Id of the rule to delete.</param>
    /// <param name="unprotectEnrolledItems">Also unprotect everything the rule matched; those items stop being backed up but keep their restore points for the retention period.</param>
    /// <param name="confirmDeletion">Must be true to proceed.</param>
    public async Task<M365BackupRuleResult> DeleteM365BackupInclusionRule(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId,
        string ruleId,
        bool unprotectEnrolledItems,
        bool confirmDeletion)
    {
        var result = new M365BackupRuleResult { Workload = workloadName, PolicyId = policyId, RuleId = ruleId };
        // Without explicit confirmation the call returns before any client is created or request
        // is sent.
        if (!confirmDeletion)
        {
            result.ErrorMessage = "Deleting an inclusion rule must be confirmed explicitly.";
            result.Log.Error(result.ErrorMessage);
            return result;
        }

        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            // Deleting with unprotect stops backups for every item the rule enrolled. Their
            // restore points are kept for the retention period. Deleting without unprotect leaves
            // enrolled items protected.
            if (unprotectEnrolledItems)
            {
                result.Log.Warning($"Deleting {workload.Name} inclusion rule {ruleId} AND unprotecting everything it " +
                                   "enrolled. Those items stop being backed up; their existing restore points are kept for their retention period.");
                await api.DeleteInclusionRuleAndUnprotectAsync(workload, policyId, ruleId);
            }
            else
            {
                result.Log.Warning($"Deleting {workload.Name} inclusion rule {ruleId}. Items it already enrolled stay " +
                                   "protected; new ones will no longer be picked up automatically.");
                await api.DeleteInclusionRuleAsync(workload, policyId, ruleId);
            }

            // Deleted is set only after the delete call returns without throwing.
            // UnprotectedEnrolledItems records which of the two paths was taken.
            result.Deleted = true;
            result.UnprotectedEnrolledItems = unprotectEnrolledItems;
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Deleting the inclusion rule failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Renames a protection policy.
    /// </summary>
    public async Task<M365BackupPolicyChangeResult> RenameM365BackupPolicy(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId,
        string displayName)
    {
        var result = new M365BackupPolicyChangeResult { Workload = workloadName, PolicyId = policyId };
        if (string.IsNullOrWhiteSpace(displayName))
        {
            result.ErrorMessage = "A policy name is required.";
            result.Log.Error(result.ErrorMessage);
            return result;
        }

        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            result.Log.Info($"Renaming {workload.Name} policy {policyId} to \"{displayName}\".");

            var policy = await api.RenameProtectionPolicyAsync(workload, policyId, displayName);
            result.DisplayName = policy?.DisplayName ?? displayName;
            result.Status = policy?.Status;

            // The rename response may carry no status, so the policy is read again. DisplayName is
            // already set at this point and is not overwritten by that read.
            if (string.IsNullOrEmpty(result.Status))
            {
                ApplyPolicyStatus(result, await ResolvePolicyStatus(api, workload, policyId));
            }

            result.Log.Info($"Policy is now named \"{result.DisplayName}\"; status '{result.Status}'.");
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Rename failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Deletes a service delivery policy. Microsoft refuses while the policy is still active,
    /// and an inactive policy is removed, so it cannot be activated again afterwards.
    /// </summary>
    public async Task<M365BackupPolicyChangeResult> DeleteM365BackupPolicy(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId,
        bool confirmDeletion)
    {
        var result = new M365BackupPolicyChangeResult { Workload = workloadName, PolicyId = policyId };
        if (!confirmDeletion)
        {
            result.ErrorMessage = "Deleting a protection policy must be confirmed explicitly.";
            result.Log.Error(result.ErrorMessage);
            return result;
        }

        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            result.Log.Warning($"Deleting {workload.Name} policy {policyId}. Microsoft refuses this while the policy " +
                               "is active; an inactive policy is removed and cannot be activated again.");

            // Graph refuses to delete an active policy, and that refusal arrives here as an
            // exception. A policy that is removed cannot be activated again.
            await api.DeleteProtectionPolicyAsync(workload, policyId);

            // "deleted" is a local marker, not a status that Graph returns. It is set only after
            // the delete call completes.
            result.Status = "deleted";
            result.Log.Warning("Policy " + policyId + " deleted.");
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Delete failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Deactivates a service delivery policy.
    /// </summary>
    /// <remarks>
    /// Backups stop for the policy's units; their existing restore points are kept for their retention period.
    /// </remarks>
    /// <param name="workloadName">Workload the policy belongs to.</param>
    /// <param name="policyId">Id of the policy to deactivate.</param>
    public async Task<M365BackupPolicyChangeResult> DeactivateM365BackupPolicy(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId)
    {
        var result = new M365BackupPolicyChangeResult { Workload = workloadName, PolicyId = policyId };
        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            result.Log.Warning($"Deactivating {workload.Name} policy {policyId}. Backups stop immediately; existing " +
                               "restore points are kept for their retention period.");

            // The deactivate and activate calls take no workload argument. The workload is used
            // only to look up the policy's status again afterwards.
            var returned = await api.DeactivateProtectionPolicyAsync(policyId);
            // Status is read from the returned JSON when present. An empty value falls back to
            // reading the policy again below.
            result.Status = returned?["status"]?.ToString();

            if (string.IsNullOrEmpty(result.Status))
            {
                ApplyPolicyStatus(result, await ResolvePolicyStatus(api, workload, policyId));
            }

            result.Log.Info("Policy status is now '" + result.Status + "'.");
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Deactivation failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Activates a service delivery policy. Units re-protect over the next minutes to hours.
    /// </summary>
    public async Task<M365BackupPolicyChangeResult> ActivateM365BackupPolicy(
        OrganizationO365Settings o365Settings,
        string workloadName,
        string policyId)
    {
        var result = new M365BackupPolicyChangeResult { Workload = workloadName, PolicyId = policyId };
        try
        {
            var workload = ResolveWorkload(workloadName);
            var api = CreateBackupRestoreClient(o365Settings);

            // The current status is applied before the early returns, so the result reports the
            // real status even when nothing is activated.
            var current = await ResolvePolicyStatus(api, workload, policyId);
            ApplyPolicyStatus(result, current);

            // A policy missing from the list is reported as an error rather than sent to Graph for
            // activation.
            if (current == null)
            {
                result.ErrorMessage = $"Policy {policyId} was not found among the {workload.Name} protection policies.";
                result.Log.Error(result.ErrorMessage);
                return result;
            }

            var status = current.Status ?? string.Empty;
            // 'active' and 'updating' are both treated as already active, and activation is
            // skipped for them. The comparison ignores case, and a null status is compared as
            // empty.
            if (status.Equals("active", StringComparison.OrdinalIgnoreCase) ||
                status.Equals("updating", StringComparison.OrdinalIgnoreCase))
            {
                result.Log.Info($"Policy '{current.DisplayName}' is already '{status}'; nothing to activate.");
                return result;
            }

            result.Log.Info($"Activating {workload.Name} policy '{current.DisplayName}' ({policyId}) from '{status}'.");

            var returned = await api.ActivateProtectionPolicyAsync(policyId);
            result.Status = returned?["status"]?.ToString();

            if (string.IsNullOrEmpty(result.Status))
            {
                ApplyPolicyStatus(result, await ResolvePolicyStatus(api, workload, policyId));
            }

            result.Log.Info("Policy status is now '" + result.Status + "'. Units re-protect over the next minutes to hours.");
        }
        catch (Exception ex)
        {
            result.ErrorMessage = ex.Message;
            result.Log.Error("Activation failed: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// A new client is created on every call, using the tenant id from the settings together with
    /// the shared application credentials.
    /// </summary>
    private BackupRestoreGraphClient CreateBackupRestoreClient(OrganizationO365Settings o365Settings) =>
        new(GetTenantId(o365Settings), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

    /// <summary>
    /// Resolves a backup workload by name, failing loudly with the valid names.
    /// </summary>
    private static BackupRestoreGraphClient.BackupWorkload ResolveWorkload(string workloadName)
    {
        // Names are matched ignoring case. An unknown name throws, and each public method turns
        // that into ErrorMessage through its catch block.
        var workload = BackupRestoreGraphClient.Workloads
            .FirstOrDefault(w => string.Equals(w.Name, workloadName, StringComparison.OrdinalIgnoreCase));

        if (workload == null)
        {
            var valid = string.Join(", ", BackupRestoreGraphClient.Workloads.Select(w => w.Name));
            // The message lists every valid workload name so the caller can correct the input.
            throw new ArgumentException($"Unknown Microsoft 365 Backup workload '{workloadName}'. Expected one of: {valid}.",
                nameof(workloadName));
        }

        return workload;
    }

    private static M365BackupUnitChange MapUnitChange(BackupRestoreGraphClient.ProtectionUnitChangeResult change)
    {
        return new M365BackupUnitChange
        {
            UnitId = change.UnitId,
            ResourceId = change.ResourceId,
            Status = change.Status,
            FailedOperation = change.FailedOperation,
            ResponseCode = change.ResponseCode,
            ErrorCode = change.ErrorCode,
            ErrorMessage = change.ErrorMessage
        };
    }

    /// <summary>
    /// Copies the policy's status and display name onto the result, leaving each untouched
    /// when the policy could not be resolved.
    /// </summary>
    private static void ApplyPolicyStatus(M365BackupPolicyChangeResult result, BackupRestoreGraphClient.ProtectionPolicyItem? policy)
    {
        // When the policy is null both fields are left untouched, so a failed lookup never clears
        // a status that was already set.
        if (policy == null)
            return;

        result.Status = policy.Status;

        // A display name already on the result is kept. Only an empty one is filled from the
        // policy.
        if (string.IsNullOrEmpty(result.DisplayName))
            result.DisplayName = policy.DisplayName;
    }

    /// <summary>
    /// True for service plans whose names start with SHAREPOINT or ONEDRIVE, matched case-insensitively.
    /// </summary>
    private static bool IsEntitlingServicePlan(string? servicePlanName)
    {
        // A null or empty name is never entitling. Any plan name starting with either prefix
        // matches, ignoring case.
        return !string.IsNullOrEmpty(servicePlanName) &&
               (servicePlanName.StartsWith("SHAREPOINT", StringComparison.OrdinalIgnoreCase) ||
                servicePlanName.StartsWith("ONEDRIVE", StringComparison.OrdinalIgnoreCase));
    }

    #endregion
}
