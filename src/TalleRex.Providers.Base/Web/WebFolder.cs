namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A password-protected folder of a site and the users and groups allowed into it.
/// </summary>
public class WebFolder
{
    public string Title { get; set; }
    public string Path { get; set; }
    public List<string> Users { get; set; } = new List<string>();
    public List<string> Groups { get; set; } = new List<string>();
}
