using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Connectors;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization statistics' integrations section (part 014): connector licences are asked for only
/// when the user's role may view the organization's integrations, and each tile names its connection and the
/// licence's name, or its SKU when the name is empty or only repeats the SKU.</summary>
public class IntegrationsStatisticsTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task LicencesNeedTheViewRight_AndTilesAvoidRepeatingTheSku(bool mayView)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var user = new AuthUser
		{
			IsAuthenticated = true, IsPeer = true, UserId = 7, PeerRoleId = 5,
			Permissions = new() { ["SpaceExchangeServer.organization_integrations"] = mayView ? RoleAccessTypeUi.View : RoleAccessTypeUi.None }
		};
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) =>
			name == nameof(IAuthController.CurrentUserInfo) ? Task.FromResult(user) : throw new InvalidOperationException(name)).Controller);
		var (connectors, fake) = ControllerFake.Create<IConnectorsController>((name, _) => name == nameof(IConnectorsController.GetLicenses)
			? Task.FromResult(new[]
			{
				new ConnectorLicenseUi { ConnectionName = "Adobe", Sku = "CC-ALL", Name = "Creative Cloud", Total = 10, Assigned = 4, Available = 6 },
				new ConnectorLicenseUi { ConnectionName = "Zoom", Sku = "ZOOM-PRO", Name = "zoom-pro", Assigned = 3 },
				new ConnectorLicenseUi { ConnectionName = "Slack", Sku = "SLK-BIZ", Name = "" },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(connectors);

		var cut = context.Render<IntegrationsStatistics>(p => p.Add(x => x.OrgItemId, 8).Add(x => x.PackageId, 2).Add(x => x.UserId, 7));

		if (!mayView)
		{
			Assert.Empty(fake.Calls);
			Assert.Equal(string.Empty, cut.Markup.Trim());
			return;
		}
		cut.WaitForAssertion(() => Assert.Contains("Slack: SLK-BIZ", cut.Markup));
		Assert.Equal([8], fake.Calls.Single().Args);
		Assert.Contains("Adobe: Creative Cloud", cut.Markup);
		Assert.Contains("Zoom: ZOOM-PRO", cut.Markup);
		Assert.DoesNotContain("zoom-pro", cut.Markup);
	}
}
