using System.Linq.Expressions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;

namespace TalleRex.Providers.Base.Common.Runspace.Actions.Commands;

/// <summary>
/// Builds one cmdlet call with typed parameters (a PowerShell Command); its results are read as T.
/// </summary>
public interface IRunspaceCommandBuilder<T> : IRunspaceAction<T>
{
    IRunspaceCommandBuilder<T> AddParameter(string name, object value);

    IRunspaceCommandBuilder<T> AddParameter<TProperty>(Expression<Func<T, TProperty>> property, object value);

    IRunspaceCommandBuilder<T> AddParameter<TModel, TProperty>(Expression<Func<TModel, TProperty>> property, object value);

    IRunspaceCommandBuilder<T> AddParameterWithoutValue(string name);

    /// <summary>
    /// Adds each public property of the object that has a value as a parameter of the same name
    /// (or the name its PsObjectProperty attribute gives).
    /// </summary>
    IRunspaceCommandBuilder<T> AddParametersFromObject(object source);

    IRunspaceCommandBuilder<T> AddConfirm();

    IRunspaceCommandBuilder<T> AddForce();

    IRunspaceCommandBuilder<T> AddMakeDefault();

    IRunspaceCommandBuilder<T> IncludeProperty<TProperty>(Expression<Func<T, TProperty>> property, RunspacePropertyIncluderBase includer);
}
