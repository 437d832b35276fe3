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
    Primary = Submit,
    // The server security check page's back button (outside any form, so it submits nothing); its own value, so
    // that the name written for Button stays "button".
    Flat = 3
}
