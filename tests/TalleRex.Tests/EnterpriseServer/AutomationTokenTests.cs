using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.AutomationIntegration;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// An automation connector's sign-in as it calls the portal: the code that the sign-in page's redirect carries is
/// exchanged, with the client's id and secret, for an access token (the authorization_code grant).
/// </summary>
public class AutomationTokenTests
{
    [Fact]
    public async Task The_code_of_the_sign_in_redirect_is_exchanged_for_an_access_token_once()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.AutomationConnectors.Add(new AutomationConnectorsEntity
        {
            ClientId = "flow", IsActive = true, ClientSecretHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("s3cret"))),
            AutomationConnectorRedirectUris = [new AutomationConnectorRedirectUrisEntity { RedirectUri = "https://flow.test/callback" }],
        });
        context.SaveChanges();
        scope.ServiceProvider.GetRequiredService<IUserController>().UpdateUserSettings(1, new UserSettings { UserId = 1, SettingsName = UserSettings.JWT_AUTH_POLICY,
            SettingsArray = [[UserSettings.JWT_AUTH_POLICY_ENABLED, "True"], [UserSettings.JWT_AUTH_POLICY_SECRET_KEY, "a-key-of-thirty-two-bytes-or-more!"]] });

        var redirect = await scope.ServiceProvider.GetRequiredService<IAutomationController>().CreateRedirectUri("flow", "https://flow.test/callback", "s1");
        var code = Uri.UnescapeDataString(redirect.Split("code=")[1].Split('&')[0]);
        var auth = scope.ServiceProvider.GetRequiredService<IAuthController>();
        var token = await auth.Token("authorization_code", "flow", "s3cret", "https://flow.test/callback", code, null!);
        Assert.True(token.IsSuccess);
        Assert.Equal("Bearer", token.Value.TokenType);
        Assert.False((await auth.Token("authorization_code", "flow", "s3cret", "https://flow.test/callback", code, null!)).IsSuccess);
    }
}
