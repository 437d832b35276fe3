/*
 * Gives client code the update dashboard controller contract by turning each call into a POST on a
 * Settings/UpdateDashboard route through the ProxyBase helpers. Every operation has two overloads;
 * the shorter forwards null for the cancellation token and the timeout, so the pair differs only
 * in those values. The class holds no fields and each call stands alone, so any order between
 * related operations, such as the schedule calls, the maintenance mode switches and the upgrade
 * requests, has to be kept by the caller or the server.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings
{
    /// <summary>
    /// Implements the controller interface it hands to the base, so it can be injected wherever
    /// that contract is expected.
    /// </summary>
    public class UpdateDashboardProxy : ProxyBase<IUpdateDashboardController>, IUpdateDashboardController
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor; the empty body means this class
        /// adds no setup of its own.
        /// </summary>
        public UpdateDashboardProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {

        }

        /// <summary>
        /// Sends the schedule as the body and returns the int the server reports; the proxy does
        /// not interpret that number, so its meaning is set by the controller.
        /// </summary>
        public async Task<int> CreateOrUpdateSchedule(UpdateDashboardSchedule schedule)
        {
            return await Post<int>("Settings/UpdateDashboard/CreateOrUpdateSchedule", schedule, null, null);
        }

        public async Task<int> CreateOrUpdateSchedule(UpdateDashboardSchedule schedule, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Settings/UpdateDashboard/CreateOrUpdateSchedule", schedule, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns the deserialized array as is; this class adds no sorting or filtering, so any
        /// order of the log entries comes from the server.
        /// </summary>
        public async Task<TaskLogDetailsUi[]> GetLastUpdateLog()
        {
            return await Post<TaskLogDetailsUi[]>("Settings/UpdateDashboard/GetLastUpdateLog", new object(), null, null);
        }

        public async Task<TaskLogDetailsUi[]> GetLastUpdateLog(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TaskLogDetailsUi[]>("Settings/UpdateDashboard/GetLastUpdateLog", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Reads the schedule with an empty-object body; the same type is what
        /// CreateOrUpdateSchedule and StartSchedule send.
        /// </summary>
        public async Task<UpdateDashboardSchedule> GetSchedule()
        {
            return await Post<UpdateDashboardSchedule>("Settings/UpdateDashboard/GetSchedule", new object(), null, null);
        }

        public async Task<UpdateDashboardSchedule> GetSchedule(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UpdateDashboardSchedule>("Settings/UpdateDashboard/GetSchedule", new object(), cancellationToken, timeout);
        }

        public async Task<ServerMachineUi[]> GetServerMachines()
        {
            return await Post<ServerMachineUi[]>("Settings/UpdateDashboard/GetServerMachines", new object(), null, null);
        }

        public async Task<ServerMachineUi[]> GetServerMachines(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ServerMachineUi[]>("Settings/UpdateDashboard/GetServerMachines", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Sends only an empty object, so nothing in the request names a schedule; what gets
        /// removed is decided by the controller.
        /// </summary>
        public async Task RemoveSchedule()
        {
            await Post("Settings/UpdateDashboard/RemoveSchedule", new object(), null, null);
        }

        public async Task RemoveSchedule(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/RemoveSchedule", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the same schedule type as CreateOrUpdateSchedule but awaits no result, so a caller
        /// that needs the int from a save has to use CreateOrUpdateSchedule.
        /// </summary>
        public async Task StartSchedule(UpdateDashboardSchedule schedule)
        {
            await Post("Settings/UpdateDashboard/StartSchedule", schedule, null, null);
        }

        public async Task StartSchedule(UpdateDashboardSchedule schedule, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/StartSchedule", schedule, cancellationToken, timeout);
        }

        /// <summary>
        /// The integer id is posted as the bare body value rather than wrapped in an object, in
        /// contrast to UpgradeServer, which wraps its ids.
        /// </summary>
        public async Task<InstallerLogEntryUi> GetInstallationLog(int serverId)
        {
            return await Post<InstallerLogEntryUi>("Settings/UpdateDashboard/GetInstallationLog", serverId, null, null);
        }

        public async Task<InstallerLogEntryUi> GetInstallationLog(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<InstallerLogEntryUi>("Settings/UpdateDashboard/GetInstallationLog", serverId, cancellationToken, timeout);
        }

        /// <summary>
        /// EnableMaintenanceMode and DisableMaintenanceMode return nothing, so reading this back is
        /// how a caller of this proxy learns the mode after switching it.
        /// </summary>
        public async Task<MaintenanceModeUi> GetMaintenanceMode()
        {
            return await Post<MaintenanceModeUi>("Settings/UpdateDashboard/GetMaintenanceMode", new object(), null, null);
        }

        public async Task<MaintenanceModeUi> GetMaintenanceMode(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MaintenanceModeUi>("Settings/UpdateDashboard/GetMaintenanceMode", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// The notification addresses come back as one string, matching the single string that
        /// UpdateEmails posts.
        /// </summary>
        public async Task<string> GetEmailsNotification()
        {
            return await Post<string>("Settings/UpdateDashboard/GetEmailsNotification", new object(), null, null);
        }

        public async Task<string> GetEmailsNotification(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("Settings/UpdateDashboard/GetEmailsNotification", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Returns nothing and sends an empty object, so the only outcome visible here is whether
        /// the awaited Post completes.
        /// </summary>
        public async Task ResetCache()
        {
            await Post("Settings/UpdateDashboard/ResetCache", new object(), null, null);
        }

        public async Task ResetCache(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/ResetCache", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Uses PostNullable, unlike the string reads GetEmailsNotification and GetRunningTasks,
        /// which go through Post.
        /// </summary>
        public async Task<string> GetLatestVersionNumber()
        {
            return await PostNullable<string>("Settings/UpdateDashboard/GetLatestVersionNumber", new object(), null, null);
        }

        public async Task<string> GetLatestVersionNumber(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<string>("Settings/UpdateDashboard/GetLatestVersionNumber", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// The version string is forwarded unchanged as the body and the nullable date comes back
        /// through PostNullable; for example, a value returned by GetLatestVersionNumber can be
        /// passed straight in.
        /// </summary>
        public async Task<DateTime?> GetBuildDate(string latestVersion)
        {
            return await PostNullable<DateTime?>("Settings/UpdateDashboard/GetBuildDate", latestVersion, null, null);
        }

        public async Task<DateTime?> GetBuildDate(string latestVersion, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<DateTime?>("Settings/UpdateDashboard/GetBuildDate", latestVersion, cancellationToken, timeout);
        }

        /// <summary>
        /// A single bool covers all components; which components differ is not returned by this
        /// call.
        /// </summary>
        public async Task<bool> AnyComponentDifferentVersion()
        {
            return await Post<bool>("Settings/UpdateDashboard/AnyComponentDifferentVersion", new object(), null, null);
        }

        public async Task<bool> AnyComponentDifferentVersion(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Settings/UpdateDashboard/AnyComponentDifferentVersion", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// The emails string is the whole body with no splitting or trimming here, so the format of
        /// a list of addresses is whatever the caller and the controller agree on.
        /// </summary>
        public async Task UpdateEmails(string emails)
        {
            await Post("Settings/UpdateDashboard/UpdateEmails", emails, null, null);
        }

        public async Task UpdateEmails(string emails, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/UpdateEmails", emails, cancellationToken, timeout);
        }

        /// <summary>
        /// Task names arrive as a string array; ForceClearCurrentTasks and ForceStop take no
        /// arguments, so neither can target one entry from this list.
        /// </summary>
        public async Task<string[]> GetRunningTasks()
        {
            return await Post<string[]>("Settings/UpdateDashboard/GetRunningTasks", new object(), null, null);
        }

        public async Task<string[]> GetRunningTasks(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string[]>("Settings/UpdateDashboard/GetRunningTasks", new object(), cancellationToken, timeout);
        }

        public async Task ForceClearCurrentTasks()
        {
            await Post("Settings/UpdateDashboard/ForceClearCurrentTasks", new object(), null, null);
        }

        public async Task ForceClearCurrentTasks(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/ForceClearCurrentTasks", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Enable and disable each send only an empty object, so the switch carries no duration,
        /// reason or server list.
        /// </summary>
        public async Task EnableMaintenanceMode()
        {
            await Post("Settings/UpdateDashboard/EnableMaintenanceMode", new object(), null, null);
        }

        public async Task EnableMaintenanceMode(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/EnableMaintenanceMode", new object(), cancellationToken, timeout);
        }

        public async Task DisableMaintenanceMode()
        {
            await Post("Settings/UpdateDashboard/DisableMaintenanceMode", new object(), null, null);
        }

        public async Task DisableMaintenanceMode(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/DisableMaintenanceMode", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// serverId is an array, so one request can cover several servers; the body is an anonymous
        /// object whose property names become the field names, e.g. ids 3 and 7 with true give
        /// serverId [3, 7] and autoDisableMode true.
        /// </summary>
        public async Task UpgradeServer(int[] serverId, bool autoDisableMode)
        {
            await Post("Settings/UpdateDashboard/UpgradeServer", new
            {
                serverId = serverId,
                autoDisableMode = autoDisableMode
            }, null, null);
        }

        /// <summary>
        /// This overload builds its own anonymous object, so a rename in one overload's body has to
        /// be repeated here or the two requests will differ in shape.
        /// </summary>
        public async Task UpgradeServer(int[] serverId, bool autoDisableMode, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/UpgradeServer", new
            {
                serverId = serverId,
                autoDisableMode = autoDisableMode
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Unlike UpgradeServer, it carries no server ids or maintenance flag, only an empty
        /// object.
        /// </summary>
        public async Task UpgradeAzure()
        {
            await Post("Settings/UpdateDashboard/UpgradeAzure", new object(), null, null);
        }

        public async Task UpgradeAzure(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/UpgradeAzure", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// IsScheduleUpdateExecuting and IsUpdateTaskCreated are separate bool reads; nothing here
        /// combines them, so a caller checking both makes two separate requests.
        /// </summary>
        public async Task<bool> IsScheduleUpdateExecuting()
        {
            return await Post<bool>("Settings/UpdateDashboard/IsScheduleUpdateExecuting", new object(), null, null);
        }

        public async Task<bool> IsScheduleUpdateExecuting(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Settings/UpdateDashboard/IsScheduleUpdateExecuting", new object(), cancellationToken, timeout);
        }

        public async Task<bool> IsUpdateTaskCreated()
        {
            return await Post<bool>("Settings/UpdateDashboard/IsUpdateTaskCreated", new object(), null, null);
        }

        public async Task<bool> IsUpdateTaskCreated(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Settings/UpdateDashboard/IsUpdateTaskCreated", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Paired by name with SetNeedUpdateDashboard; the proxy caches neither value, so every
        /// read is a fresh request.
        /// </summary>
        public async Task<bool> GetNeedUpdateDashboard()
        {
            return await Post<bool>("Settings/UpdateDashboard/GetNeedUpdateDashboard", new object(), null, null);
        }

        public async Task<bool> GetNeedUpdateDashboard(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Settings/UpdateDashboard/GetNeedUpdateDashboard", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// The bool is posted as the bare body value, like the id in GetInstallationLog.
        /// </summary>
        public async Task SetNeedUpdateDashboard(bool needUpdate)
        {
            await Post("Settings/UpdateDashboard/SetNeedUpdateDashboard", needUpdate, null, null);
        }

        public async Task SetNeedUpdateDashboard(bool needUpdate, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/SetNeedUpdateDashboard", needUpdate, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends no task name or id, so whatever it stops is chosen by the controller.
        /// </summary>
        public async Task ForceStop()
        {
            await Post("Settings/UpdateDashboard/ForceStop", new object(), null, null);
        }

        public async Task ForceStop(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/ForceStop", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// As with the need-update flag, get and set are separate requests with no caching in
        /// between.
        /// </summary>
        public async Task<bool> GetVerboseServerCheck()
        {
            return await Post<bool>("Settings/UpdateDashboard/GetVerboseServerCheck", new object(), null, null);
        }

        public async Task<bool> GetVerboseServerCheck(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Settings/UpdateDashboard/GetVerboseServerCheck", new object(), cancellationToken, timeout);
        }

        public async Task SetVerboseServerCheck(bool verbose)
        {
            await Post("Settings/UpdateDashboard/SetVerboseServerCheck", verbose, null, null);
        }

        public async Task SetVerboseServerCheck(bool verbose, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/UpdateDashboard/SetVerboseServerCheck", verbose, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses PostNullable, like GetLatestVersionNumber.
        /// </summary>
        public async Task<string> GetAppServicePlanSku()
        {
            return await PostNullable<string>("Settings/UpdateDashboard/GetAppServicePlanSku", new object(), null, null);
        }

        public async Task<string> GetAppServicePlanSku(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<string>("Settings/UpdateDashboard/GetAppServicePlanSku", new object(), cancellationToken, timeout);
        }
    }
}
