using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Code.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esSchedulingGroups: passes each call on to the service that does the work, with the arguments as given.
/// </summary>
public class esSchedulingGroupsController
{
    private readonly ISchedulingGroupsController _schedulingGroupsController;

    public esSchedulingGroupsController(ISchedulingGroupsController schedulingGroupsController)
    {
        _schedulingGroupsController = schedulingGroupsController;
    }

    public Task<SchedulingGroupLite> AddSchedulingGroup(int userId, SchedulingGroupExt schedulingGroup) => _schedulingGroupsController.AddSchedulingGroup(userId, schedulingGroup);

    public Task DeleteSchedulingGroup(int userId, int schedulingGroupId) => _schedulingGroupsController.DeleteSchedulingGroup(userId, schedulingGroupId);

    public Task<SchedulingGroupExt> GetSchedulingGroup(int userId, int schedulingGroupId) => _schedulingGroupsController.GetSchedulingGroup(userId, schedulingGroupId);

    public List<SchedulingGroupLite> GetSchedulingGroups(int userId) => _schedulingGroupsController.GetSchedulingGroups(userId);

    public List<SchedulingGroupLite> GetSubgroups(int userId) => _schedulingGroupsController.GetSubgroups(userId);

    public Task<List<SchedulingGroupExt>> GetSchedulingGroupsExt(int userId, int boardId, SchedulingGroupSettingsType? schedulingGroupSettingsType) => _schedulingGroupsController.GetSchedulingGroupsExt(userId, boardId, schedulingGroupSettingsType);

    public Task UpdateSchedulingGroup(int userId, SchedulingGroupExt schedulingGroup) => _schedulingGroupsController.UpdateSchedulingGroup(userId, schedulingGroup);

    public Task<Dictionary<string, double>> GetAverageSkillScores(string[] memberIdentifiers, int days) => _schedulingGroupsController.GetAverageSkillScores(memberIdentifiers, days);
}
