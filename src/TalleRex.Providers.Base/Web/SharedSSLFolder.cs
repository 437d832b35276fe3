namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A folder of a space published under the shared SSL site: a virtual directory of that site.
/// </summary>
public class SharedSSLFolder : WebVirtualDirectory
{
}
