using System.Management.Automation;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;

namespace TalleRex.Providers.Base.Common.Runspace.Actions;

/// <summary>
/// A command or script that an executor runs; Includers name the properties of the results that
/// are resolved through an includer.
/// </summary>
public interface IRunspaceAction
{
    IReadOnlyDictionary<string, RunspacePropertyIncluderBase> Includers { get; }

    IEnumerable<PSObject> Run(IRunspaceExecutor executor);
}

/// <summary>
/// An action whose results are read as T.
/// </summary>
public interface IRunspaceAction<T> : IRunspaceAction
{
}
