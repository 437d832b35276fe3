/*
 * Emergency call routing policy. It holds a description, an enhanced-services flag and a list of
 * emergency numbers that starts empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class EmergencyCallRoutingPolicyUi : TeamsPolicyBase
    {
        public string Description { get; set; }

        public bool AllowEnhancedEmergencyServices { get; set; }

        public List<EmergencyNumberUi> EmergencyNumbers { get; set; } = new List<EmergencyNumberUi>();
    }
}
