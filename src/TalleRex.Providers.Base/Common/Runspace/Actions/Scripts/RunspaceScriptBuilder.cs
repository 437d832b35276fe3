using System.Collections;
using System.Linq.Expressions;
using System.Management.Automation;
using System.Text;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;

namespace TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;

/// <summary>
/// A script line built as text. A value that is already a PowerShell expression (a script block
/// "{...}", "@{...}" / "@(...)", "(...)" or a "$" variable) goes in as written, as the callers
/// build filters and hashtables themselves; any other text is single-quoted. Select expands the
/// chosen property, so a following command (e.g. Get-Recipient) receives its values.
/// </summary>
public class RunspaceScriptBuilder<T> : IRunspaceScriptBuilder<T>
{
    private readonly StringBuilder _script;
    private readonly Dictionary<string, RunspacePropertyIncluderBase> _includers;

    public RunspaceScriptBuilder(string command)
        : this(new StringBuilder(command), new Dictionary<string, RunspacePropertyIncluderBase>())
    {
    }

    private RunspaceScriptBuilder(StringBuilder script, Dictionary<string, RunspacePropertyIncluderBase> includers)
    {
        _script = script;
        _includers = includers;
    }

    public string Script => _script.ToString();

    public IReadOnlyDictionary<string, RunspacePropertyIncluderBase> Includers => _includers;

    public IRunspaceScriptBuilder<T> AddParameter(string name, object value)
    {
        _script.Append(" -").Append(name).Append(' ').Append(FormatValue(value));
        return this;
    }

    public IRunspaceScriptBuilder<T> AddParameter<TProperty>(Expression<Func<T, TProperty>> property, object value)
    {
        return AddParameter(PropertyName.Of(property), value);
    }

    public IRunspaceScriptBuilder<T> AddParameterWithoutValue(string name)
    {
        _script.Append(" -").Append(name);
        return this;
    }

    public IRunspaceScriptBuilder<T> AddConfirm()
    {
        _script.Append(" -Confirm:$false");
        return this;
    }

    public IRunspaceScriptBuilder<T> AddForce()
    {
        return AddParameterWithoutValue("Force");
    }

    public IRunspaceScriptBuilder<T> IncludeProperty<TProperty>(Expression<Func<T, TProperty>> property, RunspacePropertyIncluderBase includer)
    {
        _includers[PropertyName.Of(property)] = includer;
        return this;
    }

    public IRunspaceScriptBuilder<object> Select(string property)
    {
        _script.Append(" | Select-Object -ExpandProperty ").Append(property);
        return new RunspaceScriptBuilder<object>(_script, new Dictionary<string, RunspacePropertyIncluderBase>());
    }

    public IRunspaceScriptBuilder<object> Select<TProperty>(Expression<Func<T, TProperty>> property)
    {
        return Select(PropertyName.Of(property));
    }

    public IRunspaceScriptBuilder<T> AddOnResultCommand(string command)
    {
        _script.Append(" | ").Append(command);
        return this;
    }

    public IEnumerable<PSObject> Run(IRunspaceExecutor executor)
    {
        return executor.Execute(Script);
    }

    /// <summary>
    /// null is $null, a bool $true/$false, a list a comma-separated list of its quoted items.
    /// </summary>
    public static string FormatValue(object value)
    {
        switch (value)
        {
            case null:
                return "$null";
            case bool b:
                return b ? "$true" : "$false";
            case string s when s.StartsWith('{') || s.StartsWith("@{") || s.StartsWith("@(") || s.StartsWith('(') || s.StartsWith('$'):
                return s;
            case string s:
                return Quote(s);
            case IEnumerable items:
                return string.Join(",", items.Cast<object>().Select(FormatValue));
            default:
                return Quote(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    private static string Quote(string text) => "'" + text.Replace("'", "''") + "'";
}
