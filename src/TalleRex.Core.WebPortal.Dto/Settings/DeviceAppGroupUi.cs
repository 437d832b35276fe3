/*
 * A device app group with its risk level, app count and app names.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class DeviceAppGroupUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public RiskLevelUi RiskLevel { get; set; }
    public int AppCount { get; set; }
    /// <summary>
    /// Starts empty; AppCount is held separately from this list.
    /// </summary>
    public List<string> AppNames { get; set; } = new();
    /// <summary>
    /// A DateTimeOffset, unlike the DateTime stamps used by the other types here.
    /// </summary>
    public DateTimeOffset LastUpdated { get; set; }
}
