namespace TalleRex.Connectors.Google.Api;

/// <summary>
/// Names of the Google Workspace licences, by product and SKU id, as Google's License Manager
/// documentation lists them.
/// </summary>
public static class GoogleSkuCatalog
{
    /// <summary>The product behind the Workspace editions (Business, Enterprise, Frontline...).</summary>
    public const string WorkspaceProductId = "Google-Apps";

    private static readonly Dictionary<string, string> Names = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Google-Apps:1010020027"] = "Google Workspace Business Starter",
        ["Google-Apps:1010020028"] = "Google Workspace Business Standard",
        ["Google-Apps:1010020025"] = "Google Workspace Business Plus",
        ["Google-Apps:1010060003"] = "Google Workspace Enterprise Essentials",
        ["Google-Apps:1010020026"] = "Google Workspace Enterprise Standard",
        ["Google-Apps:1010020020"] = "Google Workspace Enterprise Plus",
        ["Google-Apps:1010060001"] = "Google Workspace Essentials",
        ["Google-Apps:1010020030"] = "Google Workspace Frontline",
    };

    /// <summary>
    /// The licence's name: the catalog's, else the name Google returned with the assignment,
    /// else the ids themselves.
    /// </summary>
    public static string DisplayName(string productId, string skuId, string? skuName)
    {
        if (Names.TryGetValue(new GoogleSku(productId, skuId).ToString(), out var name))
            return name;
        return string.IsNullOrWhiteSpace(skuName) ? $"{productId} {skuId}" : skuName.Trim();
    }

    /// <summary>
    /// Whether the licence is a full Workspace seat (an edition of the Workspace product), the kind
    /// an Archived User licence can replace for a departed person.
    /// </summary>
    public static bool IsFullSeat(string productId, string skuId) =>
        productId.Equals(WorkspaceProductId, StringComparison.OrdinalIgnoreCase) && skuId.Length > 0;
}
