using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;

namespace TalleRex.Tests.Connectors;

public class ConnectorRegistryTests
{
    /// <summary>A connector that answers from fixed data; assign fails for users named in <c>refuse</c>.</summary>
    private sealed class FakeConnector(string key, string name, params string[] refuse) : ISaaSConnector
    {
        public string ConnectorKey => key;
        public string DisplayName => name;
        public ConnectorCapabilities Capabilities => ConnectorCapabilities.Inventory;
        public Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection c, CancellationToken ct = default) => Task.FromResult(ConnectorActionResult.Ok());
        public Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(ConnectorConnection c, CancellationToken ct = default) => Task.FromResult<IReadOnlyList<ConnectorLicense>>([]);
        public Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(ConnectorConnection c, CancellationToken ct = default) => Task.FromResult<IReadOnlyList<ConnectorUserLicense>>([]);
        public Task<ConnectorActionResult> ProvisionUserAsync(ConnectorConnection c, ProvisionRequest r, CancellationToken ct = default) => Task.FromResult(ConnectorActionResult.Ok());
        public Task<ConnectorActionResult> AssignLicenseAsync(ConnectorConnection c, string user, string sku, CancellationToken ct = default) =>
            Task.FromResult(refuse.Contains(user) ? ConnectorActionResult.Fail("refused " + user) : ConnectorActionResult.Ok());
        public Task<ConnectorActionResult> RevokeLicenseAsync(ConnectorConnection c, string user, string sku, CancellationToken ct = default) => Task.FromResult(ConnectorActionResult.Ok());
        public Task<ConnectorActionResult> SuspendUserAsync(ConnectorConnection c, string user, CancellationToken ct = default) => Task.FromResult(ConnectorActionResult.Ok());
        public Task<ConnectorActionResult> DeprovisionUserAsync(ConnectorConnection c, string user, ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg, CancellationToken ct = default) => Task.FromResult(ConnectorActionResult.Ok());
    }

    [Fact]
    public void Get_ignores_case_and_a_later_connector_replaces_an_earlier_one()
    {
        var later = new FakeConnector("zoom", "Zoom 2");
        var registry = new ConnectorRegistry([new FakeConnector("Zoom", "Zoom 1"), later]);

        Assert.Same(later, registry.Get("ZOOM"));
        Assert.Single(registry.All);
    }

    [Fact]
    public void Get_of_an_unknown_or_null_key_throws_ConnectorNotFoundException()
    {
        var registry = new ConnectorRegistry([new FakeConnector("Slack", "Slack")]);

        Assert.Equal("Adobe", Assert.Throws<ConnectorNotFoundException>(() => registry.Get("Adobe")).ConnectorKey);
        Assert.Equal("", Assert.Throws<ConnectorNotFoundException>(() => registry.Get(null!)).ConnectorKey);
        Assert.False(registry.TryGet(null!, out _));
    }

    [Fact]
    public void Describe_sorts_by_display_name_ignoring_case()
    {
        var registry = new ConnectorRegistry(
            [new FakeConnector("z", "zoom"), new FakeConnector("a", "Slack"), new FakeConnector("k", "adobe")]);

        Assert.Equal(["adobe", "Slack", "zoom"], registry.Describe().Select(d => d.DisplayName));
    }

    [Fact]
    public async Task SetLicenseBulkAsync_by_default_goes_on_past_a_refused_user_and_keeps_input_order()
    {
        ISaaSConnector connector = new FakeConnector("k", "K", "b@x.test");

        var results = await connector.SetLicenseBulkAsync(new ConnectorConnection(), ["a@x.test", "b@x.test", "c@x.test"], "SKU", assign: true);

        Assert.Equal(["a@x.test", "b@x.test", "c@x.test"], results.Select(r => r.User));
        Assert.Equal([true, false, true], results.Select(r => r.Success));
        Assert.Equal("refused b@x.test", results[1].Message);
    }
}
