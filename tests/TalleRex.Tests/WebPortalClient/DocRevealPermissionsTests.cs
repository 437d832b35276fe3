using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>DocRevealPermissions (053): the documentation pages reveal a one-time-code secret only to a role that may
/// see both the password and the one-time code.</summary>
public class DocRevealPermissionsTests
{
	[Fact]
	public void TheMfaSecret_NeedsBothThePasswordAndTheCodeRight()
	{
		var passwordOnly = new AuthUser { PeerRoleId = 5, Permissions = new() { ["DocumentationPasswords.allow_show_password"] = RoleAccessTypeUi.Allow } };
		var both = new AuthUser
		{
			PeerRoleId = 5,
			Permissions = new()
			{
				["DocumentationPasswords.allow_show_password"] = RoleAccessTypeUi.Allow,
				["DocumentationPasswords.allow_show_tot_password"] = RoleAccessTypeUi.Allow,
			},
		};

		Assert.True(passwordOnly.CanShowPasswordValue());
		Assert.False(passwordOnly.CanShowMfaCode());
		Assert.False(passwordOnly.CanShowMfaSecret());
		Assert.False(passwordOnly.CanShowCertificatePassword());
		Assert.True(both.CanShowMfaSecret());
	}
}
