using System.Management.Automation;
using System.Management.Automation.Runspaces;
using NodaTime;
using TalleRex.Core.Providers.MicrosoftOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ExchangeOnlineServices.Enums;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.MicrosoftOnline;

public class ExchangeOnlineServiceSupportTests
{
    private sealed class RecordingExecutor : RunspaceExecutorBase
    {
        public ResultObject Seen;
        public override IEnumerable<PSObject> Execute(string command, ResultObject result = null) => throw new InvalidOperationException();
        public override IEnumerable<PSObject> Execute(Command command, ResultObject result = null)
        {
            Seen = result;
            return [new PSObject("done")];
        }
    }

    private sealed class PlainRunspaceCache() : RunspaceCacheTemplate(SystemClock.Instance)
    {
        protected override void DisconnectAction(CachedRunspace cachedRunspace) { }
    }

    [Fact]
    public void ParametersFromObject_UseCmdletNamesAndSkipUnsetValues()
    {
        var command = new EoRunspaceCommand("New-MailContact");
        command.AddParametersFromObject(new ExchangeOnlineCreateContact { Name = "Ann", Email = "ann@example.org" });
        command.AddParametersFromObject(new ExchangeOnlineCreateContact { Name = "Bob" });

        var parameters = command.Command.Parameters.Select(p => (p.Name, p.Value)).ToArray();
        Assert.Equal([("Name", (object)"Ann"), ("ExternalEmailAddress", "ann@example.org"), ("Name", "Bob")], parameters);
    }

    [Fact]
    public void ExecuteWithResult_HandsTheResultObjectToTheCommand()
    {
        var executor = new RecordingExecutor();
        var result = new ResultObject();

        var output = executor.Execute(new EoRunspaceCommand("Get-RMSTemplate"), result);

        Assert.Same(result, executor.Seen);
        Assert.Equal("done", output.Single().BaseObject);
    }

    [Fact]
    public void DistributionGroupRows_TakeTheirAddressFromPrimarySmtpAddress()
    {
        var pso = new PSObject();
        pso.Properties.Add(new PSNoteProperty("Name", "sales"));
        pso.Properties.Add(new PSNoteProperty("PrimarySMTPAddress", "sales@example.org"));

        var row = new[] { pso }.ConvertToList<ExchangeOnlineDistributionGroupTableItem>().Single();

        Assert.Equal(("sales", "sales@example.org"), (row.Name, row.EmailAddress));
    }

    [Fact]
    public void GetEnum_FallsBackWhenTheValueNamesNoMember()
    {
        var pso = new PSObject();
        pso.Properties.Add(new PSNoteProperty("UseMapiRichTextFormat", "Always"));
        pso.Properties.Add(new PSNoteProperty("Other", "bogus"));

        Assert.Equal(UseMapiRichTextFormats.Always,
            pso.GetEnum("UseMapiRichTextFormat", UseMapiRichTextFormats.UseDefaultSettings));
        Assert.Equal(UseMapiRichTextFormats.UseDefaultSettings,
            pso.GetEnum("Other", UseMapiRichTextFormats.UseDefaultSettings));
    }

    [Fact]
    public void GetCachedRunspace_FailedReplacementLeavesNoDisposedEntryCached()
    {
        using var cache = new PlainRunspaceCache();
        // An entry without a runspace is not reusable, so the next lookup replaces it.
        cache.GetCachedRunspace("contoso", false, _ => null!);

        Assert.Throws<InvalidOperationException>(() =>
            cache.GetCachedRunspace("contoso", false, _ => throw new InvalidOperationException("sign-in failed")));

        Assert.Equal(0, cache.CacheCount);
    }
}
