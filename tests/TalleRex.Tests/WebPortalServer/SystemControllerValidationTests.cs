using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Tests.WebPortalServer;

public class SystemControllerValidationTests
{
	[Fact]
	public async Task A_request_by_phone_is_refused_when_the_servers_system_controller_finds_the_number_wrong_for_its_country()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		using IServiceScope scope = factory.Services.CreateScope();
		var validator = new UserRequestModelValidator(scope.ServiceProvider.GetRequiredService<ISystemController>());
		var request = new UserRequestModel { RequestType = UserRequestType.Sms, Reason = "locked out", CountryCode = "US", Mobile = "+44 20 7946 0958" };

		var wrongCountry = await validator.ValidateAsync(request);
		request.Mobile = "+1 650 253 0000";
		var rightCountry = await validator.ValidateAsync(request);

		Assert.Equal("Mobile", Assert.Single(wrongCountry.Errors).PropertyName);
		Assert.EndsWith("has incorrect format for US.", wrongCountry.Errors[0].ErrorMessage);
		Assert.True(rightCountry.IsValid);
	}
}
