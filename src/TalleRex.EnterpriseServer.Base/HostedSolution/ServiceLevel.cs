namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A support service level (e.g. Gold) that users are put on, with the licence offers it brings.
/// </summary>
public class ServiceLevel
{
    public int LevelId { get; set; }
    public string LevelName { get; set; }
    public string LevelDescription { get; set; }
    public string Color { get; set; }
    public string[] LicenseOffers { get; set; }
    public string[] LicenseOffersWithUpgrades { get; set; }
    public string ConnectWiseContactTypeName { get; set; }
    public bool ConnectWiseContactsSyncDisabled { get; set; }
    public bool EnforceLicenseAssignment { get; set; }
}
