namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

/// <summary>
/// The account home page's widgets. The home pages use the names as the widgets' grid ids, which
/// must equal the <see cref="DisplaySettingsUi"/> properties that switch them (so TopTicketsbyType
/// keeps its spelling); no stored value holds the numbers.
/// </summary>
public enum WidgetTypeUi
{
    Account,
    Accounts,
    AccountInformation,
    Documentation,
    Employees,
    EmployeesTimecard,
    HostingSpaces,
    HyperV,
    MicrosoftLinks,
    Organizations,
    ScheduledTasks,
    Sla,
    SmileBack,
    Tickets,
    TopCustomersByTickets,
    TopTicketsbyType,
    Web,
    Databases,
    Mail,
    Domains,
    OnBoarding,
    SentimentGrading,
    ServiceWatch
}
