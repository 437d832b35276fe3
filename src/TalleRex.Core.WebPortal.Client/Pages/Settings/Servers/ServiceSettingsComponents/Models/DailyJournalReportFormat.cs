/*
 * Report output formats for the daily journal: HTML or PDF.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

public enum DailyJournalReportFormat
{
    Html,
    Pdf
}
