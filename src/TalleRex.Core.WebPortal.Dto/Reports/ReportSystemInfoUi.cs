/*
 * Header data for a report: user, package, plan, purchase date and status as display strings, plus
 * server details and a flag for whether to show them.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public class ReportSystemInfoUi
{
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string PackageName { get; set; }
    public string HostingPlanName { get; set; }
    public string PurchaseDate { get; set; }
    public string StatusName { get; set; }
    public bool ServerInfoVisible { get; set; }
    public int ServerId { get; set; }
    public string ServerName { get; set; }
}
