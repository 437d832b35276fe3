using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Defer;
using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.ClientBuiltin.DependencyInjection;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.TicketBoardRouting;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

public class EsClientTests
{
    /// <summary>An interface double for the services that have no implementation yet.</summary>
    public class NoImplementation : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => null;
    }

    [Fact]
    public void AddEsClient_resolves_every_es_class_it_registers()
    {
        var services = new ServiceCollection().AddSingleton<Microsoft.Extensions.Configuration.IConfiguration>(
            new Microsoft.Extensions.Configuration.ConfigurationBuilder().Build()).AddEsClient();
        var esTypes = services.Select(d => d.ServiceType)
            .Where(t => t.Namespace == "TalleRex.EnterpriseServer.ClientBuiltin" && t.Name.StartsWith("es")).ToList();
        var missing = esTypes.SelectMany(t => t.GetConstructors().Single().GetParameters())
            .Select(p => p.ParameterType)
            .Where(t => t.IsInterface && services.All(d => d.ServiceType != t)).Distinct().ToList();
        var create = typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create), 2, Type.EmptyTypes)!;
        foreach (var iface in missing)
            services.AddSingleton(iface, create.MakeGenericMethod(iface, typeof(NoImplementation)).Invoke(null, null)!);

        using var provider = services.BuildServiceProvider(new ServiceProviderOptions { ValidateScopes = true });
        using var scope = provider.CreateScope();

        Assert.Contains(typeof(esConnectwiseTicketBoardRouting), esTypes);
        Assert.All(esTypes, t => Assert.NotNull(scope.ServiceProvider.GetRequiredService(t)));
        Assert.True(SecurityContext.IsWebDav);
        Assert.Same(scope.ServiceProvider.GetRequiredService<SecurityContext>(),
            scope.ServiceProvider.GetRequiredService<Defer<SecurityContext>>().Value);
    }

    private class RoutingService : IConnectwiseTicketBoardRoutingController
    {
        public readonly List<string> Calls = [];
        public readonly TicketBoardRoutingPolicy Policy = new();

        public Task<TicketBoardRoutingPolicy> GetBoardRoutingSettings(int userId) { Calls.Add($"get {userId}"); return Task.FromResult(Policy); }
        public Task AddRule(int userId, RoutingRule rule) { Calls.Add($"add {userId} {rule.Id}"); return Task.CompletedTask; }
        public Task UpdateRule(int userId, RoutingRule rule) { Calls.Add($"update {userId} {rule.Id}"); return Task.CompletedTask; }
        public Task DeleteRule(int userId, int ruleId) { Calls.Add($"delete {userId} {ruleId}"); return Task.CompletedTask; }
    }

    [Fact]
    public async Task Ticket_board_routing_calls_reach_the_service_through_its_controller()
    {
        var service = new RoutingService();
        var client = new esConnectwiseTicketBoardRouting(service);

        var policy = await client.GetBoardRoutingSettingsAsync(7);
        await client.AddRuleAsync(7, new RoutingRule { Id = 1 });
        await client.UpdateRuleAsync(7, new RoutingRule { Id = 2 });
        await client.DeleteRuleAsync(7, 3);

        Assert.Same(service.Policy, policy);
        Assert.Equal(["get 7", "add 7 1", "update 7 2", "delete 7 3"], service.Calls);
    }
}
