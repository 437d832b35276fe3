
/*
 * Report frequency: Daily is 1 and Weekly is 7, matching their lengths in days, and Disabled is 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;

public enum EmailSecurityRecipientProtectionReportFrequency
{
	Disabled = 0,
	Daily = 1,
	Weekly = 7
}
