/*
 * Input for a new PTO request. Both dates are optional, Reason defaults to empty and
 * OnCallSwapArrangement to "N/A".
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.CheckIn.Pto
{
    public class PtoRequestCreateUi
    {
        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public string Reason { get; set; } = string.Empty;
        
        public string OnCallSwapArrangement { get; set; } = "N/A";
    }
}
