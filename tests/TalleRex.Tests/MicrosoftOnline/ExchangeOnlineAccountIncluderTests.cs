using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.Includers;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.MicrosoftOnline;

public class ExchangeOnlineAccountIncluderTests
{
    // Answers Get-Recipient with one recipient for "known" and nothing otherwise.
    private sealed class RecipientExecutor : RunspaceExecutorBase
    {
        public List<Command> Commands { get; } = [];
        public override IEnumerable<PSObject> Execute(string command, ResultObject result = null) => throw new InvalidOperationException();
        public override IEnumerable<PSObject> Execute(Command command, ResultObject result = null)
        {
            Commands.Add(command);
            if ((string)command.Parameters.Single(p => p.Name == "Identity").Value != "known")
                return [];
            var recipient = new PSObject();
            recipient.Properties.Add(new PSNoteProperty("Id", "known"));
            recipient.Properties.Add(new PSNoteProperty("PrimarySmtpAddress", "known@example.org"));
            recipient.Properties.Add(new PSNoteProperty("RecipientType", "MailUniversalSecurityGroup"));
            recipient.Properties.Add(new PSNoteProperty("RecipientTypeDetails", "SharedMailbox"));
            return [recipient];
        }
    }

    [Fact]
    public void Include_ResolvesEachIdentityThroughGetRecipient_AndDropsUnknownOnes()
    {
        var executor = new RecipientExecutor();

        var accounts = (List<object>)new ExchangeOnlineAccountIncluder(executor).Include(new[] { "known", "gone" });

        var account = Assert.IsType<ExchangeOnlineAccount>(Assert.Single(accounts));
        Assert.Equal("known@example.org", account.PrimaryEmailAddress);
        Assert.Equal(ExchangeOnlineRecipientType.MailUniversalSecurityGroup, account.Type);
        Assert.Equal(ExchangeOnlineRecipientTypeDetails.SharedMailbox, account.TypeDetails);
        Assert.All(executor.Commands, c => Assert.Equal("Get-Recipient", c.CommandText));
        Assert.Equal(2, executor.Commands.Count);
    }
}
