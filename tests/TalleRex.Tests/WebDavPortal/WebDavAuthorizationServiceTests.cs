using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.WebDav.Core.Security.Authorization.Enums;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server's folder rights: folder permissions of the cache plus the Office licence flags.</summary>
public class WebDavAuthorizationServiceTests
{
    private class Cache() : MemoryCache(Options.Create(new MemoryCacheOptions())), IDistributedMemoryCache;

    private class MsolOnlyProxies : System.Reflection.DispatchProxy
    {
        public esMicrosoftOnlineServices? Msol;

        protected override object? Invoke(System.Reflection.MethodInfo? targetMethod, object?[]? args) =>
            targetMethod!.Name == "get_MicrosoftOnline" ? Msol : null;
    }

    private static WebDavAuthorizationService New(object? licenceAnswer)
    {
        var licenses = Recorder<IOffice365LicensesController>.Create(licenceAnswer);
        var proxies = System.Reflection.DispatchProxy.Create<IProxyProvider, MsolOnlyProxies>();
        ((MsolOnlyProxies)(object)proxies).Msol = new esMicrosoftOnlineServices(null!, null!, null!, licenses, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!);
        // Anonymous request: account 0. Its groups and folder rights are already cached, so only the licence is looked up.
        var cache = new Cache();
        cache.Set("WebDavAuthGroups_0", (IEnumerable<ExchangeAccount>)Array.Empty<ExchangeAccount>());
        cache.Set("WebDavAuthPerms_0", new Dictionary<string, ESPermission[]>
        {
            ["Docs"] = [new ESPermission { IsGroup = false, UserAccointId = 0, Access = "Read" }],
        });
        var auth = new ApiAuthManager(null!, cache, proxies, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }, null!);
        return new WebDavAuthorizationService(proxies, cache, auth);
    }

    [Fact]
    public async Task A_ProPlus_licence_adds_office_editing_to_the_folder_rights()
    {
        var proPlus = new O365UserLicense { ResourceGroups = [new O365ResourceGroup { Name = "Office365ProfessionalPlus" }] };

        var permissions = await New(new List<O365UserLicense> { proPlus }).GetPermissionsAsync("Docs/report.docx");

        Assert.Equal(WebDavPermissions.Read | WebDavPermissions.OfficeReadWrite, permissions);
        Assert.True(permissions.HasFlag(WebDavPermissions.OwaEdit));
    }

    [Fact]
    public async Task A_failed_licence_lookup_leaves_only_owa_reading()
    {
        // A null licence list makes the client's copy to an array throw.
        var permissions = await New(null).GetPermissionsAsync("Docs");

        Assert.Equal(WebDavPermissions.Read | WebDavPermissions.OwaRead, permissions);
    }
}
