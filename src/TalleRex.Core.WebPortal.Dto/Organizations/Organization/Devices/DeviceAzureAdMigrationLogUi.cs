namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// One entry of a device's Azure AD migration log: a status change, where it came from and when.
/// </summary>
public class DeviceAzureAdMigrationLogUi
{
    public int Id { get; set; }
    public int DeviceId { get; set; }
    public AzureAdMigrationStatusUi OldStatus { get; set; }
    public AzureAdMigrationStatusUi NewStatus { get; set; }
    public int Source { get; set; }
    public string Description { get; set; }
    public DateTime Date { get; set; }
}
