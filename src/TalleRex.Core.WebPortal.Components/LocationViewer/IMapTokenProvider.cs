namespace TalleRex.Core.WebPortal.Components.LocationViewer;

/// <summary>
/// Fetches an Azure Maps access token for the map viewer.
/// </summary>
public interface IMapTokenProvider
{
    Task<MapToken> GetTokenAsync();
}
