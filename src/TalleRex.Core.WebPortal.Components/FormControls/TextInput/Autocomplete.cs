namespace TalleRex.Core.WebPortal.Components.FormControls.TextInput;

/// <summary>
/// The autocomplete behaviour asked of an input.
/// </summary>
public enum Autocomplete
{
    On,
    Off,
    NewPassword,
    OneTimeCode,
    Disable,
    Email,
    Username
}
