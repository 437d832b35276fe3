using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// A named group of catalog apps.
/// </summary>
public class AzureApplicationGroupInfo
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int AppCount { get; set; }
    public DateTime UpdatedDateUtc { get; set; }
    public List<AzureApplicationCatalogInfo> Members { get; set; } = new();
}
