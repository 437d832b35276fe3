using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.MicrosoftOnline;

public class RunspaceBuilderTests
{
    [Fact]
    public void Script_QuotesTextKeepsExpressionsAndPipesExpandedProperty()
    {
        var script = new EoRunspaceScript("Get-RecipientPermission")
            .AddIdentity("O'Hara Group")
            .AddParameter("Filter", "{Name -eq 'x'}")
            .AddConfirm()
            .Select("Trustee")
            .AddOnResultCommand("Get-Recipient");

        Assert.Equal("Get-RecipientPermission -Identity 'O''Hara Group' -Filter {Name -eq 'x'} -Confirm:$false"
                     + " | Select-Object -ExpandProperty Trustee | Get-Recipient", script.Script);
    }

    [Fact]
    public void Command_AddsTypedParametersAndSwitches()
    {
        var builder = new EoRunspaceCommand("Set-Mailbox");
        builder.AddIdentity("a@example.org").AddConfirm().AddForce();

        var parameters = builder.Command.Parameters;
        Assert.Equal(("Identity", (object)"a@example.org"), (parameters[0].Name, parameters[0].Value));
        Assert.Equal(false, parameters[1].Value);
        Assert.Equal("Force", parameters[2].Name);
        Assert.Null(parameters[2].Value);
    }

    [Fact]
    public void ConvertToList_ReadsAttributeNamesAndPowerShellConversions()
    {
        var id = Guid.NewGuid();
        var pso = new PSObject();
        pso.Properties.Add(new PSNoteProperty("ConnectionId", id.ToString()));
        pso.Properties.Add(new PSNoteProperty("TenantID", "t1"));
        pso.Properties.Add(new PSNoteProperty("CertificateAuthentication", "True"));

        var info = new[] { pso }.ConvertToList<ConnectionInformation>().Single();

        Assert.Equal(id, info.ConnectionId);
        Assert.Equal("t1", info.TenantId);
        Assert.True(info.CertificateAuthentication);
        Assert.Null(info.TokenStatus);
    }

    private sealed class Group
    {
        public string Name { get; set; }
        public List<string> Members { get; set; }
    }

    // Resolves identities to upper case; "gone" resolves to nothing.
    private sealed class UpperIncluder : RunspacePropertyIncluderBase
    {
        protected override object GetSingle(object value) => value.ToString() == "gone" ? null : value.ToString()!.ToUpperInvariant();
    }

    private sealed class ScriptExecutor(PSObject output) : RunspaceExecutorBase
    {
        public string LastScript;
        public override IEnumerable<PSObject> Execute(string command, ResultObject result = null)
        {
            LastScript = command;
            return [output];
        }
        public override IEnumerable<PSObject> Execute(Command command, ResultObject result = null) => throw new InvalidOperationException();
    }

    [Fact]
    public void Execute_RunsScriptAndResolvesIncludedPropertiesDroppingUnresolved()
    {
        var pso = new PSObject();
        pso.Properties.Add(new PSNoteProperty("Name", "g"));
        pso.Properties.Add(new PSNoteProperty("Members", new object[] { "a", "gone", "b" }));
        var executor = new ScriptExecutor(pso);

        var group = executor.Execute(new EoRunspaceScript<Group>("Get-DistributionGroup")
            .IncludeProperty(x => x.Members, new UpperIncluder())).Single();

        Assert.Equal("Get-DistributionGroup", executor.LastScript);
        Assert.Equal(["A", "B"], group.Members);
    }
}
