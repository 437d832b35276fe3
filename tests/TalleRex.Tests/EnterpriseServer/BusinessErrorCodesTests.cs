using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>BusinessErrorCodes: messages, access-denied codes and the code round trip of a business error.</summary>
public class BusinessErrorCodesTests
{
    [Fact]
    public void Exception_of_an_access_code_is_seen_as_access_denied_with_its_code_and_message()
    {
        var exception = BusinessErrorCodes.Exception(-55);

        var error = Assert.Single(exception.Errors!);
        Assert.Equal(-55, BusinessErrorCodes.GetIndex(error.Code));
        Assert.Equal(BusinessErrorCodes.Localize(-55), error.Message);
        Assert.True(BusinessErrorCodes.HasAnyAccessDeniedCode(exception));
        Assert.False(BusinessErrorCodes.HasAnyAccessDeniedCode(BusinessErrorCodes.Exception(-5327)));
    }

    [Fact]
    public void A_code_that_is_not_a_number_counts_as_0_and_denies_nothing()
    {
        var exception = new BusinessErrorException(new BusinessError { Code = "IppsError", Message = "failed" });

        Assert.Equal(0, BusinessErrorCodes.GetIndex("IppsError"));
        Assert.False(BusinessErrorCodes.HasAnyAccessDeniedCode(exception));
    }

    [Fact]
    public void An_inactive_account_is_not_an_access_denial_and_an_unknown_code_names_itself()
    {
        Assert.True(BusinessErrorCodes.IsAccountNotActive(-56));
        Assert.False(BusinessErrorCodes.IsAccessDenied(-56));
        Assert.Equal("Error -799", BusinessErrorCodes.Localize(-799));
    }
}
