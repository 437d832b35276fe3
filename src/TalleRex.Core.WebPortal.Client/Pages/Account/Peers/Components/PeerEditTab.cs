namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;

/// <summary>
/// The tabs of the peer editor (PeerEditTabs): its settings and the locations the peer may access.
/// </summary>
public enum PeerEditTab
{
    GeneralSettings,
    LocationsAccess
}
