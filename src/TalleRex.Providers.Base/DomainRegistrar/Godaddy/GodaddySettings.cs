namespace TalleRex.Providers.Base.DomainRegistrar.Godaddy;

/// <summary>
/// The GoDaddy API account of one environment. With UseExistingApiKey / UseExistingApiSecret set,
/// the stored key or secret is kept and the one given here is ignored.
/// </summary>
public class GodaddySettings
{
    public string ApiUrl { get; set; }
    public string ApiKey { get; set; }
    public bool UseExistingApiKey { get; set; }
    public string ApiSecret { get; set; }
    public bool UseExistingApiSecret { get; set; }
    public DomainRegistrarEnv Environment { get; set; }
    public string[] NameServers { get; set; }
}
