using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// The Microsoft 365 Backup helpers that .M365BackupServiceApp, .TenantBackupState and .M365Backups call: reading Graph's service app
/// status, naming the tenant's current controller, and the texts they write to the operation log.
/// </summary>
public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    /// <summary>
    /// Graph's serviceApp status ("inactive", "active", "pendingActive", "pendingInactive", any case);
    /// no status means no app, and a value Graph added later is reported as Error.
    /// </summary>
    internal static M365BackupServiceAppStatusType ParseServiceAppStatus(string rawStatus)
    {
        if (string.IsNullOrEmpty(rawStatus))
            return M365BackupServiceAppStatusType.NotRegistered;

        return rawStatus.ToLowerInvariant() switch
        {
            "active" => M365BackupServiceAppStatusType.Active,
            "pendingactive" => M365BackupServiceAppStatusType.PendingActive,
            "inactive" => M365BackupServiceAppStatusType.Inactive,
            "pendinginactive" => M365BackupServiceAppStatusType.PendingInactive,
            _ => M365BackupServiceAppStatusType.Error
        };
    }

    /// <summary>
    /// The app of another vendor that holds controllership now: active, or pendingInactive (still the
    /// controller until its hand-over completes). Null when none is.
    /// </summary>
    internal static M365BackupServiceAppInfo FindExistingController(IEnumerable<M365BackupServiceAppInfo> serviceApps)
    {
        return serviceApps.FirstOrDefault(app => !app.IsOurApp &&
                                                 (app.Status == M365BackupServiceAppStatusType.Active ||
                                                  app.Status == M365BackupServiceAppStatusType.PendingInactive));
    }

    /// <summary>One entry per app for the log: "id (status, ours)"; "none" for an empty list.</summary>
    internal static string DescribeServiceApps(IReadOnlyCollection<M365BackupServiceAppInfo> serviceApps)
    {
        if (serviceApps == null || serviceApps.Count == 0)
            return "none";

        return string.Join("; ", serviceApps.Select(app =>
            $"{app.Id} ({app.RawStatus ?? "<null>"}{(app.IsOurApp ? ", ours" : string.Empty)})"));
    }

    /// <summary>
    /// The failure as the operator should read it in the log: each exception of the chain (aggregates
    /// unwrapped) as "Type: message", with the HTTP status where the REST client recorded one.
    /// </summary>
    internal static string DescribeGraphException(Exception exception)
    {
        var parts = new List<string>();
        for (var current = exception; current != null; current = current.InnerException)
        {
            if (current is AggregateException aggregate && aggregate.InnerExceptions.Count == 1)
                continue;

            var status = current is HttpRequestException { StatusCode: not null } http ? $" [{(int)http.StatusCode}]" : string.Empty;
            parts.Add($"{current.GetType().Name}{status}: {current.Message}");
        }

        return string.Join(" -> ", parts);
    }

    /// <summary>
    /// Counts of the tenant's protection units for the before/after log lines, e.g.
    /// "12 total; by status: protected=10, unprotected=2; by type: Exchange=12". Only a log line
    /// depends on it, so a failed read is described instead of thrown.
    /// </summary>
    private async Task<string> ReadProtectionUnitSummaryAsync(BackupRestoreGraphClient client)
    {
        try
        {
            var summary = await client.GetProtectionUnitStatusSummaryAsync();

            return $"{summary.TotalUnits} total; " +
                   $"by status: {string.Join(", ", summary.CountsByStatus.Select(x => $"{x.Key}={x.Value}"))}; " +
                   $"by type: {string.Join(", ", summary.CountsByUnitType.Select(x => $"{x.Key}={x.Value}"))}";
        }
        catch (Exception exception)
        {
            return "unavailable (" + DescribeGraphException(exception) + ")";
        }
    }

    /// <summary>The workload's policy with this id (ids compared without case); null when it is not listed.</summary>
    private static async Task<BackupRestoreGraphClient.ProtectionPolicyItem> ResolvePolicyStatus(
        BackupRestoreGraphClient api, BackupRestoreGraphClient.BackupWorkload workload, string policyId)
    {
        var policies = await api.GetProtectionPoliciesAsync(workload);

        return policies?.FirstOrDefault(p => string.Equals(p.Id, policyId, StringComparison.OrdinalIgnoreCase));
    }
}
