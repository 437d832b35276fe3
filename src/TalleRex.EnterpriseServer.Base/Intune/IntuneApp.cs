using TalleRex.Providers.Base.Intune.Base;
using TalleRex.Providers.Base.Intune.Configs;

namespace TalleRex.EnterpriseServer.Base.Intune;

/// <summary>
/// An app of the Intune app catalogue (of all organizations, or of one when OrgItemId is set), with its deployment config.
/// </summary>
public class IntuneApp
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? OrgItemId { get; set; }
    public string Description { get; set; }
    public string Publisher { get; set; }
    public bool IsFeatured { get; set; }
    public string InformationUrl { get; set; }
    public string PrivacyInformationUrl { get; set; }
    public string Developer { get; set; }
    public string Owner { get; set; }
    public string Notes { get; set; }
    public string LogoUrl { get; set; }
    public bool IsDeleted { get; set; }
    public DateTimeOffset LastUpdated { get; set; }
    public IntuneAppOs Os { get; set; }
    public IntuneAppType Type { get; set; }
    public IIntuneAppConfig Config { get; set; }
    public string OdataType { get; set; }
    public bool IsAssigned { get; set; }
}
