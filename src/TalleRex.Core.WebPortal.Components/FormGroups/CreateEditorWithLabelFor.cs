namespace TalleRex.Core.WebPortal.Components.FormGroups;

/// <summary>
/// The Teams messaging policy editor's markup names EditorWithLabelFor by the name of Razor's type-inference helper for it
/// (CreateEditorWithLabelFor, with TValue): it is EditorWithLabelFor.
/// </summary>
public class CreateEditorWithLabelFor<TValue> : EditorWithLabelFor<TValue>
{
}
