namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

/// <summary>
/// The motherboard section of the agent's system report (the device's maker and model).
/// </summary>
public class MotherboardUi
{
    public string? Manufacturer { get; set; }
    public string? Model { get; set; }
    public string? Product { get; set; }
}
