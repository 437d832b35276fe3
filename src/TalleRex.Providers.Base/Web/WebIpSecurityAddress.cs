namespace TalleRex.Providers.Base.Web;

/// <summary>
/// An IP address entry of a location's IP security list.
/// </summary>
public class WebIpSecurityAddress
{
    public string IpAddress { get; set; }
}
