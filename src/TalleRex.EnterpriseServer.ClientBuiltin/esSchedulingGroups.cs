/*
 * Presents scheduling-group operations as awaitable methods over a controller built once in the
 * constructor. Add, delete, get, update, the extended listing and the skill scores await the
 * controller directly. The two plain listings run synchronous controller calls on the thread pool
 * via Task.Run and convert their results with ToArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Code.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esSchedulingGroups
    {
        private readonly TalleRex.EnterpriseServer.Controllers.esSchedulingGroupsController _base;

        public esSchedulingGroups(ISchedulingGroupsController schedulingGroupsController)
        {
            _base = new TalleRex.EnterpriseServer.Controllers.esSchedulingGroupsController(schedulingGroupsController);
        }

        /// <summary>
        /// The userId goes with each add, get, update and delete call to the controller; this class
        /// performs no ownership check itself.
        /// </summary>
        public async Task<SchedulingGroupLite> AddSchedulingGroupAsync(int userId, SchedulingGroupExt schedulingGroup)
        {
            return await _base.AddSchedulingGroup(userId, schedulingGroup);
        }
        public async Task DeleteSchedulingGroupAsync(int userId, int schedulingGroupId)
        {
            await _base.DeleteSchedulingGroup(userId, schedulingGroupId);
        }
        public async Task<SchedulingGroupExt> GetSchedulingGroupAsync(int userId, int schedulingGroupId)
        {
            return await _base.GetSchedulingGroup(userId, schedulingGroupId);
        }
        public async Task<SchedulingGroupLite[]> GetSchedulingGroupsAsync(int userId)
        {
            return (await Task.Run(() =>
                {
                    return _base.GetSchedulingGroups(userId);
                })).ToArray();
        }
        public async Task<SchedulingGroupLite[]> GetSubgroupsAsync(int userId)
        {
            return (await Task.Run(() =>
                {
                    return _base.GetSubgroups(userId);
                })).ToArray();
        }
        /// <summary>
        /// The nullable settings-type filter is forwarded as is, and ToArray is applied to the
        /// awaited controller result rather than inside a Task.Run.
        /// </summary>
        public async Task<SchedulingGroupExt[]> GetSchedulingGroupsExtAsync(int userId, int boardId, SchedulingGroupSettingsType? schedulingGroupSettingsType)
        {
            return (await _base.GetSchedulingGroupsExt(userId, boardId, schedulingGroupSettingsType)).ToArray();
        }
        public async Task UpdateSchedulingGroupAsync(int userId, SchedulingGroupExt schedulingGroup)
        {
            await _base.UpdateSchedulingGroup(userId, schedulingGroup);
        }
        /// <summary>
        /// When omitted, days is 30; the member identifier array is passed without checks, and the
        /// controller's map from string keys to double scores is returned unchanged.
        /// </summary>
        public async Task<Dictionary<string, double>> GetAverageSkillScoresAsync(string[] memberIdentifiers, int days = 30)
        {
            return await _base.GetAverageSkillScores(memberIdentifiers, days);
        }
    }
}
