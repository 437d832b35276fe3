using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Code.DnsServers.External;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esMcpServers and esPublicSuffixList reach their service through esMcpServersController /
/// esPublicSuffixListController.
/// </summary>
public class McpServersAndPublicSuffixListDelegationTests
{
    [Fact]
    public async Task Effective_mcp_servers_of_an_organization_user_come_from_the_service()
    {
        var service = new FakeMcpServers();

        var servers = await new esMcpServers(service, null!).GetEffectiveMcpServersAsync(42);

        Assert.Equal(42, service.OrganizationUserId);
        Assert.Equal(["tickets"], servers.Select(s => s.Name));
    }

    [Fact]
    public async Task Saving_organization_mcp_servers_hands_the_service_a_list_and_null_stops_before_it()
    {
        var service = new FakeMcpServers();
        var mcp = new esMcpServers(service, null!);

        await mcp.SaveOrganizationMcpServersAsync(5, [new McpServerPolicyItem { Name = "a" }, new McpServerPolicyItem { Name = "b" }]);
        Assert.Equal(["a", "b"], service.Saved.Select(s => s.Name));

        service.Saved = null;
        await Assert.ThrowsAsync<ArgumentNullException>(() => mcp.SaveOrganizationMcpServersAsync(5, null!));
        Assert.Null(service.Saved);
    }

    [Fact]
    public async Task Local_suffix_additions_are_validated_by_the_public_suffix_list()
    {
        var list = new FakeSuffixList();

        var problems = await new esPublicSuffixList(list, null!, new()).ValidatePublicSuffixLocalAdditionsAsync("*.bad\nok.example");

        Assert.Equal("*.bad\nok.example", list.Additions);
        Assert.Equal(["*.bad"], problems);
    }

    private class FakeMcpServers : IMcpServersController
    {
        public int OrganizationUserId;
        public List<McpServerPolicyItem> Saved;

        public Task<List<McpServerPolicyItem>> GetEffectiveMcpServers(int organizationUserId)
        {
            OrganizationUserId = organizationUserId;
            return Task.FromResult(new List<McpServerPolicyItem> { new() { Name = "tickets" } });
        }

        public Task SaveOrganizationMcpServers(int organizationUserId, List<McpServerPolicyItem> servers)
        {
            Saved = servers;
            return Task.CompletedTask;
        }

        public Task<McpServerPolicyItem> AddMcpServer(int userId, McpServerPolicyItem server) => Task.FromResult(server);
        public Task UpdateMcpServer(int userId, McpServerPolicyItem server) => Task.CompletedTask;
        public Task DeleteMcpServer(int userId, int mcpServerId) => Task.CompletedTask;
        public Task<McpServerPolicyItem> GetMcpServer(int userId, int mcpServerId) => Task.FromResult<McpServerPolicyItem>(null);
        public Task<List<McpServerPolicyItem>> GetMcpServers(int userId) => Task.FromResult(new List<McpServerPolicyItem>());
        public Task<List<McpServerPolicyItem>> GetOrganizationMcpServers(int organizationUserId) => Task.FromResult(new List<McpServerPolicyItem>());
    }

    private class FakeSuffixList : IPublicSuffixList
    {
        public string Additions;

        public List<string> ValidatePublicSuffixLocalAdditions(string additions)
        {
            Additions = additions;
            return additions.Split('\n').Where(a => a.StartsWith("*")).ToList();
        }

        public PublicSuffixListInfo GetPublicSuffixListInfo() => new();
        public Task<PublicSuffixSyncResult> SyncPublicSuffixList() => Task.FromResult(new PublicSuffixSyncResult());
    }
}
