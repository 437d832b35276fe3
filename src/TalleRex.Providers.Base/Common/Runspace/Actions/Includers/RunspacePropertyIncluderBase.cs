using System.Collections;

namespace TalleRex.Providers.Base.Common.Runspace.Actions.Includers;

/// <summary>
/// Replaces a property read from PowerShell output (a reference such as an identity) with the
/// full object it refers to: GetSingle looks one up; a collection is looked up item by item and
/// items that resolve to nothing are dropped.
/// </summary>
public abstract class RunspacePropertyIncluderBase
{
    protected abstract object GetSingle(object value);

    public object Include(object value)
    {
        if (value is System.Management.Automation.PSObject pso)
            value = pso.BaseObject;
        if (value is IEnumerable items && value is not string)
        {
            return items.Cast<object>()
                .Where(i => i != null)
                .Select(GetSingle)
                .Where(i => i != null)
                .ToList();
        }

        return GetSingle(value);
    }
}
