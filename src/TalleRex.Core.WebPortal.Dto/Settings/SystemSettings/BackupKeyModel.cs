/*
 * Carries the password and file-path inputs for backing up a key, restoring it and resetting its
 * password; both file-name properties default to the same path.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    public class BackupKeyModel
    {
        public string BackupPassword { get; set; }

        public string RestoreWithPassword { get; set; }

        public string BackupFileName { get; set; } = @"C:\TalleRex\EncryptionKey.dmk";

        public string RestoreKeyFileName { get; set; } = @"C:\TalleRex\EncryptionKey.dmk";

        public string RestoreKeyDecryptionPassword { get; set; }

        public string RestoreKeyRecoveryPassword { get; set; }

        public string ResetPasswordOld { get; set; }

        public string ResetPasswordNew { get; set; }
    }
}
