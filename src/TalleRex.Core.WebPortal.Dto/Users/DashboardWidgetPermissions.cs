/*
 * One flag per dashboard widget, each false unless set; widgets with an AllEmployees variant have
 * it as a separate flag, so granting Tickets does not by itself grant TicketsAllEmployees.
 */
namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class DashboardWidgetPermissions
	  {
		    public bool Documentation { get; set; }
		    public bool Employees { get; set; }
		    public bool EmployeesTimecard { get; set; }
		    public bool SLA { get; set; }
		    public bool SLAAllEmployees { get; set; }
		    public bool SentimentGrading { get; set; }
		    public bool ServiceWatch { get; set; }
		    public bool SmileBackCSATScore { get; set; }
		    public bool Tickets { get; set; }
		    public bool TicketsAllEmployees { get; set; }
		    public bool TopCustomersByTickets { get; set; }
		    public bool TopTicketsByType { get; set; }
	  }
}
