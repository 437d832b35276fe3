using System.Text.Json.Nodes;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.CoreServer;

/// <summary>An organization's password settings as its fine-grained password policy, through Core.Server's organization provider on the ActiveDirectory stand-in.</summary>
public partial class OrganizationProviderTests
{
    private JsonNode? Pso(string name) => JsonNode.Parse(File.ReadAllText(_data))!["Objects"]![$"cn={name},cn=password settings container,cn=system,dc=acme,dc=test"];

    [Fact]
    public void The_password_settings_are_the_organizations_policy_on_its_group_changed_refused_past_the_maximum_age_and_removed_when_off()
    {
        _proxy.CreateOrganization("acme");
        var settings = new OrganizationPasswordSettings { Enabled = true, MinimumLength = 8, PasswordComplexityEnabled = true, EnforcePasswordHistory = 5, MaxPasswordAge = 42, MinPasswordAge = 1 };
        _proxy.ApplyPasswordSettings("acme", settings);
        var pso = Pso("acme-pso")!;
        Assert.Equal((8, "42.00:00:00", "CN=acme,OU=acme," + RootOu), (pso["MinPasswordLength"]!.GetValue<int>(), pso["MaxPasswordAge"]!.GetValue<string>(), pso["AppliesTo"]![0]!.GetValue<string>()));

        settings.MinimumLength = 12;
        _proxy.ApplyPasswordSettings("acme", settings);
        Assert.Equal(12, Pso("acme-pso")!["MinPasswordLength"]!.GetValue<int>());

        // The directory refuses a minimum age that reaches the maximum; the policy stays as it was.
        settings.MinPasswordAge = 60;
        Assert.ThrowsAny<Exception>(() => _proxy.ApplyPasswordSettings("acme", settings));
        Assert.Equal("1.00:00:00", Pso("acme-pso")!["MinPasswordAge"]!.GetValue<string>());

        _proxy.ApplyPasswordSettings("acme", new OrganizationPasswordSettings { Enabled = false });
        Assert.Null(Pso("acme-pso"));
    }
}
