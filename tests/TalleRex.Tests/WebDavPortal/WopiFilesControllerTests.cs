using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Wopi;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>WOPI file access: the access token decides whether Office Online reaches the file.</summary>
public class WopiFilesControllerTests
{
    private class FoldersOnlyProxies : System.Reflection.DispatchProxy
    {
        public esCynedexCloudFolders? Folders;

        protected override object? Invoke(System.Reflection.MethodInfo? targetMethod, object?[]? args) =>
            targetMethod!.Name == "get_CynedexCloudFolders" ? Folders : null;
    }

    private static WopiFilesController New(WebDavAccessToken? token)
    {
        var proxies = System.Reflection.DispatchProxy.Create<IProxyProvider, FoldersOnlyProxies>();
        ((FoldersOnlyProxies)(object)proxies).Folders = new esCynedexCloudFolders(Recorder<ICynedexCloudFoldersController>.Create(token));
        return new WopiFilesController(new(), new AccessTokenManager(proxies, null!), null!, proxies, null!);
    }

    [Fact]
    public async Task An_unknown_or_expired_token_reaches_no_file()
    {
        Assert.IsType<NotFoundResult>(await New(null).GetFileContents(7, null));

        var expired = new WebDavAccessToken { Id = 7, FilePath = "Docs/a.docx", ExpirationDate = DateTime.Now.AddMinutes(-1) };
        Assert.IsType<UnauthorizedResult>(await New(expired).GetFileContents(7, null));
    }

    [Fact]
    public async Task A_live_token_reaches_no_file_without_its_access_token()
    {
        var live = new WebDavAccessToken { Id = 7, AccessToken = Guid.NewGuid(), FilePath = "Docs/a.docx", ExpirationDate = DateTime.UtcNow.AddHours(3) };

        Assert.IsType<UnauthorizedResult>(await New(live).GetFileContents(7, Guid.NewGuid().ToString("N")));
        Assert.IsType<UnauthorizedResult>(await New(live).SaveFile(7, null));
    }
}
