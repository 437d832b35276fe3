using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.Providers;

// IIs10's PHP rules through the Microsoft.Web.Administration stand-in, over a temporary applicationHost.config.
[Collection("IIs applicationHost")]
public class IIs10PhpTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("iis10-").FullName;
    private string Config => Path.Combine(_dir, "applicationHost.config");
    private string PhpCgi => Path.Combine(_dir, "php-cgi.exe");

    public IIs10PhpTests()
    {
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, Config);
        File.WriteAllText(PhpCgi, "");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
        Environment.SetEnvironmentVariable("APP_POOL_ID", null);
        Directory.Delete(_dir, true);
    }

    private sealed class Provider : IIs10
    {
        public PhpVersion[] Versions(WebVirtualDirectory dir) => GetPhpVersions(dir);
        public void AddPhpSettings(WebSite site, string ini) => AddWebisteSettingsOnPhp(site, ini);
    }

    private string Handler(string name, string path = "*.php", string modules = "FastCgiModule", string? exe = null) =>
        $"<add name=\"{name}\" path=\"{path}\" modules=\"{modules}\" scriptProcessor=\"{exe ?? PhpCgi}\" />";

    private void WriteConfig(string siteHandlers, string serverHandlers) => File.WriteAllText(Config,
        $"<configuration><system.webServer><handlers>{serverHandlers}</handlers></system.webServer>" +
        $"<location path=\"site1\"><system.webServer><handlers>{siteHandlers}</handlers></system.webServer></location></configuration>");

    [Fact]
    public void Php_versions_list_site_handlers_first_and_skip_others_and_repeats()
    {
        WriteConfig(Handler("PHP-site"),
            Handler("PHP-site") + Handler("PHP-server") + Handler("ASP", path: "*.asp") +
            Handler("CGI", modules: "CgiModule") + Handler("Missing", exe: Path.Combine(_dir, "none.exe")));

        var versions = new Provider().Versions(new WebSite { Name = "site1" });

        Assert.Equal(["PHP-site", "PHP-server"], versions.Select(v => v.HandlerName));
    }

    [Fact]
    public void Php_settings_of_a_site_replace_its_earlier_section()
    {
        WriteConfig(Handler("PHP"), "");
        string ini = Path.Combine(_dir, "php.ini");
        File.WriteAllText(ini, "[PHP]\n[PATH=c:\\site1]\nsession.save_path=old\n[PATH=c:\\other]\nerror_log=x\n");
        var site = new WebSite { Name = "site1", ContentPath = @"c:\site1", PhpSessionsAndErrorPath = @"d:\php\", EnableSiteLevelPhpSessions = true };

        new Provider().AddPhpSettings(site, ini);

        Assert.Equal(["[PHP]", "[PATH=c:\\other]", "error_log=x", "[PATH=c:\\site1]", "session.save_path=d:\\php\\sessions"], File.ReadAllLines(ini));
    }

    [Fact]
    public void Load_user_profile_is_set_on_the_current_process_pool()
    {
        File.WriteAllText(Config, "<configuration><system.applicationHost><applicationPools><add name=\"pool1\" /></applicationPools></system.applicationHost></configuration>");
        Environment.SetEnvironmentVariable("APP_POOL_ID", "pool1");
        var provider = new Provider();

        Assert.False(provider.CheckLoadUserProfile());
        provider.EnableLoadUserProfile();
        Assert.True(provider.CheckLoadUserProfile());
    }

    [Fact]
    public void Application_pools_report_their_settings_with_iis_defaults()
    {
        File.WriteAllText(Config, "<configuration><system.applicationHost><applicationPools>" +
            "<add name=\"pool1\" managedRuntimeVersion=\"v4.0\" managedPipelineMode=\"Classic\" autoStart=\"false\" state=\"Stopped\">" +
            "<processModel identityType=\"SpecificUser\" userName=\"u1\" /></add><add name=\"pool2\" />" +
            "</applicationPools></system.applicationHost></configuration>");

        var pools = new Provider().GetAllApplicationPools();

        Assert.Equal(("pool1", "SpecificUser", "u1", "v4.0", "Classic", false, "Stopped"),
            (pools[0].Name, pools[0].IdentityType, pools[0].UserName, pools[0].ManagedRuntimeVersion, pools[0].ManagedPipelineMode, pools[0].AutoStart, pools[0].State));
        Assert.Equal(("ApplicationPoolIdentity", "Integrated", true, "Started"), (pools[1].IdentityType, pools[1].ManagedPipelineMode, pools[1].AutoStart, pools[1].State));
    }

    [Fact]
    public void The_chosen_server_php_handler_becomes_the_sites_active_one()
    {
        string php2 = Path.Combine(_dir, "php2", "php-cgi.exe");
        Directory.CreateDirectory(Path.GetDirectoryName(php2)!);
        File.WriteAllText(php2, "");
        WriteConfig(Handler("PHP-site"), Handler("PHP-site") + Handler("PHP-82", exe: php2));
        var provider = new Provider();
        var site = new WebSite { Name = "site1", SiteId = "site1" };

        Assert.Equal(["PHP-site", "PHP-82"], provider.GetAllPhpVersionsOnServer().Select(v => v.HandlerName));
        provider.SetActivePhpHandler(site, php2);

        Assert.Equal(["PHP-82", "PHP-site"], provider.GetPhpExe(site).Select(v => v.HandlerName));
        Assert.Throws<ArgumentException>(() => provider.SetActivePhpHandler(site, Path.Combine(_dir, "none.exe")));
    }

    [Fact]
    public void Wordpress_folders_are_found_and_an_install_without_php_fails_in_its_result()
    {
        string root = Path.Combine(_dir, "site1");
        Directory.CreateDirectory(Path.Combine(root, "blog.old"));
        File.WriteAllText(Path.Combine(root, "wp-config.php"), "");
        File.WriteAllText(Path.Combine(root, "blog.old", "wp-config.php"), "");
        File.WriteAllText(Config, "<configuration><system.applicationHost><sites><site name=\"site1\" id=\"1\"><application path=\"/\">" +
            $"<virtualDirectory path=\"/\" physicalPath=\"{root}\" /></application></site></sites></system.applicationHost></configuration>");
        var site = new WebSite { Name = "site1", SiteId = "site1" };

        Assert.Equal(["/", "/blog.old"], new Provider().GetWordpressInstallFolders(site));
        Assert.False(new Provider().InstallWordpress(site, new WordpressInstallSettings { PhpExePath = Path.Combine(_dir, "none", "php.exe") }).IsSuccess);
    }
}
