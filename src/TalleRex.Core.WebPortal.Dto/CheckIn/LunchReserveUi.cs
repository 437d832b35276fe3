/*
 * A titled time slot from StartDate to EndDate with an availability flag. Title defaults to an
 * empty string.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class LunchReserveUi
    {
        public string Title { get; set; } = "";

        public DateTimeOffset StartDate { get; set; }

        public DateTimeOffset EndDate { get; set; }

        public bool IsAvailable { get; set; }
    }
}
