/*
 * Names seven time entry point kinds, numbered by position from CheckIn (0) to StopWork (6).
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    /// <summary>
    /// Ordinal point kinds.
    /// </summary>
    public enum TimeEntryPointTypeUi
    {
        CheckIn,
        CheckOut,
        Lunch,
        Regular,
        Training,
        Break,
        StopWork
    }
}
