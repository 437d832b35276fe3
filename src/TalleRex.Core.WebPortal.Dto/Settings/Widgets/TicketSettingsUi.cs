/*
 * Page sizes for the two top-ticket lists and two refresh times, all defaulting to zero.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class TicketSettingsUi
{
    public int TopCustomersPageSize { get; set; }
    public int TopTicketsByTypePageSize { get; set; }
    public int RefreshTime { get; set; }
    public int RefreshTimeCustomers { get; set; }
}
