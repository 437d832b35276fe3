using System.Management.Automation.Runspaces;
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.HostedSolution;

namespace TalleRex.Tests.Exchange;

/// <summary>ExchangeSE's rules that hold before any Exchange server is contacted.</summary>
public class ExchangeSETests
{
    private static ExchangeSE Provider(params string[] settings)
    {
        var provider = new ExchangeSE(new ConfigurationBuilder().Build(), new HttpContextAccessor());
        provider.SetSettings(settings);
        return provider;
    }

    [Fact]
    public void Sbr_agent_is_not_looked_up_without_a_powershell_url()
    {
        Assert.Null(Provider("RootOU=Hosting").GetSbrTransportAgent());
    }

    [Fact]
    public void Mailbox_rule_update_reports_a_missing_endpoint_in_its_result()
    {
        var result = Provider().UpdateMailboxRule("org1", "user@example.com", new ExchangeMailboxRule { MailboxRuleName = "r" }, "r");

        Assert.False(result.IsSuccess);
        Assert.Contains(result.ErrorCodes, e => e.Contains("No Exchange PowerShell url is configured"));
    }

    /// <summary>Undoes transaction steps in the runspace it is given, with a set domain controller.</summary>
    private sealed class RollbackProvider : ExchangeSE
    {
        public RollbackProvider() : base(new ConfigurationBuilder().Build(), new HttpContextAccessor()) =>
            // A domain controller already known is not looked up in the directory.
            typeof(ExchangeSE).GetField("_primaryDomainController", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(this, "dc1");

        public void Rollback(TransactionAction action, Runspace runspace) => RollbackAction(action, runspace, runspace);
    }

    [Fact]
    public void Rolling_back_an_added_folder_permission_removes_it()
    {
        using var runspace = RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault2());
        runspace.Open();
        using (var define = runspace.CreatePipeline(
            "function global:Add-MailboxFolderPermission { $global:called = 'Add' }; function global:Remove-MailboxFolderPermission { $global:called = 'Remove' }"))
            define.Invoke();

        new RollbackProvider().Rollback(new TransactionAction
        {
            ActionType = TransactionAction.TransactionActionTypes.AddMailboxFolderPermission,
            Id = @"user@example.com:\Calendar",
            ExchangeAccount = new ExchangeAccount { AccountName = "other", PublicFolderPermission = "Reviewer" },
        }, runspace);

        Assert.Equal("Remove", runspace.SessionStateProxy.GetVariable("called"));
    }

    [Fact]
    public void Core_server_container_builds_the_exchange_providers()
    {
        var app = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server"]);
        using var scope = app.Services.CreateScope();

        Assert.NotNull(scope.ServiceProvider.GetService<Exchange2019>());
        Assert.NotNull(scope.ServiceProvider.GetService<ExchangeSE>());
    }
}
