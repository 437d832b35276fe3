/*
 * Escalation request with a reason and an Urgency string defaulting to "business-impact".
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public class EscalateRequestUi
    {
        public string Reason { get; set; } = "";
        public string Urgency { get; set; } = "business-impact";
    }
}
