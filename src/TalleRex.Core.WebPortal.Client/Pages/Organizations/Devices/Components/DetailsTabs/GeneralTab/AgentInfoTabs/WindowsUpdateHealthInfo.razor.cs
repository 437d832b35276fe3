/*
 * Renders a device's Windows Update health panel as a Blazor component that builds its render tree
 * directly. It first shows the cloud update status through CloudUpdateStatusDetails, then a card
 * of management chips whose rows depend on the cloud update mode. After that, and only when Health
 * is set, it shows a status alert and rows for service states, disk space, reboot and timestamps.
 * The alert's colour and icon combine Health.Status with the list from GetManagementIssues, so a
 * "healthy" device that has management issues shows as a warning. Two static helpers emit chip
 * rows and plain text rows inside render-tree regions, so each call site keeps its own stable
 * sequence number.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public class WindowsUpdateHealthInfo : ComponentBase
{
    /// <summary>
    /// An Intune sync older than this many days, counted back from the current UTC time, is
    /// reported as a stale check-in issue.
    /// </summary>
    private const int StaleIntuneCheckInDays = 28;

    /// <summary>
    /// When null, the health alert and detail rows are replaced by a single "no data" alert; the
    /// policy and cloud status cards still render.
    /// </summary>
    [Parameter] public WindowsUpdateHealthUi? Health { get; set; }
    [Parameter] public DateTime? DateOfLastWindowsUpdate { get; set; }
    /// <summary>
    /// Only affects the last-update row: when true, that date is wrapped in a danger chip with a
    /// cross icon instead of plain text.
    /// </summary>
    [Parameter] public bool IsSlaNotMet { get; set; }

    /// <summary>
    /// Tri-state: null means not reported and renders as a neutral chip; true also adds a
    /// management issue when the effective mode is cloud.
    /// </summary>
    [Parameter] public bool? WuPolicyGpoManaged { get; set; }
    /// <summary>
    /// Compared against DateTime.UtcNow, so the stale threshold is only correct if this value is in
    /// UTC.
    /// </summary>
    [Parameter] public DateTime? IntuneLastSyncUtc { get; set; }
    /// <summary>
    /// Decides which extra chip rows render in the management card; it is separate from
    /// CloudUpdateStatus.EffectiveMode, which drives the issue list.
    /// </summary>
    [Parameter] public CloudUpdateModeEnumUi CloudUpdateMode { get; set; }
    [Parameter] public bool UpdateRingAssigned { get; set; }
    [Parameter] public bool? LegacyWindowsUpdatePolicyPresent { get; set; }
    /// <summary>
    /// Marked EditorRequired and dereferenced without null checks in PolicyOnDevice,
    /// GetManagementIssues and the first card, so the parent must always supply it.
    /// </summary>
    [Parameter, EditorRequired] public CloudUpdateStatusUi CloudUpdateStatus { get; set; } = null!;
    [Parameter] public bool AutopatchGroupConfigured { get; set; }

    /// <summary>
    /// Member names double as localization keys, because the policy-on-device chip text is looked
    /// up with PolicyOnDevice.ToString().
    /// </summary>
    private enum PolicyOnDeviceState { NotReported, Yes, NotConfirmed, No }

    /// <summary>
    /// Maps the transition status to a chip state: no status gives NotReported, Completed gives
    /// Yes, Pending or Applying give NotConfirmed, and any other value gives No.
    /// </summary>
    private PolicyOnDeviceState PolicyOnDevice =>
        CloudUpdateStatus.TransitionStatus switch
        {
            null => PolicyOnDeviceState.NotReported,
            CloudUpdateTransitionStatusUi.Completed => PolicyOnDeviceState.Yes,
            CloudUpdateTransitionStatusUi.Pending
                or CloudUpdateTransitionStatusUi.Applying => PolicyOnDeviceState.NotConfirmed,
            _ => PolicyOnDeviceState.No
        };

    /// <summary>
    /// Builds localized warning lines, recomputed on each call; the render path calls it up to
    /// three times per render, for the alert class, the icon and the listed lines.
    /// </summary>
    private List<string> GetManagementIssues()
    {
        var issues = new List<string>();
        // Every check below requires cloud mode, so a device whose effective mode is not cloud
        // always gets an empty list.
        var isCloud = CloudUpdateStatusUi.IsCloud(CloudUpdateStatus.EffectiveMode);

        if (isCloud)
        {
            // A null transition status adds no issue here, unlike PolicyOnDevice, which shows it
            // as NotReported; the localized status name is passed into the message.
            if (CloudUpdateStatus.TransitionStatus is { } transitionStatus
                && transitionStatus != CloudUpdateTransitionStatusUi.Completed)
            {
                issues.Add(LocalizationHelper.LocalizeFormat<WindowsUpdateHealthInfo>(this, "IssueTransitionNotCompleted", LocalizationHelper.Localize(transitionStatus)));
            }
        }

        if (isCloud && WuPolicyGpoManaged == true)
        {
            issues.Add(LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "IssueGpoManaged"));
        }

        // Example: a sync 30.7 days ago is past the 28-day cutoff, and the message shows 30
        // because the cast to int truncates the fractional days.
        if (isCloud
            && IntuneLastSyncUtc is { } intuneSync
            && intuneSync < DateTime.UtcNow.AddDays(-StaleIntuneCheckInDays))
        {
            issues.Add(LocalizationHelper.LocalizeFormat<WindowsUpdateHealthInfo>(this, "IssueStaleIntuneCheckIn", (int)(DateTime.UtcNow - intuneSync).TotalDays));
        }

        return issues;
    }

    /// <summary>
    /// The GPO and legacy-policy helpers follow one pattern: true is a warning, false is a success,
    /// and null (not reported) is neutral with the same info icon as true.
    /// </summary>
    private string GetGpoManagedChipClass() => WuPolicyGpoManaged switch
    {
        true => "warning",
        false => "success",
        null => "neutral"
    };

    private string GetGpoManagedIcon() => WuPolicyGpoManaged switch
    {
        true => "brilalin-info-circle",
        false => "brilalin-rounded-mark",
        null => "brilalin-info-circle"
    };

    private string GetGpoManagedText() => WuPolicyGpoManaged switch
    {
        true => LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "GpoManagedYes"),
        false => LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "GpoManagedNo"),
        null => LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "GpoManagedUnknown")
    };

    private string GetLegacyPolicyChipClass() => LegacyWindowsUpdatePolicyPresent switch
    {
        true => "warning",
        false => "success",
        null => "neutral"
    };

    private string GetLegacyPolicyIcon() => LegacyWindowsUpdatePolicyPresent switch
    {
        true => "brilalin-info-circle",
        false => "brilalin-rounded-mark",
        null => "brilalin-info-circle"
    };

    private string GetLegacyPolicyText() => LegacyWindowsUpdatePolicyPresent switch
    {
        true => LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LegacyPolicyPresentYes"),
        false => LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LegacyPolicyPresentNo"),
        null => LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LegacyPolicyPresentUnknown")
    };

    /// <summary>
    /// The null check mirrors the render path's own guard; BuildRenderTree returns before calling
    /// this when Health is null.
    /// </summary>
    private string GetStatusAlertClass()
    {
        if (Health == null)
        {
            return "alert alert-secondary";
        }

        // Status is matched case-insensitively via ToLowerInvariant; a null or unrecognised status
        // falls through to the secondary style. Only "healthy" consults the management issues.
        return Health.Status?.ToLowerInvariant() switch
        {
            "healthy" => GetManagementIssues().Count == 0
                ? "alert alert-success"
                : "alert alert-warning",
            "remediated" => "alert alert-warning",
            "error" => "alert alert-danger",
            _ => "alert alert-secondary"
        };
    }

    /// <summary>
    /// Uses the same status cases as GetStatusAlertClass so the icon colour always matches the
    /// alert style.
    /// </summary>
    private string GetStatusIcon()
    {
        if (Health == null)
        {
            return "fas fa-question-circle";
        }

        return Health.Status?.ToLowerInvariant() switch
        {
            "healthy" => GetManagementIssues().Count == 0
                ? "fas fa-check-circle text-success"
                : "fas fa-exclamation-triangle text-warning",
            "remediated" => "fas fa-wrench text-warning",
            "error" => "fas fa-times-circle text-danger",
            _ => "fas fa-question-circle"
        };
    }

    /// <summary>
    /// Both NotConfirmed and No fall into the warning branch, so only NotReported is neutral and
    /// only Yes is green.
    /// </summary>
    private string GetPolicyOnDeviceChipClass() => PolicyOnDevice switch
    {
        PolicyOnDeviceState.NotReported => "neutral",
        PolicyOnDeviceState.Yes => "success",
        _ => "warning"
    };

    private string GetYesNoText(bool value) => value
        ? LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "Yes")
        : LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "No");

    private string GetRunningText(bool running) => running
        ? LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "Running")
        : LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "Stopped");

    /// <summary>
    /// Sequence numbers are literal constants per call site so the Blazor diff can match frames
    /// between renders; reusing or reordering them breaks diffing, so new rows need fresh numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The cloud status card always renders first, whatever the Health value.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "agent-info-card mb-3");
        builder.OpenComponent<CloudUpdateStatusDetails>(2);
        builder.AddComponentParameter(3, "Status", CloudUpdateStatus);
        builder.CloseComponent();
        builder.CloseElement();

        // The GPO chip always appears; the remaining management rows appear only for the
        // UpdateRing and Autopatch modes.
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "agent-info-rows agent-info-card mb-3");
        AddChipRow(builder, 6,
            LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "GpoManagedLabel"),
            GetGpoManagedChipClass(), GetGpoManagedIcon(), GetGpoManagedText());

        // Exactly one of the ring-assignment or Autopatch-group rows renders, chosen by the mode.
        // Both get distinct sequences 7 and 8, so switching mode replaces the row instead of
        // reusing its frames.
        if (CloudUpdateMode is CloudUpdateModeEnumUi.UpdateRing or CloudUpdateModeEnumUi.Autopatch)
        {
            if (CloudUpdateMode == CloudUpdateModeEnumUi.UpdateRing)
            {
                AddChipRow(builder, 7,
                    LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "UpdateRingAssignedLabel"),
                    UpdateRingAssigned ? "success" : "warning",
                    UpdateRingAssigned ? "brilalin-rounded-mark" : "brilalin-info-circle",
                    GetYesNoText(UpdateRingAssigned));
            }
            else
            {
                AddChipRow(builder, 8,
                    LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "AutopatchGroupLabel"),
                    AutopatchGroupConfigured ? "success" : "warning",
                    AutopatchGroupConfigured ? "brilalin-rounded-mark" : "brilalin-info-circle",
                    GetYesNoText(AutopatchGroupConfigured));
            }

            // The icon is a checkmark only for the Yes state; every other state, including
            // NotReported, uses the info icon.
            AddChipRow(builder, 9,
                LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "PolicyOnDeviceLabel"),
                GetPolicyOnDeviceChipClass(),
                PolicyOnDevice == PolicyOnDeviceState.Yes ? "brilalin-rounded-mark" : "brilalin-info-circle",
                LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, PolicyOnDevice.ToString()));

            AddChipRow(builder, 10,
                LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LegacyPolicyPresentLabel"),
                GetLegacyPolicyChipClass(), GetLegacyPolicyIcon(), GetLegacyPolicyText());
        }
        builder.CloseElement();

        // Early return: with no health data the method closes nothing else, so every element
        // opened above must already be closed at this point.
        if (Health == null)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "alert alert-secondary");
            builder.AddMarkupContent(13, "<i class=\"fas fa-info-circle mr-1\"></i>\r\n        ");
            builder.AddContent(14, LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "NoDataAvailable"));
            builder.CloseElement();
            return;
        }

        // The alert class and icon can turn a "healthy" status yellow when GetManagementIssues
        // returns entries; those same entries are listed below the heading.
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", GetStatusAlertClass() + " mb-3");
        builder.OpenElement(17, "h6");
        builder.AddAttribute(18, "class", "alert-heading");
        builder.OpenElement(19, "i");
        builder.AddAttribute(20, "class", GetStatusIcon() + " mr-1");
        builder.CloseElement();
        builder.AddMarkupContent(21, "\r\n            ");
        // The heading shows Health.Status as received, not lowercased, inserted into the localized
        // format string.
        builder.AddContent(22, string.Format(LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "WindowsUpdateHealth"), Health.Status));
        builder.CloseElement();
        // The error paragraph is skipped for both null and empty strings.
        if (!string.IsNullOrEmpty(Health.LastError))
        {
            builder.OpenElement(23, "p");
            builder.AddAttribute(24, "class", "mb-0");
            builder.AddContent(25, Health.LastError);
            builder.CloseElement();
        }
        // Each issue is emitted with the same sequence numbers inside the loop, which Blazor
        // allows for repeated frames from one source location.
        foreach (var issue in GetManagementIssues())
        {
            builder.OpenElement(26, "p");
            builder.AddAttribute(27, "class", "mb-0");
            builder.AddContent(28, issue);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "agent-info-rows agent-info-card");

        // Service rows use danger with a cross icon when false, whereas the reboot row below
        // treats true as the warning case.
        AddChipRow(builder, 31,
            LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "WindowsUpdateService"),
            Health.WuServiceRunning ? "success" : "danger",
            Health.WuServiceRunning ? "brilalin-rounded-mark" : "brilalin-circle-cross",
            GetRunningText(Health.WuServiceRunning));

        AddChipRow(builder, 32,
            LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "BitsService"),
            Health.BitsServiceHealthy ? "success" : "danger",
            Health.BitsServiceHealthy ? "brilalin-rounded-mark" : "brilalin-circle-cross",
            Health.BitsServiceHealthy
                ? LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "BitsReady")
                : LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "BitsDisabled"));

        AddChipRow(builder, 33,
            LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "CryptographicService"),
            Health.CryptSvcRunning ? "success" : "danger",
            Health.CryptSvcRunning ? "brilalin-rounded-mark" : "brilalin-circle-cross",
            GetRunningText(Health.CryptSvcRunning));

        AddChipRow(builder, 34,
            LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "WuApiResponsive"),
            Health.WuApiResponsive ? "success" : "danger",
            Health.WuApiResponsive ? "brilalin-rounded-mark" : "brilalin-circle-cross",
            GetYesNoText(Health.WuApiResponsive));

        // The megabyte value is inserted into a localized format string without any unit
        // conversion or rounding here.
        AddTextRow(builder, 35,
            LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "FreeDiskSpace"),
            string.Format(LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "FreeDiskSpaceValue"), Health.FreeDiskSpaceMB));

        // Here true is the warning case: a pending reboot shows a warning chip with the info icon.
        AddChipRow(builder, 36,
            LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "RebootPendingForUpdates"),
            Health.RebootPendingForUpdates ? "warning" : "success",
            Health.RebootPendingForUpdates ? "brilalin-info-circle" : "brilalin-rounded-mark",
            GetYesNoText(Health.RebootPendingForUpdates));

        AddTextRow(builder, 37,
            LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "RemediationAttempted"),
            GetYesNoText(Health.RemediationAttempted));

        // The row is omitted entirely when no date is known, so IsSlaNotMet has no visible effect
        // without a date.
        if (DateOfLastWindowsUpdate.HasValue)
        {
            var lastUpdateText = string.Format(
                LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LastWindowsUpdateDateValue"),
                DateOfLastWindowsUpdate.Value.ToString("G"));

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "agent-info-row");
            builder.OpenElement(40, "span");
            builder.AddAttribute(41, "class", "agent-info-label");
            builder.AddContent(42, LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LastWindowsUpdateDate"));
            builder.CloseElement();
            builder.AddMarkupContent(43, "\r\n                ");
            builder.OpenElement(44, "span");
            builder.AddAttribute(45, "class", "agent-info-value");
            // The SLA chip is built inline rather than through AddChipRow because it has no
            // separate text and wraps the date itself.
            if (IsSlaNotMet)
            {
                builder.OpenElement(46, "span");
                builder.AddAttribute(47, "class", "status-chip status-chip--danger");
                builder.AddMarkupContent(48, "<i class=\"brilalin-circle-cross\"></i>\r\n                            ");
                builder.AddContent(49, lastUpdateText);
                builder.CloseElement();
            }
            else
            {
                builder.AddContent(50, lastUpdateText);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // The "G" format uses the current culture's general date and time pattern, and the value
        // is shown as stored, with no conversion to local time.
        if (Health.CheckTimeUtc.HasValue)
        {
            AddTextRow(builder, 51,
                LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LastHealthCheck"),
                string.Format(LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LastHealthCheckValue"), Health.CheckTimeUtc.Value.ToString("G")));
        }

        if (Health.LastSearchSuccessDate.HasValue)
        {
            AddTextRow(builder, 52,
                LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LastWindowsUpdateCheck"),
                string.Format(LocalizationHelper.Localize<WindowsUpdateHealthInfo>(this, "LastWindowsUpdateCheckValue"), Health.LastSearchSuccessDate.Value.ToString("G")));
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Emits a label and a coloured status chip with an icon; chipClass is appended to
    /// "status-chip--", so callers pass suffixes such as "success", "warning", "danger" or
    /// "neutral".
    /// </summary>
    private static void AddChipRow(RenderTreeBuilder builder, int sequence, string label, string chipClass, string icon, string text)
    {
        // The region scopes the inner sequence numbers from 0, so one helper can serve many call
        // sites, each distinguished only by the outer sequence passed in.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "agent-info-row");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "agent-info-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.AddMarkupContent(5, "\r\n            ");
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "agent-info-value");
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "status-chip status-chip--" + chipClass);
        builder.OpenElement(10, "i");
        builder.AddAttribute(11, "class", icon);
        builder.CloseElement();
        builder.AddMarkupContent(12, "\r\n                    ");
        builder.AddContent(13, text);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same row layout as AddChipRow, but the value is plain text with no chip or icon; it also
    /// runs inside a region keyed by the caller's sequence.
    /// </summary>
    private static void AddTextRow(RenderTreeBuilder builder, int sequence, string label, string value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "agent-info-row");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "agent-info-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.AddMarkupContent(5, "\r\n            ");
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "agent-info-value");
        builder.AddContent(8, value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
