using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.SchedulingGroups;

/// <summary>
/// Service that esSchedulingGroupsController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface ISchedulingGroupsController
{
    Task<SchedulingGroupLite> AddSchedulingGroup(int userId, SchedulingGroupExt schedulingGroup);
    Task DeleteSchedulingGroup(int userId, int schedulingGroupId);
    Task<SchedulingGroupExt> GetSchedulingGroup(int userId, int schedulingGroupId);
    List<SchedulingGroupLite> GetSchedulingGroups(int userId);
    List<SchedulingGroupLite> GetSubgroups(int userId);
    Task<List<SchedulingGroupExt>> GetSchedulingGroupsExt(int userId, int boardId, SchedulingGroupSettingsType? schedulingGroupSettingsType);
    Task UpdateSchedulingGroup(int userId, SchedulingGroupExt schedulingGroup);
    Task<Dictionary<string, double>> GetAverageSkillScores(string[] memberIdentifiers, int days);
}
