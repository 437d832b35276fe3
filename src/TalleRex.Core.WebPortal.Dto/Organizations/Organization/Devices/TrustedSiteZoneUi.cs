/*
 * Zone for a site entry: Intranet (0) or Trusted (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
public enum TrustedSiteZoneUi
{
    Intranet = 0,
    Trusted = 1
}
