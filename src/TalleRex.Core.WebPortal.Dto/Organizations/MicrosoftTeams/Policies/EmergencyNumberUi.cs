/*
 * One emergency number row. It refers back to its routing policy both by id and by object.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class EmergencyNumberUi
    {
        public int Id { get; set; }
        public string EmergencyDialString { get; set; }
        public string EmergencyDialMask { get; set; }
        public string OnlinePstnUsage { get; set; }
        public int EmergencyCallRoutingPolicyId { get; set; }
        /// <summary>
        /// Index is stored alongside Id as a separate value.
        /// </summary>
        public int Index { get; set; }
        public EmergencyCallRoutingPolicyUi EmergencyCallRoutingPolicy { get; set; }
    }
}
