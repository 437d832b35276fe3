using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDav server's ApiExceptionHelper: result codes and business errors turned into API errors.</summary>
public class ApiExceptionHelperTests
{
    [Fact]
    public void A_code_listed_as_warning_gives_a_warning_and_others_an_error_with_their_message()
    {
        var warning = Assert.Single((-720).CreateApiException(-720).Errors);
        var error = Assert.Single((-52).CreateApiException(-720).Errors);

        Assert.Equal(ApiErrorSeverity.Warning, warning.Severity);
        Assert.Equal(ApiErrorSeverity.Error, error.Severity);
        Assert.Equal((-52, BusinessErrorCodes.Localize(-52)), (error.Code, error.Message));
    }

    [Fact]
    public void A_business_error_keeps_its_text_code_as_caption_and_code_0()
    {
        var exception = new BusinessErrorException(new BusinessError { Code = "IppsError", Message = "failed" });

        var error = Assert.Single(exception.CreateApiException().Errors);

        Assert.Equal((0, "IppsError", "failed"), (error.Code, error.Caption, error.Message));
    }
}
