/*
 * Links one profile to one setting by id and stores the chosen value as a string.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

public class IntuneComplianceProfileSettingUi
{
    public int Id { get; set; }
    public int ProfileId { get; set; }
    public int SettingId { get; set; }
    public string SettingValue { get; set; }
}
