/*
 * Event payload carrying one optional, nullable peer id.
 */
namespace TalleRex.Core.WebPortal.Client.Events;

public sealed class BindPeerOrgUserEvent
{
    public int? PeerId { get; set; }
}
