using Newtonsoft.Json;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Device settings read back from a stored setting may lack a member that the page fills with its own default:
/// the mapping hands the page the member unset instead of throwing.
/// </summary>
public class DeviceSettingsNullMemberMappingTests
{
	[Fact]
	public void Winget_settings_stored_without_a_schedule_reach_the_page_without_one()
	{
		// The devices service reads the stored JSON; one saved without a schedule holds none.
		var stored = JsonConvert.DeserializeObject<WingetSettings>("{\"AutoRebootWithLoggedUsers\":true,\"RunUnderUserContext\":true}")!;

		var settings = WebMapper.ToWingetSettingsUi(stored);

		// The service then puts the default weekly schedule in.
		Assert.Null(settings.TaskSchedule);
		Assert.True(settings.AutoRebootWithLoggedUsers);
		Assert.True(settings.RunUnderUserContext);
		Assert.False(settings.ShowRestartNotification);
	}
}
