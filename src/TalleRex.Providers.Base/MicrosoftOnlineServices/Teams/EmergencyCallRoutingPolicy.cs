using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Teams Emergency Call Routing policy of a Teams user plan, as set with the Cs*Policy cmdlets.
/// </summary>
public class EmergencyCallRoutingPolicy : TeamsPolicyBase
{
    public string Description { get; set; }
    public bool AllowEnhancedEmergencyServices { get; set; }
    public List<EmergencyNumber> EmergencyNumbers { get; set; } = new List<EmergencyNumber>();
}
