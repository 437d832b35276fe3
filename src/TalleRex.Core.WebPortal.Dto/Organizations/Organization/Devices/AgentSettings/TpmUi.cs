namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

/// <summary>
/// The TPM section of the agent's system report; the TPM tab warns unless it is present, enabled
/// and ready.
/// </summary>
public class TpmUi
{
    public bool TpmPresent { get; set; }
    public bool TpmEnabled { get; set; }
    public bool TpmReady { get; set; }
}
