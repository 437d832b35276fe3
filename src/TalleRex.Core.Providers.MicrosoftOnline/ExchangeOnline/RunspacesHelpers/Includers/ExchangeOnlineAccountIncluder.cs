/*
 * Resolves a value to an Exchange Online recipient for the includer base class. GetSingle turns
 * the value into text, runs Get-Recipient with that text as the identity through the injected
 * executor, and returns the first ExchangeOnlineAccount result, or null when the command returns
 * nothing.
 */
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.Includers;

public class ExchangeOnlineAccountIncluder : RunspacePropertyIncluderBase
{
    private readonly IRunspaceExecutor _executor;

    public ExchangeOnlineAccountIncluder(IRunspaceExecutor executor)
    {
        _executor = executor;
    }

    protected override object? GetSingle(object value)
    {
        IRunspaceCommandBuilder<object>? action = new EoRunspaceCommand("Get-Recipient").AddIdentity(value.ToString());
        return _executor.Execute<ExchangeOnlineAccount>(action).FirstOrDefault();
    }
}
