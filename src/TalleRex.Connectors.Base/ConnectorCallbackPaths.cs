namespace TalleRex.Connectors.Base;

/// <summary>
/// Connector callback (deep-link) conventions shared between connectors, which build the
/// URL they pass to a vendor while obtaining a connection, and the SPA, which catches the
/// redirect back.
///
/// The route and the state format below are a pair: changing one without the other silently
/// breaks consent.
/// </summary>
public static class ConnectorCallbackPaths
{
    /// <summary>
    /// Consent deep-link a connector redirects the browser to after consent.
    /// </summary>
    public const string Consent = "/connector-consent";

    /// <summary>
    /// Separator between connector key and org item id inside a connector's state nonce
    /// (state = "{connectorKey}.{orgItemId}").
    /// </summary>
    public const char ConsentStateSeparator = '.';

    /// <summary>Builds a consent state nonce: "{connectorKey}.{orgItemId}".</summary>
    public static string ConsentState(string connectorKey, int orgItemId) =>
        $"{connectorKey}{ConsentStateSeparator}{orgItemId}";
}
