using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A user's service plan switched off from the es* client (the change service plans page's task) through the Enterprise
/// Server and Core.Server's Microsoft Online provider, which writes it through Partner Center's licence update: the
/// stand-in's tenant user (<see cref="MicrosoftCloudStandInTests"/>) holds the plan among its licence's disabled plans.
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudServicePlansTests : IAsyncLifetime
{
	private const string E3 = "6fd2c87f-b296-42f0-b197-1e91e994b900", Exo = "efb87545-963c-4e0d-99df-69c6916d9eb0";
	private readonly MicrosoftCloudStandInTests _m = new();

	public async Task InitializeAsync()
	{
		await _m.InitializeAsync();
		var tenant = _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
		tenant.Application["refreshTokens"] = new JsonArray("partner-refresh");
		tenant.Data["partnerCenter/customers"] = JsonNode.Parse($$"""[ { "id": "{{_m._tenantId}}", "companyProfile": { "tenantId": "{{_m._tenantId}}" }, "_subscriptions": [] } ]""");
		tenant.Users.OfType<JsonObject>().Single(u => (string?)u["id"] == _m._ann)["assignedLicenses"] = JsonNode.Parse($$"""[ { "skuId": "{{E3}}", "disabledPlans": [] } ]""");
		tenant.Save();
	}

	public Task DisposeAsync() => _m.DisposeAsync();

	[Fact]
	public async Task A_plan_switched_off_is_among_the_tenant_user_s_disabled_plans_and_a_change_that_fails_is_reported()
	{
		using var db = new EsDatabase();
		var (alpha, itemId) = _m.Seed(db);
		int ann;
		using (var admin = db.Scope(1))
		{
			var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
			var service = context.Services.Single(s => s.ServiceName == "Microsoft 365").ServiceID;
			foreach (var (name, value) in new[] { ("CSPartnerId", _m._tenantId), ("ApiAuthRefreshToken", "partner-refresh"),
						 ("TalleRexApplicationClientId", _m._appId), ("TalleRexApplicationClientSecret", "app-secret") })
				context.Add(new ServicePropertiesEntity { ServiceID = service, PropertyName = name, PropertyValue = value });
			ann = context.ExchangeAccounts.Single(a => a.ItemID == itemId && a.AccountName == "ann").AccountID;
			context.Add(new O365UserLicensesEntity { OfferId = "E3", ItemID = itemId, AccountID = ann, SkuId = Guid.Parse(E3), Name = "Office 365 E3" });
			context.SaveChanges();
		}
		using var scope = db.Scope(alpha, UserRole.User);
		var online = MicrosoftCloudStandInTests.Online(scope, alpha);

		Assert.Equal(TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.Office365LicensesController.ErrorLicenseChangeFailed,
			await online.RunChangeO365ServicePlansTaskAsync(itemId, [$"{itemId}|no-account|E3|{Exo}|False"]));
		Assert.Equal(0, await online.RunChangeO365ServicePlansTaskAsync(itemId, [$"{itemId}|{ann}|E3|{Exo}|False"]));

		var licence = _m.Tenant()["users"]!.AsArray().Single(u => (string?)u!["id"] == _m._ann)!["assignedLicenses"]![0]!;
		Assert.Equal([Exo], licence["disabledPlans"]!.AsArray().Select(p => (string?)p));
	}
}
