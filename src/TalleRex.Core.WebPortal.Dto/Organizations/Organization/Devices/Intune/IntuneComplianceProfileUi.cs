/*
 * Declares no members of its own, so it carries exactly the base compliance profile fields.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

public class IntuneComplianceProfileUi : IntuneComplianceProfileBaseUi
{
}
