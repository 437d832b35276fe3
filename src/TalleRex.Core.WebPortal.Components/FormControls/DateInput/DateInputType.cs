namespace TalleRex.Core.WebPortal.Components.FormControls.DateInput;

/// <summary>
/// What a date input edits.
/// </summary>
public enum DateInputType
{
    Date,
    DateTime,
    Time,
    /// <summary>A date with a time of day in the user's own zone (the HTML datetime-local input): the DateTime editor.</summary>
    DateTimeLocal = DateTime
}
