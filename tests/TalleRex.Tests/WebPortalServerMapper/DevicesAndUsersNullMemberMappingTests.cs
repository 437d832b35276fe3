using Newtonsoft.Json;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Models whose producer leaves a member unset: a stored setting read back without it, or a page's form that
/// leaves an optional field empty. The mapping hands on the member unset instead of throwing.
/// </summary>
public class DevicesAndUsersNullMemberMappingTests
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

	[Fact]
	public void New_customer_without_a_country_is_stored_without_one()
	{
		// A technician's form where the account policy neither requires a country nor names a default one.
		var created = WebMapper.ToUserInfo(new UserCreationModel
		{
			Username = "tech", FirstName = "Ann", Role = UserRoleUi.Technician, MailFormat = MailFormatUi.Html
		})!;

		Assert.Null(created.Country);
		Assert.Equal("tech", created.Username);
		Assert.Equal("Ann", created.FirstName);
		Assert.True(created.HtmlMail);
	}

	[Fact]
	public void Uploaded_rds_certificate_without_an_expiry_text_reaches_the_server()
	{
		// The upload page sends the file's content, name and service; the expiry is only ever shown, never sent.
		var certificate = WebMapper.ToRdsCertificate(new CertificateEntryUi { ServiceId = 4, FileName = "rds.pfx", Content = "MIIK" })!;

		Assert.Equal((4, "rds.pfx", "MIIK"), (certificate.ServiceId, certificate.FileName, certificate.Content));
		Assert.Null(certificate.ExpiryDate);
	}
}
