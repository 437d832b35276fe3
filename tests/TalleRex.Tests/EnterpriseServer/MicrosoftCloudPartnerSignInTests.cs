using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Azure CSP policy page's partner sign-in: Microsoft's authorize page (the stand-in's, at the portal server's
/// MicrosoftCloud:Login address) answers the partner user's sign-in with a code and an id token, which the portal
/// server's policy service checks against the tenant's metadata and the Enterprise Server redeems for the refresh
/// token kept on the Microsoft 365 service, then used by the provider on Core.Server.
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudPartnerSignInTests : IAsyncLifetime
{
    private const string Portal = "http://portal.test";
    private readonly MicrosoftCloudStandInTests _m = new();

    public async Task InitializeAsync()
    {
        await _m.InitializeAsync();
        var tenant = _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Users.Add(JsonNode.Parse("""
            { "id": "7d1c2b3a-0000-4000-8000-00000000000a", "displayName": "Partner Admin", "userPrincipalName": "admin@acme.onmicrosoft.com",
              "accountEnabled": true, "passwordProfile": { "password": "Partner#Pass1" } }
            """));
        tenant.Save();
    }

    public Task DisposeAsync() => _m.DisposeAsync();

    [Fact]
    public async Task The_partner_signs_in_on_the_policy_page_and_the_refresh_token_is_kept_and_used_the_code_once()
    {
        using var db = new EsDatabase();
        _m.Seed(db);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var service = context.Services.Single(s => s.ServiceName == "Microsoft 365").ServiceID;
        foreach (var (name, value) in new[] { ("CSPartnerId", _m._tenantId), ("TalleRexApplicationClientId", _m._appId), ("TalleRexApplicationClientSecret", "app-secret") })
            context.Add(new ServicePropertiesEntity { ServiceID = service, PropertyName = name, PropertyValue = value });
        context.SaveChanges();
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var (login, es) = (OAuth2Utils.AuthBaseUrl, MicrosoftOnlineServicesController.LoginAddress);
        OAuth2Utils.AuthBaseUrl = MicrosoftOnlineServicesController.LoginAddress = _m._cloud.Urls.First();
        try
        {
            // The page's start address (as GetAuthProcessStartUrl builds it), the sign-in form posted with the partner's password.
            var start = OAuth2Utils.GetOAuthBaseUrl(_m._tenantId) + $"?client_id={_m._appId}&response_type=id_token+code&redirect_uri={AzureCspPolicyService.GetRedirectUrl(Portal)}"
                + $"&response_mode=form_post&scope={AzureCspPolicyService.Scope}&state=1&nonce=5&prompt=login&login_hint=admin@acme.onmicrosoft.com";
            using var http = new HttpClient();
            var form = Regex.Matches(await http.GetStringAsync(start), "name=\"([^\"]+)\" value=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            form["password"] = "Partner#Pass1";
            var answer = await (await http.PostAsync(start.Split('?')[0], new FormUrlEncodedContent(form))).Content.ReadAsStringAsync();
            string Field(string name) => WebUtility.HtmlDecode(Regex.Match(answer, $"name=\"{name}\" value=\"([^\"]*)\"").Groups[1].Value);

            var policy = new AzureCspPolicyService(proxies, null!);
            await policy.AuthProcessFinish(1, Field("code"), Field("id_token"), Portal, _m._tenantId, _m._appId);

            var kept = context.ServiceProperties.AsEnumerable().Single(p => p.ServiceID == service && p.PropertyName == "ApiAuthRefreshToken").PropertyValue;
            Assert.Equal(kept, (string?)_m.Tenant()["application"]!["refreshTokens"]!.AsArray().Single());
            Assert.Equal(kept, context.UserSettings.AsEnumerable().Single(u => u.UserID == 1 && u.PropertyName == "AzureAuthorizePolicyPartnerCenterRefreshToken").PropertyValue);
            Assert.True(await proxies.MicrosoftOnline.VerifyRefreshTokenAsync());

            var again = await Assert.ThrowsAsync<ApiException>(() => policy.AuthProcessFinish(1, Field("code"), Field("id_token"), Portal, _m._tenantId, _m._appId));
            Assert.Contains("Failed to retrieve the refresh token", again.Message);
        }
        finally
        {
            (OAuth2Utils.AuthBaseUrl, MicrosoftOnlineServicesController.LoginAddress) = (login, es);
        }
    }
}
