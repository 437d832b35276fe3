namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A session collection found on the RDS deployment by name, read before it is imported into an organization:
/// its name, description, session host servers and the user groups allowed on it.
/// </summary>
public class ImportedRdsCollection
{
    public string Name { get; set; }
    public string Description { get; set; }
    public List<string> SessionHosts { get; set; } = new List<string>();
    public List<string> UserGroups { get; set; } = new List<string>();
}
