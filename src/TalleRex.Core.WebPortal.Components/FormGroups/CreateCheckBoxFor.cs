namespace TalleRex.Core.WebPortal.Components.FormGroups;

/// <summary>
/// The Teams messaging policy editor's markup names CheckBoxFor by the name of Razor's type-inference helper for it
/// (CreateCheckBoxFor, with TValue): it is CheckBoxFor.
/// </summary>
public class CreateCheckBoxFor<TValue> : CheckBoxFor<TValue>
{
}
