namespace TalleRex.Core.WebPortal.Shared.Consts;

/// <summary>
/// Encoding helpers for the OAuth <c>state</c> parameter of the connector-consent flow. State is
/// <c>connectorKey.orgItemId</c> or just <c>orgItemId</c>.
/// </summary>
public static class ConnectorConsentState
{
    public const char Separator = '.';

    /// <summary>Upper bound for the connector key segment parsed from <c>state</c>.</summary>
    public const int MaxConnectorKeyLength = 64;

    /// <summary>
    /// Splits encoded <c>state</c>. Returns <see langword="false"/> when the OrgItem id segment is missing or invalid.
    /// Connector key is ASCII letters, digits, underscore, hyphen only; other bytes are dropped (defense in depth).
    /// </summary>
    public static bool TryParse(string? state, out int orgItemId, out string? connectorKey)
    {
        orgItemId = 0;
        connectorKey = string.Empty;
        if (string.IsNullOrEmpty(state))
            return false;

        // The id is taken after the last dot, so a key that itself contains dots still parses:
        // "ms.graph.42" gives id 42 and key "msgraph".
        var lastDot = state.LastIndexOf(Separator);
        var tail = lastDot >= 0 ? state[(lastDot + 1)..] : state;
        // Zero, negative, overflowing or non-numeric ids are rejected and the id is reset to 0.
        if (!int.TryParse(tail, out orgItemId) || orgItemId <= 0)
        {
            orgItemId = 0;
            return false;
        }

        // A leading dot (".42") leaves the key empty, the same as a bare "42".
        if (lastDot > 0)
            connectorKey = Sanitize(state[..lastDot]);

        return true;
    }

    private static string Sanitize(string value)
    {
        var sb = new System.Text.StringBuilder(MaxConnectorKeyLength);

        foreach (var ch in value)
        {
            if (char.IsAsciiLetterOrDigit(ch) || ch == '_' || ch == '-')
                sb.Append(ch);

            // Characters past the 64th kept one are ignored, so the key length is capped after
            // filtering, not before.
            if (sb.Length >= MaxConnectorKeyLength)
                break;
        }

        return sb.ToString();
    }
}
