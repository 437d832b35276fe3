using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Tests.EnterpriseServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The customer's edit-details page reads its DNS credentials through TalleRexPoliciesController.GetDnsCredentialsInfo,
/// the es* client and the services on SQLite: shown only when one of its spaces grants DNS.CustomCredentials.
/// </summary>
public class TalleRexPoliciesControllerTests
{
	[Fact]
	public async Task A_customer_whose_space_grants_custom_dns_credentials_sees_its_account_id_and_the_dns_provider()
	{
		using var db = new EsDatabase();
		var alpha = await Seed(db, customCredentials: 1);
		using var scope = db.Scope(alpha, UserRole.User);

		var info = await Controller(scope, alpha).GetDnsCredentialsInfo(alpha);

		Assert.Equal((true, "Cloudflare DNS", "acct-42"), (info.IsEnabled, info.ProviderDisplayName, info.AccountId));
		// The page saves a new account id as the customer's own, keeping the stored token.
		var saved = await Controller(scope, alpha).SaveDnsCredentialsInfo(alpha, new DnsCredentialsInfoUi { AccountId = "acct-43", UseExistingApiToken = true });
		Assert.Equal("acct-43", saved.AccountId);
	}

	[Fact]
	public async Task A_customer_whose_spaces_do_not_grant_custom_dns_credentials_gets_them_off_and_no_stored_account_id()
	{
		using var db = new EsDatabase();
		var alpha = await Seed(db, customCredentials: 0);
		using var scope = db.Scope(alpha, UserRole.User);

		var info = await Controller(scope, alpha).GetDnsCredentialsInfo(alpha);

		Assert.Equal((false, "", ""), (info.IsEnabled, info.ProviderDisplayName, info.AccountId));
	}

	[Fact]
	public async Task The_microsoft_sign_in_saved_for_the_portal_turns_it_on_there_and_not_in_the_webdav_portal()
	{
		using var db = new EsDatabase();
		using var scope = db.Scope(1);

		await Controller(scope, 1, UserRole.Administrator, PeerPermContext.Admin).SaveExternalLoginSettings(1, new ExternalLoginSettingsUi
		{
			Source = SettingsSource.Own,
			CorePortal = new MsAccountLoginSettingsUi { Enabled = true, TenantId = "contoso", ClientId = "app-1", ClientSecret = "s3cret", RedirectUri = "https://portal.test/signin" },
		});

		var auth = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Auth.IAuthController>();
		Assert.True(auth.IsExternalLoginEnabled(ExternalLoginDest.WebPortal, ExternalLoginType.AzureADOAuth));
		Assert.False(auth.IsExternalLoginEnabled(ExternalLoginDest.WebDAVWeb, ExternalLoginType.AzureADOAuth));
	}

	private static TalleRexPoliciesController Controller(IServiceScope scope, int customer, UserRole role = UserRole.User, PeerPermContext context = PeerPermContext.Customer)
	{
		var user = new UserInfo { UserId = customer, Username = "alpha", Role = role };
		var accessor = new HttpContextAccessor { HttpContext = Request(Claims(user, context)) };
		var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
		var authorized = new AuthorizedUserProvider(accessor, proxies);
		return new TalleRexPoliciesController(proxies, authorized, new UserSettingsService(proxies, authorized, scope.ServiceProvider));
	}

	/// <summary>
	/// Customer alpha with a space on a plan that gives DNS.CustomCredentials the value, a Cloudflare DNS service, and
	/// alpha's stored DNS account id.
	/// </summary>
	private static async Task<int> Seed(EsDatabase db, int customCredentials)
	{
		using var scope = db.Scope(1);
		var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
		var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
		var server = new ServersEntity { ServerName = "dns01", ServerUrl = "http://dns01.test", Password = "s3cret" };
		context.AddRange(alpha, server);
		context.SaveChanges();
		var cloudflare = context.Providers.Single(p => p.ProviderName == "CloudflareDNS");
		context.Services.Add(new ServicesEntity { ServerID = server.ServerID, ProviderID = cloudflare.ProviderID, ServiceName = "DNS" });
		context.SaveChanges();

		var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
		var quota = context.Quotas.Single(q => q.QuotaName == "DNS.CustomCredentials");
		var planId = await proxies.Packages.AddHostingPlanAsync(new HostingPlanInfo
		{
			PlanName = "DNS", UserId = 1, Available = true,
			Groups = [new HostingPlanGroupInfo { GroupId = quota.GroupID, Enabled = true }],
			Quotas = [new HostingPlanQuotaInfo { QuotaId = quota.QuotaID, QuotaValue = customCredentials }],
		});
		Assert.True((await proxies.Packages.AddPackageWithResourcesAsync(alpha.UserID, planId, "Alpha", 1, false, false, "", false, false, null, false, "")).Result > 0);
		await proxies.Users.UpdateUserSettingsAsync(alpha.UserID,
			new UserSettings { UserId = alpha.UserID, SettingsName = UserSettings.DNS_PROVIDER_POLICY, ["AccountId"] = "acct-42" });
		return alpha.UserID;
	}
}
