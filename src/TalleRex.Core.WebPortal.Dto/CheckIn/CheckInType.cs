/*
 * Kinds of check-in event: added, changed or deleted, for both check-ins and lunches, plus
 * check-out.
 */
using System.Text.Json.Serialization;


namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public enum CheckInType
    {
        CheckInWasChanged,
        CheckInWasDeleted,
        CheckInWasAdded,
        LunchWasChanged,
        LunchWasDeleted,
        LunchWasAdded,
        CheckOut
    }
}
