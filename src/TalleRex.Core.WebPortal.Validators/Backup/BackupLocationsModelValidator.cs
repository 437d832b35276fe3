/*
 * Requires a path only for the chosen backup location: a server disk path for server-disk backups
 * or a hosting space path for hosting-space backups.
 */
using FluentValidation;

using TalleRex.Core.WebPortal.Dto.Backup;

namespace TalleRex.Core.WebPortal.Validators.Backup;

public class BackupLocationsModelValidator : AbstractValidator<BackupLocationsEntryUi>
{
	public BackupLocationsModelValidator()
	{
		// A null selection is compared as the enum's default value.
		When(backup => backup.SelectedBackupLocation.GetValueOrDefault() == BackupLocation.ServerDisk, () =>
		{
			RuleFor(backup => backup.ServerBackupPath).NotEmpty();
		});

		When(backup => backup.SelectedBackupLocation.GetValueOrDefault() == BackupLocation.HostingSpace, () =>
		{
			RuleFor(backup => backup.SelectedSpacePath).NotEmpty();
		});
	}
}
