namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A folder of a site that has IP security restrictions.
/// </summary>
public class IpSecureFolder
{
    public string Name { get; set; }
    public string Path { get; set; }
}
