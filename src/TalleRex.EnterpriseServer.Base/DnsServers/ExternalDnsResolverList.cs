using System.Net;

namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// The outside DNS resolvers of the domain policy, as typed on the policy page ("8.8.8.8;8.8.4.4;1.1.1.1"): Parse
/// reads the text into resolver addresses and the entries it could not read; Normalize writes the addresses back in
/// the stored form (WebPoliciesController validates with Parse, the mapper stores Normalize(Parse(text).Resolvers)).
/// </summary>
public class ExternalDnsResolverList
{
    private static readonly char[] Separators = { ';', ',', ' ', '\t', '\r', '\n' };

    public List<IPAddress> Resolvers { get; } = new List<IPAddress>();

    public List<string> Errors { get; } = new List<string>();

    public bool IsValid => Errors.Count == 0;

    /// <summary>
    /// Entries are separated by semicolons (commas and white space also separate); each must be an IP address.
    /// A repeated address is kept once, in its first place. Empty or null text gives an empty, valid list.
    /// </summary>
    public static ExternalDnsResolverList Parse(string text)
    {
        var result = new ExternalDnsResolverList();
        foreach (var entry in (text ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries))
        {
            if (!IPAddress.TryParse(entry, out var address))
            {
                result.Errors.Add($"'{entry}' is not an IP address.");
            }
            else if (!result.Resolvers.Contains(address))
            {
                result.Resolvers.Add(address);
            }
        }

        return result;
    }

    /// <summary>
    /// The stored form: the addresses in order, semicolon-separated.
    /// </summary>
    public static string Normalize(IEnumerable<IPAddress> resolvers)
    {
        return string.Join(";", resolvers ?? Enumerable.Empty<IPAddress>());
    }
}
