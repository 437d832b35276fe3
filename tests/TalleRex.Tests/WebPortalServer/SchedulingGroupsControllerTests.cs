using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using EsType = TalleRex.EnterpriseServer.Base.SchedulingGroups.SchedulingGroupSettingsType;
using UiType = TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups.SchedulingGroupSettingsType;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Scheduling groups: the lunch list is the lunch groups only, each read in full; a group goes to the
/// page and back with its type, boards and members (the ConnectWise member as the identifier).
/// </summary>
public class SchedulingGroupsControllerTests
{
	[Fact]
	public async Task Lunch_groups_are_read_in_full_and_a_group_keeps_its_type_boards_and_members()
	{
		// Groups 1 (contacts) and 2, 3 (lunch); each full group is group 2's as stored.
		var fakes = new OrganizationServiceFakes()
			.On("GetSchedulingGroups", new List<SchedulingGroupLite>
			{
				new() { Id = 1, Type = EsType.Contacts }, new() { Id = 2, Type = EsType.Lunch }, new() { Id = 3, Type = EsType.Lunch }
			})
			.On("GetSchedulingGroup", new SchedulingGroupExt
			{
				Id = 2, Name = "Lunch desk", Type = EsType.Lunch, ConnectWiseBoardsIds = [4, 5], NotificationPeerIds = [9],
				SchedulingGroupMembers = [new() { ConnectWiseMemberId = "jdoe", DistributionFactor = 0.5 }]
			});
		var controller = new SchedulingGroupsController(fakes.Provider, null!);

		var lunches = await controller.GetLunchGroups(6);
		Assert.Equal([2, 3], fakes.Calls.Where(c => c.Name == "GetSchedulingGroup").Select(c => (int)c.Args[1]));
		var group = lunches[0];
		Assert.Equal((2, "Lunch desk", UiType.Lunch), (group.Id, group.Name, group.Type));
		Assert.Equal([4, 5], group.ConnectWiseBoardsIds);
		Assert.Equal([9], group.NotificationPeerIds);
		Assert.Equal(("jdoe", 0.5), (group.SchedulingGroupMembers.Single().Identifier, group.SchedulingGroupMembers.Single().DistributionFactor));

		// Back to the server: the same type, boards, peers and members.
		group.SchedulingGroupMembers = [new SchedulingGroupMemberLiteUi { Identifier = "asmith", DistributionFactor = 1 }];
		await controller.UpdateSchedulingGroup(6, group);
		var saved = (SchedulingGroupExt)fakes.ArgsOf("UpdateSchedulingGroup")[1];
		Assert.Equal((2, EsType.Lunch), (saved.Id, saved.Type));
		Assert.Equal([4, 5], saved.ConnectWiseBoardsIds);
		Assert.Equal([9], saved.NotificationPeerIds);
		Assert.Equal("asmith", saved.SchedulingGroupMembers.Single().ConnectWiseMemberId);
	}
}
