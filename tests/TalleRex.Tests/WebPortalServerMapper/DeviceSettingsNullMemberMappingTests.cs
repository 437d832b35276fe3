using Newtonsoft.Json;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Device settings that the page leaves partly unset: reading them back gives the page its settings, not an exception.
/// </summary>
public class DeviceSettingsNullMemberMappingTests
{
	[Fact]
	public void Diagnostics_settings_saved_without_a_health_band_threshold_read_back()
	{
		// The page asks for the threshold only when the process ring goes by health band; here it is off.
		var saved = new DiagnosticsSettingsUi { ProbeEndpoints = "https://contoso.test", ClockToleranceSeconds = 30, ProcessRing = ProcessRingModeUi.Off };

		// The settings are stored as JSON and read back as the devices service does.
		var stored = JsonConvert.DeserializeObject<DiagnosticsSettings>(JsonConvert.SerializeObject(saved.ToDiagnosticsSettings()))!;
		var read = WebMapper.ToDiagnosticsSettingsUi(stored);

		Assert.Equal("https://contoso.test", read.ProbeEndpoints);
		Assert.Equal(30, read.ClockToleranceSeconds);
		Assert.Equal(ProcessRingModeUi.Off, read.ProcessRing);
	}
}
