using Microsoft.AspNetCore.Builder;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Server.Client;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.HostedSolution;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// OrganizationsProxy against Core.Server on loopback, whose OrganizationsController runs the organization provider
/// (OrganizationProvider) over the ActiveDirectory stand-in module (stubs/ActiveDirectory.PowerShell, found by
/// PSModulePath) and a temporary directory file.
/// </summary>
[Collection("PowerShell module path")]
public partial class OrganizationProviderTests : IAsyncLifetime
{
    private const string Password = "org-s3cret";
    private const string RootOu = "OU=Hosting,DC=acme,DC=test";
    private readonly string _data = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid() + ".json");
    private readonly string? _modulePath = Environment.GetEnvironmentVariable("PSModulePath");
    private WebApplication _app = null!;
    private OrganizationsProxy _proxy = null!;

    public async Task InitializeAsync()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "ActiveDirectory.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        Environment.SetEnvironmentVariable("PSModulePath", Path.Combine(root, "stubs", "ActiveDirectory.PowerShell"));
        Environment.SetEnvironmentVariable("AD_STUB_DATA", _data);
        _app = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _app.StartAsync();
        _proxy = new OrganizationsProxy();
        _proxy.Configure(new Config(_app.Urls.First() + "/", $"ProviderType={typeof(OrganizationProvider).AssemblyQualifiedName}", "RootOu=" + RootOu));
    }

    public async Task DisposeAsync()
    {
        await _app.DisposeAsync();
        Environment.SetEnvironmentVariable("PSModulePath", _modulePath);
        Environment.SetEnvironmentVariable("AD_STUB_DATA", null);
        File.Delete(_data);
    }

    private sealed class Config(string url, params string[] settings) : IRemoteServerProxyConfiguration
    {
        public string Username => "server";
        public string Password => OrganizationProviderTests.Password;
        public string JwtToken => null!;
        public TimeSpan Timeout => TimeSpan.FromSeconds(60);
        public string ServerUrl => url;
        public RemoteServerSettings ServerSettings => new();
        public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
        public ServiceProviderSettings ProviderSettings => new(settings);
    }

    private void User(string org, string name, string password = "Pa55word!")
        => Assert.Equal(0, _proxy.CreateUser(org, name, name.ToUpperInvariant(), $"{name}@{org}.test", password, true));

    [Fact]
    public void An_organization_gets_a_domain_a_user_with_settings_and_password_and_a_group_holding_the_user()
    {
        var org = _proxy.CreateOrganization("acme");
        Assert.Equal(("OU=acme," + RootOu, "acme"), (org.DistinguishedName, org.SecurityGroup));
        Assert.True(_proxy.OrganizationExists("acme"));
        _proxy.CreateOrganizationDomain(org.DistinguishedName, "acme.test");
        User("acme", "ann");

        _proxy.SetUserGeneralSettings("acme", "ann", "Ann Archer", "N3w-pass!", false, false, false, "Ann", "A", "Archer", "1 Main St", "Springfield", "IL", "62701", "US",
            "Engineer", "Acme", "R&D", "HQ", null, "555-0100", null, null, "555-0199", null, null, null, null, null, "notes", "ann@home.test", false, true);
        var ann = _proxy.GetUserGeneralSettings("ann", "acme");
        Assert.Equal(("Ann Archer", "Archer", "Springfield", "Engineer", "555-0199", "ann@home.test", true, false),
            (ann.DisplayName, ann.LastName, ann.City, ann.JobTitle, ann.MobilePhone, ann.ExternalEmail, ann.PasswordNeverExpires, ann.Disabled));
        Assert.True(_proxy.ValidateCredentials("ann@acme.test", "N3w-pass!", org.DistinguishedName));
        Assert.False(_proxy.ValidateCredentials("ann@acme.test", "Pa55word!", org.DistinguishedName));

        _proxy.CreateSecurityGroup("acme", "staff");
        _proxy.AddObjectToSecurityGroup("acme", "ann", "staff");
        Assert.Equal(["acme", "staff"], _proxy.GetSecurityGroupsByMember("ann", org.DistinguishedName).Order());
        _proxy.DisableUser("ann", "acme");
        Assert.True(_proxy.GetUserDisableStatuses("acme", ["ann"])["ann"]);

        _proxy.DeleteUser("ann", "acme");
        Assert.Null(_proxy.GetUserDisableStatuses("acme", ["ann"])["ann"]);
        Assert.Empty(_proxy.GetSecurityGroupGeneralSettings("staff", "acme", false).MembersAccounts);
    }

    [Fact]
    public void A_taken_login_name_is_refused_and_another_organizations_user_is_not_reached_through_this_one()
    {
        _proxy.CreateOrganization("acme");
        _proxy.CreateOrganization("globex");
        Assert.ThrowsAny<Exception>(() => _proxy.CreateOrganization("acme"));
        User("globex", "bob");

        // Logon names are the domain's: the same name in another organization is refused.
        Assert.ThrowsAny<Exception>(() => User("acme", "bob"));
        Assert.True(_proxy.DoesSamAccountNameExist("bob"));
        Assert.False(_proxy.DoesSamAccountNameExistInOrg("bob", "OU=acme," + RootOu));
        Assert.ThrowsAny<Exception>(() => _proxy.GetUserGeneralSettings("bob", "acme"));
        Assert.ThrowsAny<Exception>(() => _proxy.DeleteUser("bob", "acme"));
        Assert.Equal("BOB", _proxy.GetUserGeneralSettings("bob", "globex").DisplayName);

        // Removing an organization removes what its OU holds, and nothing of the other.
        _proxy.DeleteOrganization("globex");
        Assert.False(_proxy.OrganizationExists("globex"));
        Assert.False(_proxy.DoesSamAccountNameExist("bob"));
        Assert.True(_proxy.OrganizationExists("acme"));
    }
}
