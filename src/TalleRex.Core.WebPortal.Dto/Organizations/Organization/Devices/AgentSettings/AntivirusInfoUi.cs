/*
 * Carries an antivirus product's status and manufacturer as plain strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

public class AntivirusInfoUi
{
    public string Status { get; set; }
    public string Manufacturer { get; set; }
}
