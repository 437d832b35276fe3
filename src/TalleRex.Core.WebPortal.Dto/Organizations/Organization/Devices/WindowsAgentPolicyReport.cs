/*
 * Extends the report schedule model with the organization id as a string.
 */
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class WindowsAgentPolicyReport : ReportScheduleModel
{

    public string OrganizationId { get; set; }
}
