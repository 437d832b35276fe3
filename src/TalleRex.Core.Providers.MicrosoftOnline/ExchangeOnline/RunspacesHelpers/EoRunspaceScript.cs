/*
 * Script-text counterpart of EoRunspaceCommand: it adds an Identity shortcut to the generic script
 * builder, and the non-generic class uses object results.
 */
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

public class EoRunspaceScript<T> : RunspaceScriptBuilder<T>
{
    public EoRunspaceScript(string command) : base(command)
    {
    }

    public IRunspaceScriptBuilder<T> AddIdentity(string identity)
    {
        AddParameter("Identity", identity);
        return this;
    }
}

public class EoRunspaceScript : EoRunspaceScript<object>
{
    public EoRunspaceScript(string command) : base(command)
    {
    }
}
