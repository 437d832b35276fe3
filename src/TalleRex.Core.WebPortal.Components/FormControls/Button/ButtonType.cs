namespace TalleRex.Core.WebPortal.Components.FormControls.Button;

/// <summary>
/// The type attribute of the button element (written in lower case).
/// </summary>
public enum ButtonType
{
    Button,
    Submit,
    Reset,
    // The primary (form-sending) button is the submit button.
    Primary = Submit
}
