using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The policy settings page of a user: provider groups shown only with their provider installed, and
/// the role-bound links by the signed-in user's role, the viewed user's role and shop ownership.
/// </summary>
public class PoliciesServiceTests
{
	private static async Task<List<SettingPolicyGoupUi>> Policies(UserInfo signedIn, PeerPermContext accountType, UserInfo selected, bool shopOwner)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", signedIn)
			.On("GetUserById", selected)
			.On("IsEcommerceOwner", shopOwner)
			.On("GetSupportedProviders", new List<string> { "Organizations", "MySQL8" });
		var (authorized, peerRoles) = SignedIn(fakes.Provider, Claims(signedIn, accountType));
		return (await new PoliciesService(fakes.Provider, authorized, peerRoles).GetPolicies(selected.UserId)).ToList();
	}

	// A page of the given user without settings name or control, as the dedicated policy pages are linked.
	private static string Page(Control control, int userId) => UrlInfo.BuildUrl(control, userId, queryParams: new QueryParams());

	private static IEnumerable<string> Urls(List<SettingPolicyGoupUi> groups, string group) =>
		groups.Single(g => g.Name == group).PolicyItems.Select(i => i.Url);

	[Fact]
	public async Task Groups_follow_the_providers_and_role_bound_links_the_signed_in_and_the_viewed_user()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var reseller = new UserInfo { UserId = 5, Username = "reseller", Role = UserRole.Reseller };

		// An administrator viewing a reseller who owns no shop; no web, virtualization or Azure provider.
		var ofReseller = await Policies(admin, PeerPermContext.Admin, reseller, false);
		Assert.Equal(["titleTalleRex", "titleHostedOrganization", "titleDatabase", "titleTelrivan", "titleSystem", "titleDocumentation"],
			ofReseller.Select(g => g.Name));
		Assert.DoesNotContain(Page(Control.UserAccountPolicySettings_ProductCategories, 5), Urls(ofReseller, "titleTalleRex"));
		Assert.Contains(Urls(ofReseller, "titleTalleRex"), u => u.Contains("settingsName=" + UserSettings.JWT_AUTH_POLICY));
		Assert.DoesNotContain(Page(Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules, 5), Urls(ofReseller, "titleHostedOrganization"));
		Assert.Contains(Page(Control.UserAccountPolicySettings_GlobalExchangeMailboxPlans, 5), Urls(ofReseller, "titleHostedOrganization"));

		// A reseller viewing an administrator who owns a shop: the shop's categories but not its
		// invoice terms or the administrators' links; the viewed administrator's organization links.
		var ofAdmin = await Policies(reseller, PeerPermContext.Reseller, admin, true);
		Assert.Contains(Page(Control.UserAccountPolicySettings_ProductCategories, 1), Urls(ofAdmin, "titleTalleRex"));
		Assert.DoesNotContain(Page(Control.UserAccountPolicySettings_InvoiceTerms, 1), Urls(ofAdmin, "titleTalleRex"));
		Assert.DoesNotContain(Urls(ofAdmin, "titleTalleRex"), u => u.Contains("settingsName=" + UserSettings.JWT_AUTH_POLICY));
		Assert.Contains(Page(Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules, 1), Urls(ofAdmin, "titleHostedOrganization"));
	}
}
