using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Tests.MicrosoftOnline;

public class O365OfferTests
{
    [Fact]
    public void NewCommerceIdGivesItsPartsSuffixAndDecoration()
    {
        var offer = new O365Offer("CFQ7TTC0LH18/0001/P1Y/OneTime") { DisplayName = "Basic" };

        Assert.True(offer.IsNewCommerce);
        Assert.Equal(("CFQ7TTC0LH18", "0001", "P1Y", "OneTime"), (offer.ProductId, offer.SkuId, offer.TermDuration, offer.BillingPlan));
        Assert.True(offer.IsPerpetual);
        Assert.Equal("/P1Y/OneTime", offer.DisplayNameExtraSuffix);
        Assert.Equal("Basic/P1Y/OneTime (NCE)", offer.DecorateOfferDescription("Basic"));
    }

    [Theory]
    [InlineData("MS-AZR-0145P", false, true, false)]
    [InlineData("DZH318Z0BPS6:0001", false, true, false)]
    [InlineData("CFQ7TTC0LH18:0001:X", true, false, false)]
    [InlineData("031c9e47-4802-4248-838e-778fb1d2cc05", false, false, false)]
    [InlineData("ENTERPRISEPACK", false, false, true)]
    public void OfferIdTellsItsKind(string offerId, bool newCommerce, bool azure, bool external)
    {
        var offer = new O365Offer { OfferId = offerId };

        Assert.Equal((newCommerce, azure, external), (O365Offer.OfferIdIsNewCommerce(offerId), O365Offer.IsAzureOffer(offerId), offer.IsExternal));
        Assert.Null(offer.DisplayNameExtra);
    }

    [Fact]
    public void PrerequisiteChainsRunFromTheOfferToEachLeaf()
    {
        var c = new O365Offer("C");
        var offer = new O365Offer("A") { PrerequisiteOffers = [new O365Offer("B") { PrerequisiteOffers = [c] }, c] };

        var chains = O365Offer.GetPrerequisiteOffersInfo(offer).Select(ch => string.Join(">", ch.Select(o => o.OfferId)));

        Assert.Equal(["A>B>C", "A>C"], chains);
    }
}
