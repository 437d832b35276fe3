namespace TalleRex.Core.WebPortal.Components.FormControls.Select2;

/// <summary>
/// Base class used by the <see cref="Select2{TItem,TValue}"/>.
/// </summary>
public abstract class Select2ItemBase
{
    /// <summary>
    /// Type of item.
    /// </summary>
    public abstract string Type { get; }
}
