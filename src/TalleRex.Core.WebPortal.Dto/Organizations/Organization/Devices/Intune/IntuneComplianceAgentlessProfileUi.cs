/*
 * Extends the shared compliance profile fields with an org item id and an optional ownership type.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

public class IntuneComplianceAgentlessProfileUi : IntuneComplianceProfileBaseUi
{
    public int OrgItemId { get; set; }
    public IntuneDeviceOwnershipTypeUi? Ownership { get; set; }
}
