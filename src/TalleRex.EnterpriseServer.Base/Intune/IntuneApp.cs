using TalleRex.Providers.Base.Intune.Base;
using TalleRex.Providers.Base.Intune.Configs;

namespace TalleRex.EnterpriseServer.Base.Intune;

/// <summary>
/// An app of the Intune app catalogue (a row of IntuneApps): global when OrgItemId is null, else
/// an organization's own; Config holds the settings of its app type.
/// </summary>
public class IntuneApp
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? OrgItemId { get; set; }
    public IntuneAppOs Os { get; set; }
    public IntuneAppType Type { get; set; }
    public string Description { get; set; }
    public string Publisher { get; set; }
    public IIntuneAppConfig Config { get; set; }
    public bool IsFeatured { get; set; }
    public string InformationUrl { get; set; }
    public string PrivacyInformationUrl { get; set; }
    public string Developer { get; set; }
    public string Owner { get; set; }
    public string Notes { get; set; }
    public string LogoUrl { get; set; }
    public bool IsDeleted { get; set; }
    public DateTimeOffset LastUpdated { get; set; }
    /// <summary>Graph type of the published app, e.g. "#microsoft.graph.win32LobApp".</summary>
    public string OdataType { get; set; }
    public bool IsAssigned { get; set; }
}
