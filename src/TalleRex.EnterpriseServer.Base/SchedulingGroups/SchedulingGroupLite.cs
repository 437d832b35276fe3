namespace TalleRex.EnterpriseServer.Base.SchedulingGroups;

/// <summary>
/// A scheduling group as listed: id, name, kind and whether it is a subgroup.
/// </summary>
public class SchedulingGroupLite
{
    public int Id { get; set; }
    public string Name { get; set; }
    public SchedulingGroupSettingsType Type { get; set; }
    public bool IsSubgroup { get; set; }
}
