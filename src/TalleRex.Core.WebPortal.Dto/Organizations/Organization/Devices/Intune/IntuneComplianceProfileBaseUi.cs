/*
 * Carries the fields shared by the compliance profile types derived from it: id, optional
 * platform, name and setting values.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

public class IntuneComplianceProfileBaseUi
{
    public int Id { get; set; }
    /// <summary>
    /// Nullable here, while IntuneComplianceSettingUi.Platform is not.
    /// </summary>
    public IntuneSettingsPlatformTypeUi? Platform { get; set; }
    public string Name { get; set; }
    public IntuneComplianceProfileSettingUi[] Settings { get; set; }
}
