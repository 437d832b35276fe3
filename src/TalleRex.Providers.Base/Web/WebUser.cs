namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A user of a site's secured folders; with UseExistingPassword set, Password is not changed.
/// </summary>
public class WebUser
{
    public string Name { get; set; }
    public string Password { get; set; }
    public bool UseExistingPassword { get; set; }
    public List<string> Groups { get; set; } = new List<string>();
}
