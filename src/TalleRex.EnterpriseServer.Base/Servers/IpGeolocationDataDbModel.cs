namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// Geolocation and network owner of an IP address as stored after a lookup; LocationExists is
/// false when the lookup found no place for it.
/// </summary>
public class IpGeolocationDataDbModel
{
    public double LocationLatitude { get; set; }
    public double LocationLongitude { get; set; }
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
    public string LocationFullText { get; set; }
}
