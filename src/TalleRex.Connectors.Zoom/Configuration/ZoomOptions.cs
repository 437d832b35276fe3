namespace TalleRex.Connectors.Zoom.Configuration;

public sealed class ZoomOptions
{
    /// <summary>Zoom-Token-Endpunkt (account_credentials).</summary>
    public string TokenEndpoint { get; set; } = "https://zoom.us/oauth/token";

    /// <summary>Fallback-API-Basis, falls api_url nicht aus der Token-Antwort abgeleitet werden kann.</summary>
    public string ApiBaseUrl { get; set; } = "https://api.zoom.us/v2";

    /// <summary>HTTP-Timeout pro Request in Sekunden.</summary>
    public int TimeoutSeconds { get; set; } = 100;

    /// <summary>Token wird so viele Sekunden vor Ablauf erneuert (Puffer gegen Rennen am Ablauf).</summary>
    public int TokenRefreshSkewSeconds { get; set; } = 60;

    /// <summary>page_size bis 300. Der Connector reizt den Maximalwert aus.</summary>
    public int PageSize { get; set; } = 300;

    /// <summary>Sicherheitsdeckel gegen Endlosschleifen bei fehlendem/wiederholtem next_page_token.</summary>
    public int MaxPages { get; set; } = 200;
}
