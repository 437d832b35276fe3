using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

namespace TalleRex.Tests.MicrosoftOnline;

/// <summary>An auth method list travels as its base type; the portal rebuilds each subtype from SerializedObject.</summary>
public class EntraAuthMethodTests
{
	[Fact]
	public void SerializedPhoneMethod_IsRebuiltByThePortalAsAPhoneMethod()
	{
		var method = new PhoneAuthMethod { Id = "m1", PhoneNumber = "+1 555 0100", SmsSignInState = "Ready", AuthMethodType = AuthMethodType.Phone };
		method.Serialize();
		method.Serialize();

		var ui = new AuthMethodUi { AuthMethodType = AuthMethodTypeUi.Phone, SerializedObject = method.SerializedObject };

		var phone = Assert.IsType<PhoneAuthMethodUi>(ui.OriginAuthMethod);
		Assert.Equal(("m1", "+1 555 0100", "Ready"), (phone.Id, phone.PhoneNumber, phone.SmsSignInState));
		Assert.Equal(string.Empty, phone.SerializedObject);
	}
}
