/*
 * Tabs of a location view with explicit int numbers 0 to 6, with General as the default.
 */
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;


public enum LocationViewTabs : int
{
    General = 0,
    Notes = 1,
    Photos = 2,
    Passwords = 3,
    Certificates = 4,
    Documents = 5,
    IpAddresses = 6,
}
