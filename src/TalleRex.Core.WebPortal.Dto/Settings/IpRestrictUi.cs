/*
 * Holds the portal IP restriction list as one string, together with an enabled flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class IpRestrictUi
{
    public string PortalIPAddressRestrictions { get; set; }
    public bool PortalIPAddressRestrictionsEnabled { get; set; }
    public string No { get; set; }
}
