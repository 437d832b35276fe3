namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A custom HTTP response header of a web site or folder; ForSSLOnly sends it only over HTTPS.
/// </summary>
public class HttpHeader
{
    public string Key { get; set; }
    public string Value { get; set; }
    public bool ForSSLOnly { get; set; }
}
