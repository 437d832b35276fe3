namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Actions of the WebPortal server's SystemSettingsBackupKeyController, called by the client through its proxy.
    /// </summary>
    public interface ISystemSettingsBackupKeyController
    {
        Task BackupMasterKey(string backupFileName, string backupPassword);

        Task RestoreMasterKeyWithPassword(string restoreWithPassword);

        Task RestoreMasterKey(string restoreKeyFileName, string restoreKeyDecryptionPassword, string restoreKeyRecoveryPassword);

        Task ResetRecoveryPassword(string resetPasswordOld, string resetPasswordNew);
    }
}
