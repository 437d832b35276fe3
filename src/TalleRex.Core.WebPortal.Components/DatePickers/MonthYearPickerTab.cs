/*
 * Two tabs; Month is zero, the default value.
 */
namespace TalleRex.Core.WebPortal.Components.DatePickers
{
    public enum MonthYearPickerTab
    {
        Month,
        Year
    }
}
