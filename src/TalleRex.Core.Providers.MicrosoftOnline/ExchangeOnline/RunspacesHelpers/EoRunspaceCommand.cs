/*
 * Adds an Identity shortcut to the generic runspace command builder; the non-generic class fixes
 * the result type to object.
 */
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

public class EoRunspaceCommand<T> : RunspaceCommandBuilder<T>
{
    public EoRunspaceCommand(string command) : base(command)
    {
    }

    public IRunspaceCommandBuilder<T> AddIdentity(string identity)
    {
        // Returns the same builder so further calls can chain.
        AddParameter("Identity", identity);
        return this;
    }
}

public class EoRunspaceCommand : EoRunspaceCommand<object>
{
    public EoRunspaceCommand(string command) : base(command)
    {
    }
}
