namespace TalleRex.Core.WebPortal.Components.FormControls.DateInput;

/// <summary>
/// What a date input edits.
/// </summary>
public enum DateInputType
{
    Date,
    DateTime,
    Time
}
