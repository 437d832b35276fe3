/*
 * Resolves a value to an Exchange Online retention policy tag for the includer base class.
 * GetSingle runs Get-RetentionPolicyTag with the value's text as the identity through the injected
 * executor, and returns the first ExchangeOnlineRetentionPolicyTag, or null when the command
 * returns nothing.
 */
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.Includers;

public class TagsIncluder : RunspacePropertyIncluderBase
{
    private readonly IRunspaceExecutor _executor;

    public TagsIncluder(IRunspaceExecutor executor)
    {
        _executor = executor;
    }

    protected override object GetSingle(object value)
    {
        IRunspaceCommandBuilder<object> action = new EoRunspaceCommand("Get-RetentionPolicyTag").AddIdentity(value.ToString());
        return _executor.Execute<ExchangeOnlineRetentionPolicyTag>(action).FirstOrDefault();
    }
}
