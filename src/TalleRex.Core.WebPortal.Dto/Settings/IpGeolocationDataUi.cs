/*
 * Geolocation and network-owner details for an IP address: coordinates, place names, timezone, AS
 * fields, ISP, connection type and domains.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class IpGeolocationDataUi
{
    /// <summary>
    /// The coordinates are nullable, and LocationExists is stored separately rather than derived
    /// from them.
    /// </summary>
    public double? LocationLatitude { get; set; }
    public double? LocationLongitude { get; set; }
    public bool LocationExists { get; set; }
    public string LocationCountry { get; set; }
    public string LocationRegion { get; set; }
    public string LocationCity { get; set; }
    public string LocationPostalCode { get; set; }
    public string LocationTimezone { get; set; }
    public string AsAsn { get; set; }
    public string AsName { get; set; }
    public string AsRoute { get; set; }
    public string AsDomain { get; set; }
    public string AsType { get; set; }
    public string Isp { get; set; }
    public string ConnectionType { get; set; }
    public string Domains { get; set; }
    /// <summary>
    /// A separate string, not built from the other location fields in this type.
    /// </summary>
    public string LocationFullText { get; set; }
}
