using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

public class MapperTests
{
	private class UnmappedModel
	{
	}

	[Fact]
	public void Dispatch_refuses_a_model_that_no_mapper_takes_and_names_both_types()
	{
		var error = Assert.Throws<InvalidOperationException>(() => WebMapperDispatch.ToUserSettings(new UnmappedModel()));

		Assert.Contains(nameof(UnmappedModel), error.Message);
		Assert.Contains(nameof(UserSettings), error.Message);
		Assert.Throws<ArgumentNullException>(() => WebMapperDispatch.ToUserSettings(null));
	}

	// The audit log grid (ObjectAuditLogController) shows the stored UTC time in the server's local time.
	[Fact]
	public void Audit_log_row_shows_its_utc_time_as_local_time()
	{
		var utc = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Unspecified);

		var row = WebMapper.ToObjectAuditLogGridRowUi(new ObjectAuditLogGridRow { Id = 7, Message = "changed", CreateDateUtc = utc });

		Assert.Equal(DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime(), row.CreateDate);
		Assert.Equal("changed", row.Message);
		Assert.Equal(7, row.Id);
	}

	// Display preferences: a page size that is no number falls back to the default.
	[Fact]
	public void Display_policy_falls_back_to_the_default_page_size_for_text_that_is_no_number()
	{
		var settings = new UserSettings();
		settings[UserSettings.GRID_ITEMS] = "abc";

		Assert.Equal(UserSettings.ITEMS_PER_PAGE_DEFAULT, WebMapper.ToDisplayPolicyUi(settings).GridItemsPerPage);
	}

	// The update dashboard reads the portal's maintenance mode through this mapping, in either state.
	[Fact]
	public void Maintenance_mode_maps_both_states_to_the_portal()
	{
		Assert.Equal(MaintenanceModeUi.Off, WebMapper.ToMaintenanceModeUi(MaintenanceMode.Disabled));
		Assert.Equal(MaintenanceModeUi.On, WebMapper.ToMaintenanceModeUi(MaintenanceMode.Enabled));
	}

	// Account types cross between the Enterprise Server and the pages by number (WebMapper.g.cs): each kind keeps its name.
	[Fact]
	public void Account_type_keeps_its_kind_across_the_mapping()
	{
		foreach (var type in Enum.GetValues<TalleRex.Providers.Base.HostedSolution.ExchangeAccountType>())
		{
			if (Enum.TryParse(type.ToString(), out TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType portalType))
			{
				Assert.Equal(portalType, WebMapper.ToExchangeAccountType(type));
				Assert.Equal(type, WebMapper.ToExchangeAccountType(portalType));
			}
		}
	}

	// Generated mappings copy strings as they stand: no trimming, no line-ending change, null stays null.
	[Fact]
	public void Mapped_strings_are_copied_as_they_stand()
	{
		var header = WebMapper.ToWebHttpHeaderUi(new TalleRex.Providers.Base.Web.HttpHeader { Key = " X-Key\r\n", Value = null });

		Assert.Equal(" X-Key\r\n", header.Key);
		Assert.Null(header.Value);
	}
}
