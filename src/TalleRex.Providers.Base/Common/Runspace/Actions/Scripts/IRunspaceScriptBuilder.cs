using System.Linq.Expressions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;

namespace TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;

/// <summary>
/// Builds a script line: a cmdlet with its parameters, optionally piped on to Select-Object and
/// further commands; its results are read as T.
/// </summary>
public interface IRunspaceScriptBuilder<T> : IRunspaceAction<T>
{
    string Script { get; }

    IRunspaceScriptBuilder<T> AddParameter(string name, object value);

    IRunspaceScriptBuilder<T> AddParameter<TProperty>(Expression<Func<T, TProperty>> property, object value);

    IRunspaceScriptBuilder<T> AddParameterWithoutValue(string name);

    IRunspaceScriptBuilder<T> AddConfirm();

    IRunspaceScriptBuilder<T> AddForce();

    IRunspaceScriptBuilder<T> IncludeProperty<TProperty>(Expression<Func<T, TProperty>> property, RunspacePropertyIncluderBase includer);

    IRunspaceScriptBuilder<object> Select(string property);

    IRunspaceScriptBuilder<object> Select<TProperty>(Expression<Func<T, TProperty>> property);

    IRunspaceScriptBuilder<T> AddOnResultCommand(string command);
}
