/*
 * Runs Exchange Online journaling cmdlets through a runspace executor opened from the given
 * credentials. Each method builds a command naming a cmdlet, executes it, and disposes the
 * executor when its using block ends, so every call opens its own session. The journal rule
 * queries attach an includer built on that same executor to fill in each rule's Recipient.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.Includers;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
  public abstract partial class ExchangeOnlineService
  {
    public ExchangeOnlineTransportConfig GetTransportConfig(ExchangeOnlineCredentials credentials)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        var command = new EoRunspaceCommand("Get-TransportConfig");

        // First throws if the cmdlet returns nothing, rather than returning null.
        return executor.Execute<ExchangeOnlineTransportConfig>(command)
          .First();
      }
    }

    public void SetAlternateJournalingAddress(ExchangeOnlineCredentials credentials, ExchangeOnlineAccount account)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        // Sets the address that journaling non-delivery reports go to, taken from the account's
        // primary email address.
        var command = new EoRunspaceCommand<ExchangeOnlineTransportConfig>("Set-TransportConfig")
          .AddParameter(x => x.JournalingReportNdrTo, account.PrimaryEmailAddress);

        executor.Execute(command);
      }
    }

    public List<ExchangeOnlineJournalingRule> GetJournalingRules(ExchangeOnlineCredentials credentials)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        var command = new EoRunspaceCommand<ExchangeOnlineJournalingRule>("Get-JournalRule")
          .IncludeProperty(x => x.Recipient, new ExchangeOnlineAccountIncluder(executor));

        // ToList runs before the using block ends, so enumeration finishes while the executor,
        // which the includer also holds, is still open.
        return executor.Execute(command)
          .ToList();
      }
    }

    public ExchangeOnlineJournalingRule GetJournalingRule(ExchangeOnlineCredentials credentials, string identity)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        var command = new EoRunspaceCommand<ExchangeOnlineJournalingRule>("Get-JournalRule")
          .AddIdentity(identity)
          .IncludeProperty(x => x.Recipient, new ExchangeOnlineAccountIncluder(executor));

        // FirstOrDefault yields null when no rule matches the identity.
        return executor.Execute(command)
          .FirstOrDefault();
      }
    }
  }
}
