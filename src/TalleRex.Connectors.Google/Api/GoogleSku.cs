namespace TalleRex.Connectors.Google.Api;

/// <summary>
/// A Google licence as the Enterprise License Manager names it: a product id and a SKU id. Stored
/// as one string, <c>productId:skuId</c> (for example <c>Google-Apps:1010020028</c>).
/// </summary>
public readonly record struct GoogleSku(string ProductId, string SkuId)
{
    private const char Separator = ':';

    public override string ToString() => ProductId + Separator + SkuId;

    /// <summary>Parses <c>productId:skuId</c>; both parts must be non-blank.</summary>
    public static bool TryParse(string? value, out GoogleSku sku)
    {
        sku = default;
        var text = (value ?? string.Empty).Trim();
        var at = text.IndexOf(Separator);
        if (at <= 0 || at == text.Length - 1)
            return false;

        var productId = text[..at].Trim();
        var skuId = text[(at + 1)..].Trim();
        if (productId.Length == 0 || skuId.Length == 0)
            return false;

        sku = new GoogleSku(productId, skuId);
        return true;
    }
}
