using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using EsAuth = TalleRex.EnterpriseServer.Code.Auth.AuthController;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The sign-in of a new install, as the portal runs it: the administrator gets its name and password once, then signs
/// in through the WebPortal server's AuthController, esAuth and the Auth service on SQLite; wrong passwords lock it.
/// </summary>
public class AuthServiceTests
{
    private class SignIns : IAuthenticationService
    {
        public ClaimsPrincipal? Principal;
        public Task<AuthenticateResult> AuthenticateAsync(HttpContext context, string? scheme) => Task.FromResult(AuthenticateResult.NoResult());
        public Task ChallengeAsync(HttpContext context, string? scheme, AuthenticationProperties? properties) => Task.CompletedTask;
        public Task ForbidAsync(HttpContext context, string? scheme, AuthenticationProperties? properties) => Task.CompletedTask;
        public Task SignOutAsync(HttpContext context, string? scheme, AuthenticationProperties? properties) => Task.CompletedTask;
        public Task SignInAsync(HttpContext context, string? scheme, ClaimsPrincipal principal, AuthenticationProperties? properties)
        {
            Principal = principal;
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The request's services as the portal server's request scope gives them: the Enterprise Server's (which the
    /// ProxyProvider takes from the request first) and the sign-in.
    /// </summary>
    private sealed class RequestServices(IServiceProvider scope, SignIns signIns) : IServiceProvider
    {
        public object? GetService(Type serviceType) =>
            serviceType == typeof(IAuthenticationService) ? signIns : scope.GetService(serviceType);
    }

    private static (AuthController Controller, IProxyProvider Proxies) Portal(IServiceScope scope, SignIns signIns)
    {
        var context = Request();
        context.RequestServices = new RequestServices(scope.ServiceProvider, signIns);
        var accessor = new HttpContextAccessor { HttpContext = context };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var cache = new MemoryCache(new MemoryCacheOptions());
        var controller = new AuthController(proxies, new CurrentUserTokenVault(accessor, cache), new AuthorizedUserProvider(accessor, proxies), null!, new CacheService(cache))
        {
            ControllerContext = new ControllerContext { HttpContext = context },
        };
        return (controller, proxies);
    }

    [Fact]
    public async Task First_install_sets_the_administrator_who_then_signs_in_through_the_portal()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope();
        var signIns = new SignIns();
        var (portal, proxies) = Portal(scope, signIns);

        Assert.True(await proxies.Auth.IsFirstInstallAsync("client"));
        Assert.Equal(AuthResultCodeUi.NotInitialized, (await portal.Login(new AuthLoginUi { Login = "serveradmin", Password = "x" })).Result);

        Assert.Equal(0, await proxies.Auth.ChangeUserFirstUsernameAndPasswordAsync(1, "admin", "Secret#123", "client"));
        Assert.False(await proxies.Auth.IsFirstInstallAsync("client"));

        var result = await portal.Login(new AuthLoginUi { Login = "admin", Password = "Secret#123" });
        Assert.Equal(AuthResultCodeUi.Success, result.Result);
        Assert.Equal("admin", signIns.Principal!.Identity!.Name);
        Assert.Equal("1", signIns.Principal.FindFirst("userid")!.Value);
        Assert.Equal(nameof(UserRoleUi.Administrator), signIns.Principal.FindFirst(ClaimTypes.Role)!.Value);
        Assert.Equal("1", signIns.Principal.FindFirst("accounttype")!.Value);
    }

    [Fact]
    public async Task A_second_first_install_and_a_password_against_the_policy_are_refused()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope();
        var (_, proxies) = Portal(scope, new SignIns());
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.UserSettings.Add(new() { UserID = 1, SettingsName = "TalleRexPolicy", PropertyName = "TalleRexPolicyPasswordPolicy",
            PropertyValue = """{"PolicyEnabled":true,"PasswordComplexityEnabled":true,"MinLength":10}""" });
        context.SaveChanges();

        Assert.Equal(EsAuth.ErrorPasswordPolicy, await proxies.Auth.ChangeUserFirstUsernameAndPasswordAsync(1, "admin", "Short#1", "client"));
        Assert.Equal(0, await proxies.Auth.ChangeUserFirstUsernameAndPasswordAsync(1, "admin", "LongEnough#1", "client"));
        Assert.Equal(EsAuth.ErrorNotFirstInstall, await proxies.Auth.ChangeUserFirstUsernameAndPasswordAsync(1, "intruder", "LongEnough#2", "client"));
    }

    [Fact]
    public async Task Wrong_passwords_lock_the_account_until_even_the_right_one_is_refused()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope();
        var (portal, proxies) = Portal(scope, new SignIns());
        await proxies.Auth.ChangeUserFirstUsernameAndPasswordAsync(1, "admin", "Secret#123", "client");

        for (var i = 1; i < EsAuth.DefaultLockoutThreshold; i++)
            Assert.Equal(AuthResultCodeUi.Error, (await portal.Login(new AuthLoginUi { Login = "admin", Password = "wrong" })).Result);
        Assert.Equal(AuthResultCodeUi.Blocked, (await portal.Login(new AuthLoginUi { Login = "admin", Password = "wrong" })).Result);
        Assert.Equal(AuthResultCodeUi.Blocked, (await portal.Login(new AuthLoginUi { Login = "admin", Password = "Secret#123" })).Result);

        var user = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Users.Single(u => u.UserID == 1);
        Assert.NotNull(user.LoginLockedUtc);
    }
}
