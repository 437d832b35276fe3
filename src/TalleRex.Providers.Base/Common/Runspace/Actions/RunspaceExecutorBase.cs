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

    public IEnumerable<PSObject> Execute(IRunspaceAction action, ResultObject result)
    {
        return action.Run(new CollectingExecutor(this, result)).ToList();
    }

    /// <summary>
    /// Passes the action's commands on to the executor with the ResultObject of the call.
    /// </summary>
    private sealed class CollectingExecutor : RunspaceExecutorBase
    {
        private readonly RunspaceExecutorBase _inner;
        private readonly ResultObject _result;

        public CollectingExecutor(RunspaceExecutorBase inner, ResultObject result)
        {
            _inner = inner;
            _result = result;
        }

        public override IEnumerable<PSObject> Execute(string command, ResultObject result = null)
        {
            return _inner.Execute(command, result ?? _result);
        }

        public override IEnumerable<PSObject> Execute(Command command, ResultObject result = null)
        {
            return _inner.Execute(command, result ?? _result);
        }
    }
}
