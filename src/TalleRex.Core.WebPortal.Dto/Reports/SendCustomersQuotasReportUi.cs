/*
 * Request to send the customers quotas report to an address that the attributes require and check
 * as an email.
 */
using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Reports;

public class SendCustomersQuotasReportUi
{
    [LocRequired]
    [LocEmail]
    public string Email { get; set; }
}
