/*
 * One flag per dashboard widget, marking which widgets are turned on. WidgetSettingsUi holds it
 * alongside the per-widget settings objects, and every flag defaults to false.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class DisplaySettingsUi
{
    public bool Account { get; set; }
    public bool Accounts { get; set; }
    public bool AccountInformation { get; set; }
    public bool Documentation { get; set; }
    public bool Employees { get; set; }
    public bool EmployeesTimecard { get; set; }
    public bool HostingSpaces { get; set; }
    public bool HyperV { get; set; }
    public bool MicrosoftLinks { get; set; }
    public bool Organizations { get; set; }
    public bool ScheduledTasks { get; set; }
    public bool Sla { get; set; }
    public bool SmileBack { get; set; }
    public bool Tickets { get; set; }
    public bool TopCustomersByTickets { get; set; }
    public bool TopTicketsbyType { get; set; }
    public bool Web { get; set; }
    public bool Databases { get; set; }
    public bool Mail { get; set; }
    public bool Domains { get; set; }
    public bool OnBoarding { get; set; }
    public bool SentimentGrading { get; set; }
    /// <summary>
    /// ServiceWatch has its own settings object, ServiceWatchSettingsUi, which holds numeric
    /// thresholds rather than flags.
    /// </summary>
    public bool ServiceWatch { get; set; }
}
