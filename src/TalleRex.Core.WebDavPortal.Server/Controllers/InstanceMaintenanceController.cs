using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Log;
using TalleRex.Base.Upgrade;
using TalleRex.Base.Utilities;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Upgrade;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.Core;

namespace TalleRex.Core.WebDavPortal.Server.Controllers;

/// <summary>
/// Lets the Enterprise Server look after the instances it has set up: it reads their status, starts
/// their upgrade and fetches their installation log.
/// </summary>
[ApiController]
[Route(RoutePrefix)]
[Authorize(AuthenticationSchemes = "InstanceMaintenanceBasic")]
public class InstanceMaintenanceController : ControllerBase
{
    public const string RoutePrefix = "instance-maintenance";

    private const string UpgradeRequestedTaskName = "UpgradeRequested";
    private const string UpgradeResultTaskName = "UpgradeResult";

    private readonly IWebHostEnvironment _environment;
    private readonly IServiceScopeFactory _scopeFactory;

    public InstanceMaintenanceController(IWebHostEnvironment environment, IServiceScopeFactory scopeFactory)
    {
        _environment = environment;
        _scopeFactory = scopeFactory;
    }

    /// <summary>
    /// Reports the installed version and the free disk space of this instance.
    /// </summary>
    [HttpGet("status")]
    public WebDavPortalInstanceStatus GetStatus()
    {
        return new WebDavPortalInstanceStatus
        {
            Version = UpgradeHelper.GetCurrentVersion(),
            FreeSpacePercents = FileUtils.GetCurrentDiskFreeSpacePercents()
        };
    }

    /// <summary>
    /// Starts the update of this instance and returns before it has finished. The Enterprise Server reports
    /// whether it worked by the version it reads back from the instance afterwards.
    /// </summary>
    [HttpPost("upgrade")]
    public IActionResult StartUpgrade()
    {
        // Runs outside the request: the request scope and its services end once Accepted is
        // returned, so the work takes its own scope from the factory instead of using injected
        // scoped services.
        Task.Run(() =>
        {
            using var scope = _scopeFactory.CreateScope();
            var taskManager = scope.ServiceProvider.GetRequiredService<ITaskManager>();

            // The outcome is logged as a separate entry: a successful update may restart this process
            // before that entry gets written.
            using (taskManager.StartTask(AuditLogSource.Server.ToString(), UpgradeRequestedTaskName, Environment.MachineName))
                taskManager.Write("WebDAV Portal upgrade requested for the site at " + _environment.ContentRootPath + ". " +
                    UpgradeHelper.DescribeUpgradePrerequisites() +
                    " The outcome is reported as a separate audit log entry, which a successful installation may not get " +
                    "to write: it restarts the application pool this instance runs in. The Enterprise Server reports " +
                    "success by the version it reads back from the instance.");

            // Only the outcome is kept past the try block, so the result entry is written after
            // the upgrade call has returned or thrown, under a task separate from the request
            // entry.
            Exception failure = null;
            string summary;

            try
            {
                UpgradeHelper.UpgradeServer(new TalleRex.Providers.Base.Common.ProxySettings());

                // The version is read again after the upgrade, so the summary names what is
                // installed now rather than what was installed when the request arrived.
                summary = "WebDAV Portal upgrade finished. Installed version is now " + UpgradeHelper.GetCurrentVersion() + ".";
            }
            catch (Exception ex)
            {
                failure = ex;
                // The prerequisites are repeated here so a failure entry can be read without
                // looking up the earlier request entry.
                summary = "WebDAV Portal upgrade failed. " + UpgradeHelper.DescribeUpgradePrerequisites();
            }

            using (taskManager.StartTask(AuditLogSource.Server.ToString(), UpgradeResultTaskName, Environment.MachineName))
            {
                if (failure == null)
                {
                    taskManager.Write(summary);
                }
                else
                {
                    // The exception goes to the log, not to the caller: the caller already got
                    // 202, and the Enterprise Server judges the outcome by the version it reads
                    // back.
                    taskManager.WriteError(failure, summary);
                }
            }
        });

        // 202 means only that the upgrade has been started; it says nothing about whether it will
        // succeed.
        return Accepted();
    }

    [HttpGet("installation-log")]
    public InstallerLogEntry GetInstallationLog()
    {
        return InstallerLogs.GetInstallerLogs();
    }
}
