/*
 * Carries a scheduling group's id, name, optional type and a flag marking it as a subgroup.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;

public class SchedulingGroupSettingsModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public SchedulingGroupSettingsType? Type { get; set; }
    public bool IsSubgroup { get; set; }  
}
