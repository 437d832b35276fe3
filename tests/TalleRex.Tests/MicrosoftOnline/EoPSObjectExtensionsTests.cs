using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.MicrosoftOnline;

/// <summary>Typed reads of Exchange Online cmdlet output and the untyped executor path.</summary>
public class EoPSObjectExtensionsTests
{
    private static PSObject Output(params (string Name, object Value)[] properties)
    {
        var pso = new PSObject();
        foreach (var (name, value) in properties)
            pso.Properties.Add(new PSNoteProperty(name, value));
        return pso;
    }

    [Fact]
    public void NullableEnum_ParsesNamesIgnoringCaseAndGivesNullForUnknownOrMissing()
    {
        var pso = Output(("Mode", "auditandnotify"), ("Other", "Bogus"));

        Assert.Equal(ExchangeOnlineTransportRuleModeEnum.AuditAndNotify, pso.GetNullableEnum<ExchangeOnlineTransportRuleModeEnum>("Mode"));
        Assert.Null(pso.GetNullableEnum<ExchangeOnlineTransportRuleModeEnum>("Other"));
        Assert.Null(pso.GetNullableEnum<ExchangeOnlineTransportRuleModeEnum>("Missing"));
    }

    [Fact]
    public void TypedReads_ConvertTextAndDefaultWhenMissing()
    {
        var pso = Output(("Enabled", "True"), ("Priority", "3"), ("Name", new PSObject("rule")));

        Assert.True(pso.GetBool("Enabled"));
        Assert.Equal(3, pso.GetInt("Priority"));
        Assert.Equal("rule", pso.GetString("Name"));
        Assert.False(pso.GetBool("Missing"));
        Assert.Null(pso.GetNullableInt("Missing"));
    }

    [Fact]
    public void FillProperties_SetsOnlyPropertiesTheOutputHas()
    {
        var usage = new ExchangeOnlineMailboxUsage { MailboxName = "kept", StorageUsageSize = "old" };

        Output(("StorageUsageSize", "1 GB"), ("MailboxName", null)).FillProperties(usage);

        Assert.Equal("1 GB", usage.StorageUsageSize);
        Assert.Equal("kept", usage.MailboxName);
    }

    private sealed class CommandExecutor(PSObject output) : RunspaceExecutorBase
    {
        public Command Last;
        public override IEnumerable<PSObject> Execute(string command, ResultObject result = null) => throw new InvalidOperationException();
        public override IEnumerable<PSObject> Execute(Command command, ResultObject result = null)
        {
            Last = command;
            return [output];
        }
    }

    [Fact]
    public void UntypedCommand_GivesTheOutputObjectsThemselves()
    {
        var pso = Output(("Name", "r1"));
        var executor = new CommandExecutor(pso);

        IEnumerable<PSObject> results = executor.Execute(new EoRunspaceCommand("Get-TransportRule"));

        Assert.Same(pso, results.Single());
        Assert.Equal("Get-TransportRule", executor.Last.CommandText);
    }
}
