using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The security page offers each step of the database encryption only once the step before it is
/// done: create the master key, convert the encryption, encrypt more fields; converting more fields
/// is allowed only in maintenance mode.
/// </summary>
public class SystemSettingsSecurityControllerTests
{
	private static Task<TalleRex.Core.WebPortal.Dto.Settings.SystemSettings.SecurityImprovementModel> Model(bool key, bool converted, bool more, MaintenanceMode mode = MaintenanceMode.Disabled)
	{
		var fakes = new OrganizationServiceFakes().On("MasterKeyExists", key).On("IsSQLEncryptionConverted", converted)
			.On("IsMoreFieldsEncrypted", more).On("GetMaintenanceMode", mode).On("AreAllPasswordsSalted", true);
		return new SystemSettingsSecurityController(fakes.Provider, null!).GetSecurityImprovementModel();
	}

	[Fact]
	public async Task Each_encryption_step_is_offered_only_after_the_one_before()
	{
		var none = await Model(false, true, true);
		Assert.Equal((true, false, false, false, false), (none.SecurityCreateEncryptionVisible, none.SecurityBackupEncryptionVisible,
			none.SecurityConvertEncryptionVisible, none.SecurityConvertMoreFieldsVisible, none.SecurityConvertedEncryptionVisible));

		var keyOnly = await Model(true, false, true);
		Assert.Equal((false, true, true, false, false), (keyOnly.SecurityCreateEncryptionVisible, keyOnly.SecurityBackupEncryptionVisible,
			keyOnly.SecurityConvertEncryptionVisible, keyOnly.SecurityConvertMoreFieldsVisible, keyOnly.SecurityConvertedEncryptionVisible));

		var converted = await Model(true, true, false, MaintenanceMode.Maintenance);
		Assert.Equal((false, true, false, true, false), (converted.SecurityCreateEncryptionVisible, converted.SecurityBackupEncryptionVisible,
			converted.SecurityConvertEncryptionVisible, converted.SecurityConvertMoreFieldsVisible, converted.SecurityConvertedEncryptionVisible));
		Assert.True(converted.ConvertMoreFieldsEnabled);
		Assert.False((await Model(true, true, false)).ConvertMoreFieldsEnabled);

		var done = await Model(true, true, true);
		Assert.Equal((false, true, false, false, true), (done.SecurityCreateEncryptionVisible, done.SecurityBackupEncryptionVisible,
			done.SecurityConvertEncryptionVisible, done.SecurityConvertMoreFieldsVisible, done.SecurityConvertedEncryptionVisible));
		// All passwords salted: nothing to salt.
		Assert.False(done.SecuritySaltedPasswordsVisible);
	}
}
