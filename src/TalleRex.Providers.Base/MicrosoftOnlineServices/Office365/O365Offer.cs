namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// An Office 365 offer of the offer catalogue. Its id tells what kind of offer it is:
/// a New Commerce offer is "product/sku/term/billing" as the portal keeps it (Partner Center's
/// raw subscription ids join product and SKU with ':' instead); an Azure offer is a legacy
/// "MS-AZR-…" id or the Azure plan product; a legacy CSP offer is a GUID; anything else is a
/// licence bought outside the partner (an external offer, named by its SKU part number).
/// The parts read from the id are computed from OfferId, so an offer made with an object
/// initializer or received over the wire reads them the same way.
/// </summary>
public class O365Offer
{
    /// <summary>Appended (after a space) to an offer whose subscription is renewing.</summary>
    public const string RenewingSuffix = "(Renewing)";

    private const string NewCommerceTextLabel = " (NCE)";
    private const string AzurePlanProductId = "DZH318Z0BPS6";
    private const string LegacyAzureOfferPrefix = "MS-AZR-";

    public O365Offer()
    {
    }

    public O365Offer(string offerId)
    {
        OfferId = offerId;
    }

    public string OfferId { get; set; }
    public string DisplayName { get; set; }
    public string OfferUrl { get; set; }
    public O365AgreementType LicenseAgreementType { get; set; }
    public bool IsAddOn { get; set; }
    public string UnitType { get; set; }
    public bool IsNotAvailableForPurchase { get; set; }
    public bool AlwaysFullQuota { get; set; }
    public List<O365ResourceGroup> ResourceGroups { get; set; } = new List<O365ResourceGroup>();
    public List<string> PrerequisiteOffersIds { get; set; } = new List<string>();
    public List<O365Offer> PrerequisiteOffers { get; set; } = new List<O365Offer>();

    public bool IsNewCommerce => OfferIdIsNewCommerce(OfferId);
    public bool IsAzure => IsAzureOffer(OfferId);
    public bool IsExternal => !string.IsNullOrEmpty(OfferId) && !IsNewCommerce && !IsAzure && !Guid.TryParse(OfferId, out _);

    public string ProductId => NewCommercePart(0);
    public string SkuId => NewCommercePart(1);
    public string TermDuration => NewCommercePart(2);
    public string BillingPlan => NewCommercePart(3);

    /// <summary>A perpetual (software) offer is billed once: "product/sku/term/OneTime".</summary>
    public bool IsPerpetual => BillingPlan.Equals("OneTime", StringComparison.OrdinalIgnoreCase);

    /// <summary>"term/billing" of a New Commerce offer; null for offers without it.</summary>
    public string? DisplayNameExtra
    {
        get
        {
            var parts = NewCommerceParts();
            return parts.Length > 2 && OfferId.Contains('/') ? string.Join("/", parts.Skip(2)) : null;
        }
    }

    /// <summary>"/term/billing", appended to a name; empty for offers without it.</summary>
    public string DisplayNameExtraSuffix => DisplayNameExtra == null ? string.Empty : "/" + DisplayNameExtra;

    public string DisplayNameWithExternalExtra => (IsExternal ? "External: " : string.Empty) + DisplayName + DisplayNameExtraSuffix;

    public static bool OfferIdIsNewCommerce(string offerId)
    {
        return !string.IsNullOrEmpty(offerId) && !IsAzureOffer(offerId) && (offerId.Contains('/') || offerId.Contains(':'));
    }

    public static bool IsAzureOffer(string offerId)
    {
        return !string.IsNullOrEmpty(offerId)
            && (offerId.StartsWith(LegacyAzureOfferPrefix, StringComparison.OrdinalIgnoreCase)
                || offerId.StartsWith(AzurePlanProductId, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The label that marks a New Commerce offer after its name; empty for other offers.</summary>
    public static string GetNewCommerceTextLabel(string offerId)
    {
        return OfferIdIsNewCommerce(offerId) ? NewCommerceTextLabel : string.Empty;
    }

    /// <summary>The description with this offer's term/billing suffix and New Commerce label.</summary>
    public string DecorateOfferDescription(string description)
    {
        return description + DisplayNameExtraSuffix + GetNewCommerceTextLabel(OfferId);
    }

    /// <summary>
    /// Every chain from the offer through its PrerequisiteOffers down to an offer without
    /// prerequisites; each chain starts with the offer itself.
    /// </summary>
    public static List<List<O365Offer>> GetPrerequisiteOffersInfo(O365Offer offer)
    {
        var chains = new List<List<O365Offer>>();
        if (offer.PrerequisiteOffers == null || offer.PrerequisiteOffers.Count == 0)
        {
            chains.Add(new List<O365Offer> { offer });
            return chains;
        }

        foreach (var prerequisite in offer.PrerequisiteOffers)
        {
            foreach (var chain in GetPrerequisiteOffersInfo(prerequisite))
            {
                chain.Insert(0, offer);
                chains.Add(chain);
            }
        }

        return chains;
    }

    private string[] NewCommerceParts()
    {
        if (!IsNewCommerce)
            return Array.Empty<string>();
        return OfferId.Contains('/') ? OfferId.Split('/') : OfferId.Split(':');
    }

    private string NewCommercePart(int index)
    {
        var parts = NewCommerceParts();
        return parts.Length > index ? parts[index] : string.Empty;
    }
}
