using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs.WebObjects;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.Providers;

// UrlRewriteModuleService through the Microsoft.Web.Administration stand-in, over a temporary applicationHost.config.
[Collection("IIs applicationHost")]
public class IIsUrlRewriteTests : IDisposable
{
    private readonly string _config = Path.Combine(Path.GetTempPath(), $"applicationHost-{Guid.NewGuid():N}.config");

    public IIsUrlRewriteTests() => Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, _config);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
        File.Delete(_config);
    }

    private void WriteConfig(bool rewriteModule) => File.WriteAllText(_config,
        "<configuration><system.webServer><globalModules>" +
        (rewriteModule ? "<add name=\"RewriteModule\" />" : "") +
        "</globalModules></system.webServer></configuration>");

    private static WebVirtualDirectory Site(params UrlRewriteRule[] rules) => new() { Name = "site1", UrlRewriteRules = rules };

    private static UrlRewriteRule Redirect(string name) => new()
    {
        Name = name, Pattern = "(.*)", IgnoreCase = true, ActionType = UrlRewriteActionTypes.Redirect,
        ActionUrl = "https://{HTTP_HOST}/{R:1}", RedirectType = UrlRewriteRedirectTypes.Permanent,
        ServerVariables = [new UrlRewriteServerVariable { Name = "X", Value = "1" }, new UrlRewriteServerVariable { Name = "Y" }]
    };

    [Fact]
    public void Rules_written_to_the_config_file_read_back_the_same()
    {
        WriteConfig(rewriteModule: true);
        var svc = new UrlRewriteModuleService();
        svc.SetUrlRewriteRules(Site(Redirect("to-https"),
            new UrlRewriteRule { Name = "rw", Pattern = "^a$", ActionType = UrlRewriteActionTypes.Rewrite, ActionUrl = "/b", StopProcessing = false }));

        var read = new WebVirtualDirectory { Name = "site1" };
        using (var srvman = new ServerManager()) svc.GetUrlRewriteRules(srvman, read);

        Assert.Equal(["to-https", "rw"], read.UrlRewriteRules.Select(r => r.Name));
        var redirect = read.UrlRewriteRules[0];
        Assert.Equal(("(.*)", true, UrlRewriteActionTypes.Redirect, "https://{HTTP_HOST}/{R:1}", true),
            (redirect.Pattern, redirect.IgnoreCase, redirect.ActionType, redirect.ActionUrl, redirect.StopProcessing));
        // the server variable without a value is not written
        Assert.Equal("X", Assert.Single(redirect.ServerVariables).Name);
        Assert.False(read.UrlRewriteRules[1].StopProcessing);
    }

    [Fact]
    public void Common_rules_replace_a_stored_rule_of_the_same_name_and_keep_the_others()
    {
        WriteConfig(rewriteModule: true);
        var svc = new UrlRewriteModuleService();
        svc.SetUrlRewriteRules(Site(Redirect("a"), Redirect("b")));
        var replacement = Redirect("A");
        replacement.ActionUrl = "/new";
        svc.SetCommonUrlRewriteRules(Site(replacement));

        var read = new WebVirtualDirectory { Name = "site1" };
        using (var srvman = new ServerManager()) svc.GetUrlRewriteRules(srvman, read);

        Assert.Equal(["b", "A"], read.UrlRewriteRules.Select(r => r.Name));
        Assert.Equal("/new", read.UrlRewriteRules[1].ActionUrl);
    }

    [Fact]
    public void Without_the_rewrite_module_nothing_is_written()
    {
        WriteConfig(rewriteModule: false);
        var before = File.ReadAllText(_config);
        new UrlRewriteModuleService().SetUrlRewriteRules(Site(Redirect("a")));
        Assert.Equal(before, File.ReadAllText(_config));
    }
}
