/*
 * Converts device-health telemetry, agent settings rows, Log Analytics workspace, data collection
 * rule and application objects between server-side models and the portal's UI objects, in one or
 * both directions. Each object mapper follows the same pattern: a null source returns null, and
 * any other source gets a fresh target filled by property assignment. Composite objects are built
 * by calling the smaller mappers or the AsAutoMapper helpers for their nested members, so a change
 * to one nested conversion reaches every parent that uses it. Enum conversions are numeric casts.
 * The methods are static and share no state, so they can be called in any order.
 */
using System.Collections.Generic;
using System.Data;
using System;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        // ── Device health telemetry ──

        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CpuStatsUi? ToCpuStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.CpuStats? source)
        {
            // A null CpuStats yields null, which matches the NotNullIfNotNull contract on the
            // return value. A caller passing a non-null source can therefore use the result
            // without a null check. Every object mapper in this class follows that rule.
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CpuStatsUi();
            // The six scalar figures are assigned directly with no scaling. A P95 of 87.5 on the
            // agent object shows as 87.5 on the UI object.
            target.AvgPercent = source.AvgPercent;
            target.P50Percent = source.P50Percent;
            target.P95Percent = source.P95Percent;
            target.P99Percent = source.P99Percent;
            target.PeakPercent = source.PeakPercent;
            target.TimeAbove80PctRatio = source.TimeAbove80PctRatio;
            // PerCore is the one member passed through AsAutoMapper212 instead of being assigned
            // directly. How per-core entries are converted is decided there, not in this method.
            target.PerCore = AsAutoMapper212(source.PerCore);
            return target;
        }

        /// <summary>
        /// Maps one per-core entry: its Name plus average and P95 load. The CPU-wide P50, P99, peak
        /// and above-80 ratio have no counterpart in this shape, so they are not carried per core.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CpuCoreStatsUi? ToCpuCoreStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.CpuCoreStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.CpuCoreStatsUi();
            target.Name = source.Name;
            target.AvgPercent = source.AvgPercent;
            target.P95Percent = source.P95Percent;
            return target;
        }

        /// <summary>
        /// Copies the total size and three used-percent figures unchanged. Nothing here converts
        /// between the size and the percentages, so both must already be in the form the UI
        /// expects.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.MemoryStatsUi? ToMemoryStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.MemoryStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.MemoryStatsUi();
            target.TotalMb = source.TotalMb;
            target.AvgUsedPercent = source.AvgUsedPercent;
            target.P95UsedPercent = source.P95UsedPercent;
            target.PeakUsedPercent = source.PeakUsedPercent;
            return target;
        }

        /// <summary>
        /// Same null-in, null-out rule. The three usage figures are copied without change.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.PagingStatsUi? ToPagingStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.PagingStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.PagingStatsUi();
            target.AvgUsagePercent = source.AvgUsagePercent;
            target.P95UsagePercent = source.P95UsagePercent;
            target.PeakUsagePercent = source.PeakUsagePercent;
            return target;
        }

        /// <summary>
        /// Copies the drive's size, free space, fill rate and projection as separate values.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DriveStatsUi? ToDriveStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DriveStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DriveStatsUi();
            target.Name = source.Name;
            target.TotalMb = source.TotalMb;
            target.FreeMb = source.FreeMb;
            target.FreePercent = source.FreePercent;
            target.FillRateMbPerDay = source.FillRateMbPerDay;
            // DaysUntilFull is copied, not recomputed from FreeMb and FillRateMbPerDay. The UI
            // gets whatever the source held, even if those two fields disagree with it.
            target.DaysUntilFull = source.DaysUntilFull;
            return target;
        }

        /// <summary>
        /// TotalSentBytes and TotalReceivedBytes are copied as raw totals. Any rate or formatted
        /// figure must be computed by whoever reads the UI object.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.NetworkStatsUi? ToNetworkStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.NetworkStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.NetworkStatsUi();
            target.Name = source.Name;
            target.AvgPercentUsage = source.AvgPercentUsage;
            target.P95PercentUsage = source.P95PercentUsage;
            target.TotalSentBytes = source.TotalSentBytes;
            target.TotalReceivedBytes = source.TotalReceivedBytes;
            return target;
        }

        /// <summary>
        /// Copies average, P95 and peak GPU load unchanged.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.GpuStatsUi? ToGpuStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.GpuStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.GpuStatsUi();
            target.AvgPercent = source.AvgPercent;
            target.P95Percent = source.P95Percent;
            target.PeakPercent = source.PeakPercent;
            return target;
        }

        /// <summary>
        /// Carries only average and minimum signal quality, the two members of this shape.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.WifiStatsUi? ToWifiStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.WifiStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.WifiStatsUi();
            target.AvgSignalQuality = source.AvgSignalQuality;
            target.MinSignalQuality = source.MinSignalQuality;
            return target;
        }

        /// <summary>
        /// Copies average, P95 and peak queue length unchanged.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DiskQueueStatsUi? ToDiskQueueStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DiskQueueStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DiskQueueStatsUi();
            target.AvgLength = source.AvgLength;
            target.P95Length = source.P95Length;
            target.PeakLength = source.PeakLength;
            return target;
        }

        /// <summary>
        /// Expected, Received, GapRatio and LongestGapMinutes are copied independently. GapRatio is
        /// not recalculated from Expected and Received, so the three pass through even when they do
        /// not agree.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.SampleStatsUi? ToSampleStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.SampleStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.SampleStatsUi();
            target.Expected = source.Expected;
            target.Received = source.Received;
            target.GapRatio = source.GapRatio;
            target.LongestGapMinutes = source.LongestGapMinutes;
            return target;
        }

        /// <summary>
        /// The five severity counters are copied directly.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexStatsUi? ToDexStatsUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexStats? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexStatsUi();
            target.TotalEvents = source.TotalEvents;
            target.CriticalCount = source.CriticalCount;
            target.HighCount = source.HighCount;
            target.MediumCount = source.MediumCount;
            target.LowCount = source.LowCount;
            // ByCategory, ByChannel and TopNoisyApps share AsAutoMapper223. CriticalEvents uses
            // AsAutoMapper219, the same helper the yearly summary uses for its 365-day incidents.
            // Both views therefore get critical events through one conversion path.
            target.ByCategory = AsAutoMapper223(source.ByCategory);
            target.ByChannel = AsAutoMapper223(source.ByChannel);
            target.TopNoisyApps = AsAutoMapper223(source.TopNoisyApps);
            target.CriticalEvents = AsAutoMapper219(source.CriticalEvents);
            return target;
        }

        /// <summary>
        /// Maps a name paired with a count, with no change to either value.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexNamedCountUi? ToDexNamedCountUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexNamedCount? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexNamedCountUi();
            target.Name = source.Name;
            target.Count = source.Count;
            return target;
        }

        /// <summary>
        /// OccurredAt and ReportedAt are copied as two separate values, so the gap between when an
        /// event happened and when it was reported stays available to the UI. No time-zone
        /// conversion is applied here.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexCriticalEventUi? ToDexCriticalEventUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexCriticalEvent? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexCriticalEventUi();
            target.OccurredAt = source.OccurredAt;
            target.ReportedAt = source.ReportedAt;
            target.Category = source.Category;
            target.Channel = source.Channel;
            target.ApplicationName = source.ApplicationName;
            target.Summary = source.Summary;
            return target;
        }

        /// <summary>
        /// Builds the yearly view from smaller conversions. Meta goes through ToDeviceStatsMetaUi,
        /// the daily series through AsAutoMapper214, months through AsAutoMapper216, and incidents
        /// through AsAutoMapper219.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsYearlyUi? ToDeviceStatsYearlyUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsYearlySummary? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsYearlyUi();
            target.Meta = ToDeviceStatsMetaUi(source.Meta);
            target.Daily = AsAutoMapper214(source.Daily);
            target.ByMonth = AsAutoMapper216(source.ByMonth);
            // Uses the same helper as DexStats.CriticalEvents, so both views share one conversion
            // for critical events.
            target.CriticalIncidents365d = AsAutoMapper219(source.CriticalIncidents365d);
            return target;
        }

        /// <summary>
        /// Maps one day of the yearly series. Band is the only member converted through another
        /// method.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsDailyPointUi? ToDeviceStatsDailyPointUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsDailyPoint? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsDailyPointUi();
            target.DateUtc = source.DateUtc;
            target.ScoreOverall = source.ScoreOverall;
            // Band goes through ToDexBandUi rather than direct assignment. The monthly point
            // converts WorstBand the same way, so both series use one band conversion.
            target.Band = ToDexBandUi(source.Band);
            // Suppressed is copied as a flag only. A suppressed day still carries its score and
            // metrics, and it is up to the consumer whether to show them.
            target.Suppressed = source.Suppressed;
            target.CpuAvgPercent = source.CpuAvgPercent;
            target.CpuP95Percent = source.CpuP95Percent;
            target.MemoryP95UsedPercent = source.MemoryP95UsedPercent;
            target.WorstDriveFreePercent = source.WorstDriveFreePercent;
            target.DiskQueueP95Length = source.DiskQueueP95Length;
            target.GpuP95Percent = source.GpuP95Percent;
            target.DexTotalEvents = source.DexTotalEvents;
            target.DexCriticalEvents = source.DexCriticalEvents;
            target.GapRatio = source.GapRatio;
            return target;
        }

        /// <summary>
        /// Maps one month of the yearly series, with WorstBand converted through ToDexBandUi.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsMonthlyPointUi? ToDeviceStatsMonthlyPointUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DeviceStatsMonthlyPoint? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceStatsMonthlyPointUi();
            target.Year = source.Year;
            target.Month = source.Month;
            // The day counts are copied, not derived from a calendar. For March, a source
            // reporting 28 covered, 1 suppressed and 2 missing passes those three numbers through
            // whether or not they add up to 31.
            target.DaysCovered = source.DaysCovered;
            target.DaysSuppressed = source.DaysSuppressed;
            target.DaysMissing = source.DaysMissing;
            target.AvgScore = source.AvgScore;
            target.WorstBand = ToDexBandUi(source.WorstBand);
            target.AvgCpuP95Percent = source.AvgCpuP95Percent;
            target.AvgMemoryP95UsedPercent = source.AvgMemoryP95UsedPercent;
            target.MinDriveFreePercent = source.MinDriveFreePercent;
            target.DexTotalEvents = source.DexTotalEvents;
            target.DexCriticalEvents = source.DexCriticalEvents;
            return target;
        }

        /// <summary>
        /// Extension on IDataReader that returns whatever ReadRows builds from the reader. It
        /// passes null and an empty string array as the other two arguments. This method adds no
        /// logic of its own, so how rows become WinAgentSettingsModel objects is decided entirely
        /// by ReadRows.
        /// </summary>
        public static List<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.WinAgentSettingsModel> ToWinAgentSettingsModelList(this global::System.Data.IDataReader reader)
        {
            return ReadRows<global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.WinAgentSettingsModel>(reader, null, global::System.Array.Empty<string>());
        }

        /// <summary>
        /// Converts by casting the underlying integer, not by member name. A DeviceType whose value
        /// is 2 becomes the DeviceTypeUi whose value is 2. The two enums must keep matching numeric
        /// values for members to line up, and a value not defined in DeviceTypeUi still comes
        /// through as that number without an exception.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTypeUi ToDeviceTypeUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceType source)
        {
            return (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTypeUi)source;
        }

        /// <summary>
        /// Uses the same numeric cast as ToDeviceTypeUi, applied to the compliance status.
        /// Renumbering or reordering members in either enum changes which UI member a status lands
        /// on.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneCompliantStatusUi ToIntuneCompliantStatusUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneCompliantStatus source)
        {
            return (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneCompliantStatusUi)source;
        }

        /// <summary>
        /// Numeric cast for the owner type. There is no null check because the parameter is a
        /// non-nullable enum and always has a value.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceOwnerTypeEnumUi ToDeviceOwnerTypeEnumUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceOwnerTypeEnum source)
        {
            return (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceOwnerTypeEnumUi)source;
        }

        // ── Azure Log Analytics workspace ──

        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AzureLogAnalyticsWorkspaceUi? ToAzureLogAnalyticsWorkspaceUi(this global::TalleRex.EnterpriseServer.Base.WindowsAgent.AzureLogAnalyticsWorkspace? source)
        {
            // Extension method. The UI property is spelled SyncSentinelWatchLists and the source
            // property SyncSentinelWatchlists, so that pair is matched explicitly. Renaming either
            // one means updating this method and ToAzureLogAnalyticsWorkspace together.
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AzureLogAnalyticsWorkspaceUi();
            target.Id = source.Id;
            target.Name = source.Name;
            target.WorkspaceId = source.WorkspaceId;
            target.SyncSentinelWatchLists = source.SyncSentinelWatchlists;
            // PrimaryKey and UseExistingPrimaryKey travel together, so the UI object carries the
            // key value as well as the flag.
            target.PrimaryKey = source.PrimaryKey;
            target.UseExistingPrimaryKey = source.UseExistingPrimaryKey;
            return target;
        }

        /// <summary>
        /// Extension method and inverse of ToAzureLogAnalyticsWorkspaceUi over the same six
        /// members. A workspace mapped to the UI and back keeps Id, Name, WorkspaceId, both key
        /// fields and the watchlist flag.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.EnterpriseServer.Base.WindowsAgent.AzureLogAnalyticsWorkspace? ToAzureLogAnalyticsWorkspace(this global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AzureLogAnalyticsWorkspaceUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.EnterpriseServer.Base.WindowsAgent.AzureLogAnalyticsWorkspace();
            target.Id = source.Id;
            target.Name = source.Name;
            target.WorkspaceId = source.WorkspaceId;
            target.PrimaryKey = source.PrimaryKey;
            target.UseExistingPrimaryKey = source.UseExistingPrimaryKey;
            target.SyncSentinelWatchlists = source.SyncSentinelWatchLists;
            return target;
        }

        /// <summary>
        /// Copies a session event's Name and Time unchanged.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ScreenConnectTelemetryUi? ToScreenConnectTelemetryUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect.ScreenConnectTelemetry? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ScreenConnectTelemetryUi();
            target.Name = source.Name;
            target.Time = source.Time;
            // Type is cast to SCHostSessionEventTypeUi inline, which keeps its numeric value
            // rather than matching by name, the same rule as ToDeviceTypeUi.
            target.Type = (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.SCHostSessionEventTypeUi)(source.Type);
            return target;
        }

        // ── Performance counters / event logs ──

        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.PerformanceCountersUi? ToPerformanceCountersUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.PerformanceCountersModel? source)
        {
            // The sampling frequency and six Include flags are copied one by one. Custom goes
            // through AsAutoMapper716, while ToPerformanceCountersModel uses AsAutoMapper724. Each
            // direction of the custom-entry conversion has its own helper, and the two must be
            // kept in step.
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.PerformanceCountersUi();
            target.SamplingFrequencyInSeconds = source.SamplingFrequencyInSeconds;
            target.IncludeCpuData = source.IncludeCpuData;
            target.IncludeMemoryData = source.IncludeMemoryData;
            target.IncludeDiskData = source.IncludeDiskData;
            target.IncludeNetworkData = source.IncludeNetworkData;
            target.IncludeSystemData = source.IncludeSystemData;
            target.IncludeProcessData = source.IncludeProcessData;
            target.Custom = AsAutoMapper716(source.Custom);
            return target;
        }

        /// <summary>
        /// Mirror of ToPerformanceCountersUi over the same eight members. Custom uses
        /// AsAutoMapper724, the helper also used by ToEventLogsModel, so a change there affects
        /// both sections of a data collection rule.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.PerformanceCountersModel? ToPerformanceCountersModel(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.PerformanceCountersUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.PerformanceCountersModel();
            target.SamplingFrequencyInSeconds = source.SamplingFrequencyInSeconds;
            target.IncludeCpuData = source.IncludeCpuData;
            target.IncludeMemoryData = source.IncludeMemoryData;
            target.IncludeDiskData = source.IncludeDiskData;
            target.IncludeNetworkData = source.IncludeNetworkData;
            target.IncludeSystemData = source.IncludeSystemData;
            target.IncludeProcessData = source.IncludeProcessData;
            target.Custom = AsAutoMapper724(source.Custom);
            return target;
        }

        /// <summary>
        /// Application and system log levels both go through AsAutoMapper713, and Custom goes
        /// through AsAutoMapper716 as in ToPerformanceCountersUi. The two security flags are copied
        /// directly.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.EventLogsUi? ToEventLogsUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.EventLogsModel? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.EventLogsUi();
            target.ApplicationEventsLogsLevels = AsAutoMapper713(source.ApplicationEventsLogsLevels);
            target.SystemEventsLogsLevels = AsAutoMapper713(source.SystemEventsLogsLevels);
            target.IncludeSecurityEvents = source.IncludeSecurityEvents;
            target.Custom = AsAutoMapper716(source.Custom);
            target.UseEventTableForSecurityEvents = source.UseEventTableForSecurityEvents;
            return target;
        }

        /// <summary>
        /// Mirror of ToEventLogsUi. AsAutoMapper713 serves both directions for the level lists, and
        /// Custom uses AsAutoMapper724. The assignment order differs from ToEventLogsUi, but each
        /// member is set exactly once.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.EventLogsModel? ToEventLogsModel(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.EventLogsUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.EventLogsModel();
            target.ApplicationEventsLogsLevels = AsAutoMapper713(source.ApplicationEventsLogsLevels);
            target.SystemEventsLogsLevels = AsAutoMapper713(source.SystemEventsLogsLevels);
            target.IncludeSecurityEvents = source.IncludeSecurityEvents;
            target.UseEventTableForSecurityEvents = source.UseEventTableForSecurityEvents;
            target.Custom = AsAutoMapper724(source.Custom);
            return target;
        }

        /// <summary>
        /// Copies Id and Name and delegates the two sections to the mappers above.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DataCollectionRuleUi? ToDataCollectionRuleUi(global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.DataCollectionRuleModel? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DataCollectionRuleUi();
            target.Id = source.Id;
            target.Name = source.Name;
            // Because ToPerformanceCountersUi and ToEventLogsUi return null for null input, a
            // section can be absent. A rule whose EventLogs is null maps to a result with
            // EventLogs null and PerformanceCounters still filled.
            target.PerformanceCounters = ToPerformanceCountersUi(source.PerformanceCounters);
            target.EventLogs = ToEventLogsUi(source.EventLogs);
            return target;
        }

        /// <summary>
        /// Extension method and inverse of ToDataCollectionRuleUi. It delegates to
        /// ToPerformanceCountersModel and ToEventLogsModel, so a missing section stays null on the
        /// model as well.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.DataCollectionRuleModel? ToDataCollectionRuleModel(this global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DataCollectionRuleUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules.DataCollectionRuleModel();
            target.Id = source.Id;
            target.Name = source.Name;
            target.PerformanceCounters = ToPerformanceCountersModel(source.PerformanceCounters);
            target.EventLogs = ToEventLogsModel(source.EventLogs);
            return target;
        }

        // ── Applications ──

        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi? ToApplicationUi(this global::TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo? source)
        {
            // Extension method that copies ten members unchanged, including DeviceCount,
            // UpdatesBlocked and LogoUrl. The ApplicationUi overload of ToApplicationInfo copies
            // the same ten back, so a round trip keeps them.
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi();
            target.Id = source.Id;
            target.Name = source.Name;
            target.Version = source.Version;
            target.Vendor = source.Vendor;
            target.DeviceCount = source.DeviceCount;
            target.UpdatesBlocked = source.UpdatesBlocked;
            target.IntuneAppId = source.IntuneAppId;
            target.IntuneOrgItemId = source.IntuneOrgItemId;
            target.OwnerOrgName = source.OwnerOrgName;
            target.LogoUrl = source.LogoUrl;
            return target;
        }

        /// <summary>
        /// One of two ToApplicationInfo overloads, selected when the argument is typed
        /// ApplicationUi. An untyped null literal would match both overloads, so a call like that
        /// needs a cast to choose one.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo? ToApplicationInfo(global::TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo();
            target.Id = source.Id;
            target.Name = source.Name;
            target.Version = source.Version;
            target.Vendor = source.Vendor;
            target.DeviceCount = source.DeviceCount;
            target.UpdatesBlocked = source.UpdatesBlocked;
            target.IntuneAppId = source.IntuneAppId;
            target.IntuneOrgItemId = source.IntuneOrgItemId;
            target.OwnerOrgName = source.OwnerOrgName;
            target.LogoUrl = source.LogoUrl;
            return target;
        }

        /// <summary>
        /// Narrower projection for agent settings: only Name, Version, Vendor, IntuneAppId and
        /// WinAgentSettingsKey are copied. Id, DeviceCount, UpdatesBlocked, IntuneOrgItemId,
        /// OwnerOrgName and LogoUrl are not carried. An ApplicationInfo mapped here and back comes
        /// back with those members at whatever a new ApplicationInfo starts with.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings.AppUi? ToAppUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings.AppUi();
            target.Name = source.Name;
            target.Version = source.Version;
            target.Vendor = source.Vendor;
            target.IntuneAppId = source.IntuneAppId;
            target.WinAgentSettingsKey = source.WinAgentSettingsKey;
            return target;
        }

        /// <summary>
        /// The ToApplicationInfo overload chosen for AppUi arguments. It sets only the five members
        /// AppUi has, leaving every other member of the new ApplicationInfo at its initial value.
        /// Callers that need Id or DeviceCount must fill them in afterwards.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo? ToApplicationInfo(global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings.AppUi? source)
        {
            if (source == null)
            {
                return null;
            }

            var target = new global::TalleRex.EnterpriseServer.Base.WindowsAgent.ApplicationInfo();
            target.Name = source.Name;
            target.Version = source.Version;
            target.Vendor = source.Vendor;
            target.IntuneAppId = source.IntuneAppId;
            target.WinAgentSettingsKey = source.WinAgentSettingsKey;
            return target;
        }
    }
}
