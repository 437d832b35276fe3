using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.Providers;

// IIs10's sites, bindings, virtual directories and secured folders through the Microsoft.Web.Administration
// stand-in, over a temporary applicationHost.config, with content paths in the Enterprise Server's '\' form.
[Collection("IIs applicationHost")]
public class IIs10SiteTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("iis10-sites-").FullName;
    private readonly IIs10 _iis = new();

    public IIs10SiteTests()
    {
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, Path.Combine(_dir, "applicationHost.config"));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
        Directory.Delete(_dir, true);
    }

    private string Content(string site) => _dir + "\\" + site + "\\wwwroot";

    private string OnDisk(string site) => Path.Combine(_dir, site, "wwwroot");

    private string Create(string name) => _iis.CreateSite(new WebSite
    {
        Name = name, ContentPath = Content(name), ApplicationPool = name, DefaultDocs = "index.html,default.aspx", EnableAnonymousAccess = true
    });

    [Fact]
    public void Two_sites_are_made_and_read_back_with_their_bindings_and_folders()
    {
        Assert.Equal("a.example", Create("a.example"));
        Create("b.example");

        var site = _iis.GetSite("a.example");

        Assert.Equal(["a.example", "b.example"], _iis.GetSites());
        Assert.Equal((Content("a.example"), "a.example", "index.html,default.aspx", true, ServerState.Started),
            (site.ContentPath, site.ApplicationPool, site.DefaultDocs, site.EnableAnonymousAccess, site.SiteState));
        Assert.Equal(["b.example"], _iis.GetSiteBindings("b.example").Select(b => b.Host));
        Assert.True(Directory.Exists(OnDisk("b.example")));
        Assert.Equal("a.example", _iis.GetSiteId("A.EXAMPLE"));
    }

    [Fact]
    public void A_virtual_directory_is_made_in_the_sites_pool_and_listed()
    {
        Create("a.example");

        _iis.CreateVirtualDirectory("a.example", new WebVirtualDirectory { Name = "blog", ContentPath = Content("a.example") + "\\blog", EnableDirectoryBrowsing = true });

        var vdir = Assert.Single(_iis.GetVirtualDirectories("a.example"));
        Assert.Equal(("blog", "a.example", "a.example", true), (vdir.Name, vdir.ParentSiteName, vdir.ApplicationPool, vdir.EnableDirectoryBrowsing));
        Assert.True(_iis.VirtualDirectoryExists("a.example", "/blog/"));
        Assert.True(Directory.Exists(Path.Combine(OnDisk("a.example"), "blog")));
        Assert.Throws<InvalidOperationException>(() => _iis.CreateVirtualDirectory("a.example", new WebVirtualDirectory { Name = "blog", ContentPath = Content("a.example") }));
    }

    [Fact]
    public void Bindings_change_but_one_that_another_site_holds_is_refused()
    {
        Create("a.example");
        Create("b.example");

        _iis.UpdateSiteBindings("a.example", [new ServerBinding { Host = "a.example" }, new ServerBinding { Host = "www.a.example" }], false);

        Assert.Equal(["a.example", "www.a.example"], _iis.GetSiteBindings("a.example").Select(b => b.Host));
        Assert.Throws<InvalidOperationException>(() => _iis.UpdateSiteBindings("b.example", [new ServerBinding { Host = "www.a.example" }], false));
        Assert.Throws<InvalidOperationException>(() => _iis.CreateSite(new WebSite { Name = "www.a.example", ContentPath = Content("c") }));
        Assert.Equal(["b.example"], _iis.GetSiteBindings("b.example").Select(b => b.Host));
        Assert.False(_iis.SiteExists("www.a.example"));
    }

    [Fact]
    public void A_deleted_site_takes_its_pool_and_leaves_its_content()
    {
        Create("a.example");
        Create("b.example");

        _iis.DeleteSite("b.example", false);

        Assert.False(_iis.SiteExists("b.example"));
        Assert.Null(_iis.GetSiteId("b.example"));
        Assert.Null(_iis.GetSite("b.example"));
        Assert.Equal(["a.example"], _iis.GetApplicationPoolNames());
        Assert.True(Directory.Exists(OnDisk("b.example")));
        Assert.Throws<InvalidOperationException>(() => _iis.DeleteSite("b.example", false));
    }

    [Fact]
    public void A_secured_folder_lets_in_its_users_and_forgets_a_deleted_one()
    {
        Create("a.example");
        _iis.InstallSecuredFolders("a.example");

        _iis.UpdateUser("a.example", new WebUser { Name = "ann", Password = "pw1", Groups = ["staff"] });
        _iis.UpdateUser("a.example", new WebUser { Name = "bob", Password = "pw2" });
        _iis.UpdateFolder("a.example", new WebFolder { Title = "Members", Path = "members", Users = ["ann", "bob"], Groups = ["staff"] });
        _iis.DeleteUser("a.example", "bob");

        var folder = Assert.Single(_iis.GetFolders("a.example"));
        Assert.Equal(("/members", "Members"), (folder.Path, folder.Title));
        Assert.Equal(["ann"], folder.Users);
        Assert.Equal(["staff"], folder.Groups);
        Assert.Equal(["ann"], _iis.GetGroup("a.example", "staff").Users);
        Assert.True(_iis.GetSite("a.example").SecuredFoldersInstalled);
        Assert.Throws<ArgumentException>(() => _iis.UpdateUser("a.example", new WebUser { Name = "cy" }));
        Assert.Throws<ArgumentException>(() => _iis.GetFolder("a.example", "../other"));
    }

    [Fact]
    public async Task A_folder_let_in_to_listed_addresses_opens_again_when_the_last_goes()
    {
        Create("a.example");

        await _iis.AddIpSecurityRangeToLocation("a.example", "wp-admin", [new WebIpSecurityAddress { IpAddress = "127.0.0.2" }, new WebIpSecurityAddress { IpAddress = "127.0.0.2" }]);

        Assert.Equal(["127.0.0.2"], (await _iis.GetIpSecurityFromLocation("a.example", "wp-admin")).Select(a => a.IpAddress));
        Assert.Equal(["wp-admin"], (await _iis.GetIpSecureFolders("a.example")).Select(f => f.Name));
        Assert.Contains("allowUnlisted=\"false\"", File.ReadAllText(Path.Combine(_dir, "applicationHost.config")));
        await Assert.ThrowsAsync<ArgumentException>(() => _iis.AddIpSecurityToLocation("a.example", "wp-admin", new WebIpSecurityAddress { IpAddress = "not-an-ip" }));

        await _iis.RemoveIpSecurityFromLocation("a.example", "wp-admin", new WebIpSecurityAddress { IpAddress = "127.0.0.2" });

        Assert.Empty(await _iis.GetIpSecureFolders("a.example"));
        Assert.Contains("allowUnlisted=\"true\"", File.ReadAllText(Path.Combine(_dir, "applicationHost.config")));
    }
}
