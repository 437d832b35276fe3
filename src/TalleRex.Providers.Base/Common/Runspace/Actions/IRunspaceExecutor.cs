using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.Common.Runspace.Actions;

/// <summary>
/// Runs commands and scripts in a runspace. With a ResultObject, errors are collected there;
/// without one, they are thrown.
/// </summary>
public interface IRunspaceExecutor
{
    IEnumerable<PSObject> Execute(string command, ResultObject result = null);

    IEnumerable<PSObject> Execute(Command command, ResultObject result = null);

    IEnumerable<PSObject> Execute(IRunspaceAction<object> action);

    IEnumerable<T> Execute<T>(IRunspaceAction<T> action);

    IEnumerable<TResult> Execute<TResult>(IRunspaceAction action);

    /// <summary>
    /// Runs an action and gives its output objects; with a ResultObject its errors are collected there.
    /// </summary>
    IEnumerable<PSObject> Execute(IRunspaceAction action, ResultObject result);
}
