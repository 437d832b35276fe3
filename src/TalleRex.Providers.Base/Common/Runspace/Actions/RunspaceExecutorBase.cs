using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.Common.Runspace.Actions;

/// <summary>
/// Runs builders through the two Execute methods that a runspace host implements, and reads
/// their output as typed results.
/// </summary>
public abstract class RunspaceExecutorBase : IRunspaceExecutor
{
    public abstract IEnumerable<PSObject> Execute(string command, ResultObject result = null);

    public abstract IEnumerable<PSObject> Execute(Command command, ResultObject result = null);

    /// <summary>
    /// An untyped action (a builder of object) gives the output objects as they are, so that
    /// callers can read their properties.
    /// </summary>
    public IEnumerable<PSObject> Execute(IRunspaceAction<object> action)
    {
        return action.Run(this).ToList();
    }

    public IEnumerable<T> Execute<T>(IRunspaceAction<T> action)
    {
        return Execute<T>((IRunspaceAction)action);
    }

    public IEnumerable<TResult> Execute<TResult>(IRunspaceAction action)
    {
        return action.Run(this)
            .Select(o => RunspaceExtensions.ConvertTo<TResult>(o, action.Includers))
            .ToList();
    }
}
