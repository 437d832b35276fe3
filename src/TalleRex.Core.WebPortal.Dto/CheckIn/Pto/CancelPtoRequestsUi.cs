/*
 * Ids of PTO requests to cancel with one shared reason; both default to empty, not null.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn.Pto
{
    using System;

    public class CancelPtoRequestsUi
    {
        public int[] Ids { get; set; } = Array.Empty<int>();

        public string Reason { get; set; } = string.Empty;
    }
}
