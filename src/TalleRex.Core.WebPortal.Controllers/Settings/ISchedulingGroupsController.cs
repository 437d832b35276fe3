namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System.Threading;

    using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;

    /// <summary>
    /// Actions of the WebPortal server's SchedulingGroupsController, called by the client through its proxy.
    /// </summary>
    public interface ISchedulingGroupsController
    {
        Task<int> AddSchedulingGroup(int userId, SchedulingGroupSettingsModelExt schedulingGroup);

        Task DeleteSchedulingGroup(int userId, int schedulingGroupId);

        Task<SchedulingGroupSettingsModelExt> GetSchedulingGroup(int userId, int schedulingGroupId);

        Task<SchedulingGroupSettingsModel[]> GetSchedulingGroups(int userId);

        Task<SchedulingGroupSettingsModelExt[]> GetLunchGroups(int userId);

        Task<SchedulingGroupSettingsModel[]> GetSubgroups(int userId);

        Task UpdateSchedulingGroup(int userId, SchedulingGroupSettingsModelExt schedulingGroup);

        Task<Dictionary<string, double>> GetAverageSkillScores(string[] memberIdentifiers, int days = 30);
    }
}
