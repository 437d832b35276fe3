using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Validators.Settings.Policies.Azure.O365Offers;

namespace TalleRex.Tests.WebPortalLibraries;

public class O365OfferEditUiValidatorTests
{
    [Fact]
    public void OfferIdNameAndUrl_AreRequired()
    {
        var validator = new O365OfferEditUiValidator();

        Assert.Equal(new[] { "DisplayName", "OfferId", "OfferUrl" },
            validator.Validate(new O365OfferEditUi()).Errors.Select(e => e.PropertyName).Order());
        Assert.True(validator.Validate(new O365OfferEditUi
        {
            OfferId = "CFQ7TTC0LH18", DisplayName = "Microsoft 365 Business Basic", OfferUrl = "https://www.microsoft.com/microsoft-365/business",
        }).IsValid);
    }
}
