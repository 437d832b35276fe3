/*
 * Supplies sample data for the system alerts panel showcase: one empty list and one list of three
 * alerts, two critical and one warning.
 */
using TalleRex.Core.WebPortal.Client.Shared.SystemAlerts;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class SystemAlertsPanelShowcase
{
    /// <summary>
    /// Stays empty, so the panel can be shown with no alerts.
    /// </summary>
    private readonly List<SystemAlertUi> _emptyAlerts = [];

    /// <summary>
    /// Each DetectedAt is computed from DateTime.UtcNow when the component instance is created, so
    /// the offsets of 5 minutes, 2 hours and 1 day are relative to that moment.
    /// </summary>
    private readonly List<SystemAlertUi> _alerts =
    [
        new()
        {
            // Ids are distinct strings, one per alert.
            Id = "1",
            Severity = SystemAlertSeverity.Critical,
            Title = "Service unavailable",
            Message = "The mail server is not responding.",
            DetectedAt = DateTime.UtcNow.AddMinutes(-5)
        },
        new()
        {
            Id = "2",
            Severity = SystemAlertSeverity.Critical,
            Title = "Disk space low",
            Message = "Less than 5% disk space remaining on Server01.",
            DetectedAt = DateTime.UtcNow.AddHours(-2)
        },
        new()
        {
            Id = "3",
            Severity = SystemAlertSeverity.Warning,
            Title = "License expiring",
            Message = "Your subscription expires in 7 days.",
            DetectedAt = DateTime.UtcNow.AddDays(-1)
        }
    ];
}
