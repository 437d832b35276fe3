/*
 * Event payload that carries a whole BrandingPolicy instance.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Client.Events;

public class BrandingPolicyUpdatedEvent
{
    public BrandingPolicy BrandingPolicy { get; set; }
}
