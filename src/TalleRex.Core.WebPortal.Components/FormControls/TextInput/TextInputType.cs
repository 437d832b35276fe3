namespace TalleRex.Core.WebPortal.Components.FormControls.TextInput;

/// <summary>
/// The type attribute of the text input.
/// </summary>
public enum TextInputType
{
    Text,
    Password
}
