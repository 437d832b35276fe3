using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Tests.WebPortalLibraries;

public class UserRequestValidatorTests
{
    // Phone numbers without a country code are not sent to the system controller, so none is needed here.
    private static readonly UserRequestModelValidator Validator = new(null!);

    private static async Task<HashSet<string>> Failed(UserRequestModel model) =>
        (await Validator.ValidateAsync(model)).Errors.Select(e => e.PropertyName).ToHashSet();

    [Fact]
    public async Task OtherRequest_NeedsReasonAndWellFormedEmail_NotMobile()
    {
        Assert.Empty(await Failed(new UserRequestModel { RequestType = UserRequestType.Other, Reason = "lost phone", Email = "ann.lee@example.com" }));

        var failed = await Failed(new UserRequestModel { RequestType = UserRequestType.Other, Email = "ann.lee@example" });
        Assert.Equal(new HashSet<string> { "Reason", "Email" }, failed);
    }

    [Fact]
    public async Task TheFormsEmailRequest_NeedsTheEmail_NotMobile()
    {
        Assert.Empty(await Failed(new UserRequestModel { RequestType = UserRequestType.Email, Reason = "forgot", Email = "ann.lee@example.com" }));
        Assert.Equal(new HashSet<string> { "Email" }, await Failed(new UserRequestModel { RequestType = UserRequestType.Email, Reason = "forgot" }));
    }

    [Fact]
    public async Task PhoneRequest_NeedsMobile_NotEmail()
    {
        Assert.Empty(await Failed(new UserRequestModel { RequestType = UserRequestType.Sms, Reason = "reset", Mobile = "5550100" }));
        Assert.Equal(new HashSet<string> { "Mobile" }, await Failed(new UserRequestModel { RequestType = UserRequestType.Sms, Reason = "reset" }));
    }
}
