/*
 * A date with a missing checkout, with the URL for editing it.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class MissedCheckoutDateUi
    {
        public DateTime Date { get; set; }

        public string EditUrl { get; set; } = string.Empty;
    }
}
