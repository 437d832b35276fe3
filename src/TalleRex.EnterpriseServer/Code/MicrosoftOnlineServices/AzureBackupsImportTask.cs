using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The work of SCHEDULE_TASK_AZURE_BACKUPS_IMPORT: the Microsoft 365 Backup units of the organization ORG_ID (its item
/// id; empty: each organization with Microsoft 365 settings that the space's owner reaches) are kept as the protected
/// items that the Azure backups report and its events read (<see cref="IMicrosoftOnlineServicesController.ImportTenantMicrosoft365Backups"/>).
/// An organization that fails is a warning. APP_SECRET, which the panel keeps without showing it, is not read here:
/// the tenant is reached with its own settings.
/// </summary>
public class AzureBackupsImportTask(IMicrosoftOnlineServicesController msol, IOrganizationController orgs, SecurityContext security, ITaskManager tasks)
    : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_BACKUPS_IMPORT";
    public static readonly string[] Parameters = ["ORG_ID", "APP_SECRET"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var value = schedule.Parameters?.FirstOrDefault(p => p.ParameterId == "ORG_ID")?.ParameterValue;
        var organizations = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var itemId) && itemId > 0
            ? [(itemId, orgs.GetOrganization(itemId)?.Name ?? value!)]
            : orgs.GetOrganizationsWithO365Settings(security.EffectiveUserId).Select(o => (o.Id, o.Name)).ToList();
        foreach (var (id, name) in organizations)
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                tasks.Write($"{name}: {msol.ImportTenantMicrosoft365Backups(id)} Microsoft 365 Backup unit(s) kept.");
            }
            catch (Exception e)
            {
                tasks.WriteWarning(Scheduler.Source, TaskId, name, $"The backups of {name} were not imported: {e.Message}", null);
            }
        }
        return Task.CompletedTask;
    }
}
