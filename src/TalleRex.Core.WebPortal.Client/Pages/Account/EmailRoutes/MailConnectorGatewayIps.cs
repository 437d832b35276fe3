/*
 * Turns a comma-separated route into its distinct IP addresses, cutting each entry at its last
 * colon and dropping entries that don't parse as IPs.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;

public static class MailConnectorGatewayIps
{
    public static string[] ExtractGatewayIps(string? route)
    {
        if (string.IsNullOrWhiteSpace(route))
        {
            return [];
        }

        return route
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(d => d.Contains(':') ? d[..d.LastIndexOf(':')].Trim() : d)
            .Where(host => System.Net.IPAddress.TryParse(host, out _))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();
    }
}
