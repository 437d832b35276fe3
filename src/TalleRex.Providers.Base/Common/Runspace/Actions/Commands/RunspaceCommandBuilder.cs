using System.Linq.Expressions;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using TalleRex.Providers.Base.Common.Attributes;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;

namespace TalleRex.Providers.Base.Common.Runspace.Actions.Commands;

/// <summary>
/// A cmdlet call built parameter by parameter. Values go to PowerShell as objects, so they need
/// no quoting; a switch is added without a value, and Confirm is turned off with $false.
/// </summary>
public class RunspaceCommandBuilder<T> : IRunspaceCommandBuilder<T>
{
    private readonly Dictionary<string, RunspacePropertyIncluderBase> _includers = new();

    public RunspaceCommandBuilder(string command)
    {
        Command = new Command(command);
    }

    public Command Command { get; }

    public IReadOnlyDictionary<string, RunspacePropertyIncluderBase> Includers => _includers;

    public IRunspaceCommandBuilder<T> AddParameter(string name, object value)
    {
        Command.Parameters.Add(name, value);
        return this;
    }

    public IRunspaceCommandBuilder<T> AddParameter<TProperty>(Expression<Func<T, TProperty>> property, object value)
    {
        return AddParameter(PropertyName.Of(property), value);
    }

    public IRunspaceCommandBuilder<T> AddParameter<TModel, TProperty>(Expression<Func<TModel, TProperty>> property, object value)
    {
        return AddParameter(PropertyName.Of(property), value);
    }

    public IRunspaceCommandBuilder<T> AddParametersFromObject(object source)
    {
        foreach (var property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead))
        {
            var value = property.GetValue(source);
            if (value == null)
                continue;

            AddParameter(property.GetCustomAttribute<PsObjectPropertyAttribute>()?.Name ?? property.Name, value);
        }

        return this;
    }

    public IRunspaceCommandBuilder<T> AddParameterWithoutValue(string name)
    {
        Command.Parameters.Add(name);
        return this;
    }

    public IRunspaceCommandBuilder<T> AddConfirm()
    {
        return AddParameter("Confirm", false);
    }

    public IRunspaceCommandBuilder<T> AddForce()
    {
        return AddParameterWithoutValue("Force");
    }

    public IRunspaceCommandBuilder<T> AddMakeDefault()
    {
        return AddParameterWithoutValue("MakeDefault");
    }

    public IRunspaceCommandBuilder<T> IncludeProperty<TProperty>(Expression<Func<T, TProperty>> property, RunspacePropertyIncluderBase includer)
    {
        _includers[PropertyName.Of(property)] = includer;
        return this;
    }

    public IEnumerable<PSObject> Run(IRunspaceExecutor executor)
    {
        return executor.Execute(Command);
    }
}
