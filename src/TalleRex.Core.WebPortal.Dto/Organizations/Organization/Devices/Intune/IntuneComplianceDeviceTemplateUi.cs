/*
 * Adds two independent on/off flags, for assignment and for the profile, to the shared compliance
 * profile fields.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

public class IntuneComplianceDeviceTemplateUi : IntuneComplianceProfileBaseUi
{
    public bool IntuneComplianceAssignmentEnabled { get; set; }
    public bool IntuneComplianceProfileEnabled { get; set; }
}
