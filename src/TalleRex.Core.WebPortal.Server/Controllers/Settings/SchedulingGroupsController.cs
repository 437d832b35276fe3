/*
 * Exposes scheduling-group settings as HTTP POST actions for authenticated callers. Every action
 * forwards to the scheduling-groups proxy supplied by the base controller, and WebMapper converts
 * between web models and proxy types. Reads map lite or extended proxy records to settings models.
 * Writes map the incoming model to an extended record before sending it. The controller keeps no
 * state of its own beyond the injected dependencies.
 */
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using SchedulingGroupSettingsType = TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupSettingsType;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// With this route template an action is reached at a URL such as
/// api/Settings/SchedulingGroups/GetLunchGroups.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Settings/[controller]/[action]")]
public class SchedulingGroupsController : ControllerBaseExt, ISchedulingGroupsController
{
	/// <summary>
	/// The base class receives both dependencies and exposes the Proxies property that every action
	/// uses.
	/// </summary>
	public SchedulingGroupsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
	{
	}

	#region Scheduling Groups

	[HttpPost]
	public async Task<SchedulingGroupSettingsModel[]> GetSchedulingGroups(int userId)
	{
		SchedulingGroupLite[] schedulingGroupsLite = await Proxies.SchedulingGroups.GetSchedulingGroupsAsync(userId);

		// Each lite record is mapped to a header-level model, so the response carries no extended
		// group details.
		SchedulingGroupSettingsModel[] schedulingGroupsHeader = schedulingGroupsLite
			.ToArray(WebMapper.ToSchedulingGroupSettingsModel);

		return schedulingGroupsHeader;
	}

    /// <summary>
    /// Retrieves list of Lunch-type scheduling groups.
    /// </summary>
    [HttpPost]
    public async Task<SchedulingGroupSettingsModelExt[]> GetLunchGroups(int userId)
    {
        SchedulingGroupLite[] schedulingGroupsLite = await Proxies.SchedulingGroups.GetSchedulingGroupsAsync(userId);

        // Filtering happens here rather than in the proxy, so the full list is fetched even when
        // few or no groups are Lunch type.
        SchedulingGroupLite[] lunchGroups = schedulingGroupsLite.Where(g => g.Type == SchedulingGroupSettingsType.Lunch).ToArray();

        List<SchedulingGroupSettingsModelExt> result = new();
        // Each lunch group needs its own awaited proxy call, made one after another; three lunch
        // groups mean four proxy calls in total, and results keep the list's order.
        foreach (SchedulingGroupLite groupLite in lunchGroups)
        {
            SchedulingGroupExt groupExt = await Proxies.SchedulingGroups.GetSchedulingGroupAsync(userId, groupLite.Id);
            result.Add(WebMapper.ToSchedulingGroupSettingsModelExt(groupExt));
        }

        return result.ToArray();
    }

	/// <summary>
	/// Retrieves list of sub-groups.
	/// </summary>
	[HttpPost]
	public async Task<SchedulingGroupSettingsModel[]> GetSubgroups(int userId)
	{
		// Uses the same lite-to-model mapping as GetSchedulingGroups, with only the source call
		// differing.
		SchedulingGroupLite[] schedulingGroupsLite = await Proxies.SchedulingGroups.GetSubgroupsAsync(userId);

		SchedulingGroupSettingsModel[] schedulingGroupsHeader = schedulingGroupsLite
			.ToArray(WebMapper.ToSchedulingGroupSettingsModel);

		return schedulingGroupsHeader;
	}

	[HttpPost]
	public async Task<SchedulingGroupSettingsModelExt> GetSchedulingGroup(
		int userId, int schedulingGroupId)
	{
		SchedulingGroupExt schedulingGroup = 
			await Proxies.SchedulingGroups.GetSchedulingGroupAsync(userId, schedulingGroupId);

		return WebMapper.ToSchedulingGroupSettingsModelExt(schedulingGroup);
	}

	[HttpPost]
	public async Task<int> AddSchedulingGroup(int userId, SchedulingGroupSettingsModelExt schedulingGroup)
	{
		SchedulingGroupExt schedulingGroupExt = WebMapper.ToSchedulingGroupExt(schedulingGroup);

		SchedulingGroupLite schedulingGroupLite =
			await Proxies.SchedulingGroups.AddSchedulingGroupAsync(userId, schedulingGroupExt);

		// Only the Id from the proxy's returned lite record reaches the caller.
		return schedulingGroupLite.Id;
	}

	[HttpPost]
	public async Task UpdateSchedulingGroup(int userId, SchedulingGroupSettingsModelExt schedulingGroup)
	{
		// Uses the same model-to-record mapping as AddSchedulingGroup.
		SchedulingGroupExt schedulingGroupExt = WebMapper.ToSchedulingGroupExt(schedulingGroup);

		await Proxies.SchedulingGroups.UpdateSchedulingGroupAsync(userId, schedulingGroupExt);
	}

	[HttpPost]
	public async Task DeleteSchedulingGroup(int userId, int schedulingGroupId)
	{
		await Proxies.SchedulingGroups.DeleteSchedulingGroupAsync(userId, schedulingGroupId);
	}

	/// <summary>
	/// Retrieves average skill scores for the selected members.
	/// </summary>
	/// <returns>Dictionary of skills with their average score.</returns>
	[HttpPost]
	public async Task<Dictionary<string, double>> GetAverageSkillScores([FromBody] string[] memberIdentifiers, int days = 30)
	{
		// Unlike the other actions this takes no userId; when days is omitted it is 30, and the
		// proxy's dictionary is returned unchanged.
		Dictionary<string, double> skillScoreDictionary = await Proxies.SchedulingGroups.GetAverageSkillScoresAsync(memberIdentifiers, days);

		return skillScoreDictionary;
	}

	#endregion
}
