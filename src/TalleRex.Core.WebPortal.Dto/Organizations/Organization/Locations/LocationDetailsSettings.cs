/*
 * Holds a location's manager requirement flag and an organization id that defaults to empty rather
 * than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations
{
    public class LocationDetailsSettings
    {
        public bool RequireManager { get; set; }

        public string OrganizationId { get; set; } = string.Empty;
    }
}
