using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

// Fills in a usable out-of-office schedule: a start or end time that is
// missing or MinValue counts as unset, and an end that does not follow the
// start is moved to one day after it.
public static class OutOfOfficeDateHelper
{
    public static void EnsureScheduleDefaults(MailboxOutOfOfficeUi model, DateTime utcNow)
    {
        ArgumentNullException.ThrowIfNull(model);

        // An unset start defaults to midnight of utcNow's date.
        var start = IsUnset(model.StartTime) ? utcNow.Date : model.StartTime!.Value;
        // AddDays(1) would throw past DateTime.MaxValue, so the next day is clamped there instead.
        var tomorrow = start <= DateTime.MaxValue.AddDays(-1)
            ? start.AddDays(1)
            : DateTime.MaxValue;
        // An end equal to the start is also replaced.
        var end = IsUnset(model.EndTime) || model.EndTime!.Value <= start
            ? tomorrow
            : model.EndTime.Value;

        model.StartTime = start;
        model.EndTime = end;
    }

    private static bool IsUnset(DateTime? value) => !value.HasValue || value.Value == DateTime.MinValue;
}
