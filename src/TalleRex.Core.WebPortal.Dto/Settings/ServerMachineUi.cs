/*
 * One server machine with its primary server id and version, error text, update availability,
 * free-space percentage and its components.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class ServerMachineUi
{
    public string SID { get; set; }
    public int PrimaryServerId { get; set; }
    public string PrimaryServerVersion { get; set; }
    public string Error { get; set; }
    public bool UpdateUnavailable { get; set; }
    public Guid? Guid { get; set; }
    public bool IsAzure { get; set; }
    public double ServerFreeSpacePercents { get; set; }
    /// <summary>
    /// Starts empty, so a machine with no components holds an empty list rather than null.
    /// </summary>
    public List<ServerComponentUi> Components { get; set; } = new();
}
