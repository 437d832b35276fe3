/*
 * Kinds of data source a Log Analytics workspace can collect from. They run from activity logs and
 * custom logs to Linux syslog and performance data, and Windows events and counters.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public enum DataSourceKind
    {
        AzureActivityLog,
        ChangeTrackingCustomRegistry,
        ChangeTrackingDefaultPath,
        ChangeTrackingDefaultRegistry,
        ChangeTrackingPath,
        CustomLog,
        CustomLogCollection,
        GenericDataSource,
        IISLogs,
        LinuxPerformanceCollection,
        LinuxPerformanceObject,
        LinuxSyslog,
        LinuxSyslogCollection,
        WindowsEvent,
        WindowsPerformanceCounter
    }
}
