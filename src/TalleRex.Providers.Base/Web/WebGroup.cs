namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A group of a site's secured folders and its member users.
/// </summary>
public class WebGroup
{
    public string Name { get; set; }
    public List<string> Users { get; set; } = new List<string>();
}
